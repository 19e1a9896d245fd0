/*
 * Pools prefab instances by asset path. Each instance is created under this object, inactive, and
 * recorded in owners with its path, so a returned object finds its pool; free objects wait on a
 * per-path stack. Getting an object pops one, moves it to the scene root and activates it, growing
 * the pool first when the stack is empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvotor.Utils.Assets
{
	public class ResourceManager : MonoBehaviourSingleton<ResourceManager>
	{
		private class Pool
		{
			public GameObject prefab;
			public int inflateBy;
			public readonly Stack<GameObject> free = new Stack<GameObject>();
		}

		private readonly Dictionary<string, Pool> pools = new Dictionary<string, Pool>();
		private readonly Dictionary<GameObject, string> owners = new Dictionary<GameObject, string>();

		public void InitPool(string prefabPath, int size, PoolInflationType inflationType, int inflateBy)
		{
			if (pools.ContainsKey(prefabPath)) return;
			GameObject prefab = AssetsManager.LoadPrefab(prefabPath);
			if (prefab == null)
			{
				Debug.LogErrorFormat("ResourceManager: no prefab at {0}", prefabPath);
				return;
			}
			// inflateBy is at least 1, so an empty pool can always grow: a request with size 0
			// creates nothing now and one object on first use.
			Pool pool = new Pool { prefab = prefab, inflateBy = Mathf.Max(1, inflateBy) };
			pools[prefabPath] = pool;
			Inflate(prefabPath, pool, size);
		}

		private void Inflate(string path, Pool pool, int count)
		{
			for (int i = 0; i < count; i++)
			{
				GameObject go = Instantiate(pool.prefab, transform);
				go.SetActive(false);
				owners[go] = path;
				pool.free.Push(go);
			}
		}

		public GameObject GetObjectFromPool(string path, int initialSize)
		{
			Pool pool;
			if (!pools.TryGetValue(path, out pool))
			{
				InitPool(path, initialSize, PoolInflationType.INCREMENT, initialSize);
				if (!pools.TryGetValue(path, out pool)) return null;
			}
			if (pool.free.Count == 0)
			{
				Inflate(path, pool, pool.inflateBy);
			}
			GameObject go = pool.free.Pop();
			go.transform.SetParent(null, false);
			go.SetActive(true);
			return go;
		}

		public void ReturnObjectToPool(GameObject go)
		{
			string path;
			Pool pool;
			// Objects that were never pooled here, or whose pool was removed, are destroyed
			// instead.
			if (!owners.TryGetValue(go, out path) || !pools.TryGetValue(path, out pool))
			{
				owners.Remove(go);
				Destroy(go);
				return;
			}
			go.SetActive(false);
			go.transform.SetParent(transform, false);
			// Returning the same object twice pushes it only once.
			if (!pool.free.Contains(go))
			{
				pool.free.Push(go);
			}
		}

		public void RemovePool(string path)
		{
			Pool pool;
			if (!pools.TryGetValue(path, out pool)) return;
			pools.Remove(path);
			// Only free objects are destroyed here; objects still checked out are destroyed when
			// they are returned.
			foreach (GameObject go in pool.free)
			{
				owners.Remove(go);
				Destroy(go);
			}
		}
	}
}
