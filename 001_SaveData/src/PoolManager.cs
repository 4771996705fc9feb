using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools of prefab instances keyed by the prefab's name under Resources. Spawn reuses a despawned
/// instance when there is one; Despawn hides the instance and keeps it for the next Spawn.
/// </summary>
public static class PoolManager {
	private static Dictionary<string, List<GameObject>> despawned = new Dictionary<string, List<GameObject>>();
	private static Dictionary<GameObject, string> spawned = new Dictionary<GameObject, string>();

	public static GameObject Spawn(string prefabName) {
		List<GameObject> pool;
		if(despawned.TryGetValue(prefabName, out pool)) {
			// Instances destroyed with their scene are dropped here.
			pool.RemoveAll(obj => obj == null);
			if(pool.Count > 0) {
				GameObject reused = pool[pool.Count - 1];
				pool.RemoveAt(pool.Count - 1);
				spawned[reused] = prefabName;
				reused.SetActive(true);
				return reused;
			}
		}

		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if(prefab == null) {
			Debug.LogError("PoolManager> no prefab: " + prefabName);
			return null;
		}

		GameObject obj = Object.Instantiate(prefab) as GameObject;
		obj.name = prefabName;
		spawned[obj] = prefabName;
		return obj;
	}

	/// <summary>
	/// An object that is not spawned, or already despawned, is left as it is.
	/// </summary>
	public static void Despawn(GameObject obj) {
		string prefabName;
		if(obj == null || !spawned.TryGetValue(obj, out prefabName)) {
			return;
		}

		spawned.Remove(obj);
		obj.SetActive(false);

		List<GameObject> pool;
		if(!despawned.TryGetValue(prefabName, out pool)) {
			pool = new List<GameObject>();
			despawned[prefabName] = pool;
		}
		pool.Add(obj);
	}
}
