/*
 * Builds a level at startup from an XML map chosen by Global.sMap. Line elements under Map0 and
 * tree elements under Map4 are each created from the matching entry of a prefab list, placed and
 * rotated from their attributes, and parented under the child of parent with the same map number.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Xml.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;


public class LevelImport : MonoBehaviour
{

	public List<GameObject>LinesPre;
	public List<GameObject>TreesPre;

	public Transform parent;
	public void Awake()
	{
		TextAsset txtAsset = Resources.Load("Map/map" + Global.sMap) as TextAsset;  
		XDocument _File = XDocument.Parse(txtAsset.text);
		var query = _File.Element("Elements");

		int num = 0;//第几个要素
		// Pass i uses LinesPre[i]: pass 0 reads elements named Line, and passes 1 and 2 read Line2
		// and Line3, so LinesPre needs at least three entries.
		for (int i = 0; i < 3; i++) {
			var querys =
				query.Element("Map" + num).Elements("Line" + (i+1));
			if (i == 0) {
				querys =
					query.Element("Map" + num).Elements("Line");	
			}
			initItems(num,querys, LinesPre [i]);
		}


		num = 4;
		// Tree1 to Tree30 map to TreesPre[0] to TreesPre[29], and map number 4 picks the fifth
		// child of parent.
		for (int i = 0;i < 30;i++) {
			var querys =
				query.Element("Map" + num).Elements("Tree" + (i+1));
			initItems(num,querys, TreesPre [i]);
		}
	}
	void initItems(int child,IEnumerable<XElement> items,GameObject pre){
		foreach(var item in items)
		{
			Vector3 position;
			// Invariant culture parses "1.5" the same whatever the device locale.
			position=new Vector3(float.Parse(item.Attribute("X").Value, CultureInfo.InvariantCulture),float.Parse(item.Attribute("Y").Value, CultureInfo.InvariantCulture),float.Parse(item.Attribute("Z").Value, CultureInfo.InvariantCulture));
			Quaternion roat;
			roat =Quaternion.identity;
			roat.eulerAngles = new Vector3 (
				float.Parse (item.Attribute ("XR").Value, CultureInfo.InvariantCulture),
				float.Parse (item.Attribute ("YR").Value, CultureInfo.InvariantCulture), 
				float.Parse (item.Attribute ("ZR").Value, CultureInfo.InvariantCulture));				
			GameObject Obj = Instantiate(pre,position,roat) as GameObject;
			Obj.transform.parent = parent.GetChild (child);
		}
	}
}
