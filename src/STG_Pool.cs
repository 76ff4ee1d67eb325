/*
 * Hands out pooled instances by Resources path, creating and caching one Pool per path on first
 * request. An empty or null path returns null. A prefab that fails to load logs an error and
 * returns null, and it isn't cached, so the load is tried again next call.
 */
using System.Collections.Generic;
using UnityEngine;

public class STG_Pool : MonoBehaviour
{
	public Dictionary<string, Pool> dic_pool = new Dictionary<string, Pool>();

	public PoolItem GetPoolItem(string prefab_path)
	{
		if(prefab_path == "" || prefab_path == null)
		{
			return null;
		}
		if (!dic_pool.ContainsKey(prefab_path))
		{
			var pool = new Pool();
			GameObject prefab = Resources.Load<GameObject>(prefab_path);
			if (prefab == null)
			{
				Debug.LogError("ERROR: Can't find template   " + prefab_path);
				return null;
			}
			pool.Init(prefab, this.transform);
			dic_pool.Add(prefab_path, pool);
		}
		return dic_pool[prefab_path].GetItem();
	}
}
