// Stand-in for Dark Tonic's Pool Boss: spawns copies of a prefab, reusing despawned (inactive) ones, and despawns by deactivating.
using System.Collections.Generic;
using UnityEngine;

public static class PoolBoss
{
	private static readonly Dictionary<Transform, List<Transform>> s_despawned = new Dictionary<Transform, List<Transform>>();
	private static readonly Dictionary<Transform, Transform> s_prefabOf = new Dictionary<Transform, Transform>();

	static PoolBoss()
	{
		EngineHost.OnReset += delegate
		{
			s_despawned.Clear();
			s_prefabOf.Clear();
		};
	}

	public static Transform SpawnInPool(Transform transToSpawn, Vector3 position, Quaternion rotation)
	{
		Transform item = TakeDespawned(transToSpawn);
		if (item != null)
		{
			item.position = position;
			item.rotation = rotation;
			item.gameObject.SetActive(true);
			return item;
		}

		GameObject clone = (GameObject)Object.Instantiate(transToSpawn.gameObject, position, rotation);
		clone.name = transToSpawn.name;
		item = clone.transform;
		// New items are kept under the scene's PoolBoss object when there is one, and go with its scene.
		GameObject poolObject = GameObject.Find("PoolBoss");
		if (poolObject != null)
		{
			item.parent = poolObject.transform;
		}
		s_prefabOf[item] = transToSpawn;
		if (!clone.activeSelf)
		{
			clone.SetActive(true);
		}
		return item;
	}

	public static void Despawn(Transform transToDespawn)
	{
		if (transToDespawn == null || !transToDespawn.gameObject.activeSelf)
		{
			return;
		}
		transToDespawn.gameObject.SetActive(false);

		Transform prefab;
		if (s_prefabOf.TryGetValue(transToDespawn, out prefab))
		{
			List<Transform> pool;
			if (!s_despawned.TryGetValue(prefab, out pool))
			{
				pool = new List<Transform>();
				s_despawned[prefab] = pool;
			}
			if (!pool.Contains(transToDespawn))
			{
				pool.Add(transToDespawn);
			}
		}
	}

	private static Transform TakeDespawned(Transform prefab)
	{
		List<Transform> pool;
		if (!s_despawned.TryGetValue(prefab, out pool))
		{
			return null;
		}
		while (pool.Count > 0)
		{
			Transform item = pool[pool.Count - 1];
			pool.RemoveAt(pool.Count - 1);
			// Items destroyed with their scene are dropped.
			if (item != null)
			{
				return item;
			}
			s_prefabOf.Remove(item);
		}
		return null;
	}
}
