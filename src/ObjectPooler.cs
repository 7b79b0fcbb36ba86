using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses copies of one prefab: an inactive copy comes back active, else a new copy is made under this object.
/// </summary>
public class ObjectPooler : MonoBehaviour
{
    public GameObject mPrefab;
    public List<GameObject> PooledObjects = new List<GameObject>();

    public GameObject GetPooledObject()
    {
        for (int i = 0; i < PooledObjects.Count; i++)
        {
            if (!PooledObjects[i].activeSelf)
            {
                PooledObjects[i].SetActive(true);
                return PooledObjects[i];
            }
        }
        GameObject go = Instantiate(mPrefab) as GameObject;
        go.transform.parent = transform;
        PooledObjects.Add(go);
        return go;
    }
}
