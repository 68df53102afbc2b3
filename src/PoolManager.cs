using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools instances of Resources prefabs by name; an instance set inactive is free for reuse.
/// </summary>
public class PoolManager {
	
	static Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();
	
	/// <summary>
	/// An inactive instance, for the caller to place and activate.
	/// </summary>
	public static GameObject make(string poolName) {
		List<GameObject> pool;
		if (!pools.TryGetValue(poolName, out pool)) {
			pool = new List<GameObject>();
			pools[poolName] = pool;
		}
		foreach (GameObject pooled in pool) {
			if (pooled != null && !pooled.activeSelf) {
				return pooled;
			}
		}
		GameObject made = (GameObject)Object.Instantiate(Resources.Load(poolName, typeof(GameObject)));
		made.SetActive(false);
		pool.Add(made);
		return made;
	}
}
