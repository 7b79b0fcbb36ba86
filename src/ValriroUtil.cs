/*
 * Counts or lists active GameObjects, either the direct children of a transform or pooled sound
 * objects, filtering by exact name where one is given.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


public static class ValriroUtil
{
    public static int Listchild(GameObject go, string name)
    {
		var result 	= go.transform.Cast<Transform> ()
			.Select(x => x.gameObject)
			.Where (x => x.activeSelf&&x.name.Equals (name))
			.ToList();
		return result.Count();
    }

	public static List<GameObject> Listchild(this GameObject go)
    {
		var result 	= go.transform.Cast<Transform> ()
			.Select(x => x.gameObject)
			.Where (x => x.activeSelf )
			.ToList();
		return result;
    }

    /// <summary>
    /// Returns true once at least limit active pooled sounds are named soundName, so a limit of 0
    /// or less always gives true.
    /// </summary>
    public static bool isAudioExit(string soundName, int limit)
    {
		var result = ObjectPoolerManager.Instance.soundPooler.PooledObjects
			.Where (x => x.activeSelf && x.name.Equals (soundName))
			.ToList ();
		if (result.Count >= limit) {
			return true;
		}
        return false;
    }
}
