/*
 * Keeps named stacks of deactivated prefab copies, built in Start from entries and keyed by prefab
 * name. Fetch pops and activates a copy. Return pushes it back, usually through
 * PoolItem.ReturnToPool. Recollect forces home every fetched item that has not come back.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Pool : MonoBehaviour
{
	public Entry[] entries;

	private Dictionary<string, List<GameObject>> pool;
	private List<GameObject> removed;

	#region Unity Methods
	void Start()
	{
		this.pool = new Dictionary<string, List<GameObject>>();
		this.removed = new List<GameObject>();

		for (int i = 0; i < entries.Length; ++i)
		{
			List<GameObject> el = new List<GameObject>();

			for (int j = 0; j < entries[i].size; ++j)
			{
				GameObject go = (GameObject)Instantiate(entries[i].prefab);
				// Renaming each copy to the prefab name lets Return and Recollect find its list
				// through obj.name.
				go.name = entries[i].prefab.name;

				PoolItem poolItem = go.GetComponent<PoolItem>();

				if (poolItem == null)
					poolItem = go.AddComponent<PoolItem>();

				poolItem.pool = this;
				poolItem.time = -1;
				go.transform.parent = this.transform;

				// This is sent while the item is still active, so receivers can set up before it
				// is deactivated.
				go.SendMessage("OnPoolItemInitalized", this, SendMessageOptions.DontRequireReceiver);

				go.SetActive(false);

				el.Add(go);
			}

			// Two entries with the same prefab name would make Add throw.
			pool.Add(entries[i].prefab.name, el);
		}
	}
	#endregion

	public T Fetch<T>(string name)
	{
		GameObject go = Fetch(name);
		return go.GetComponent<T>();
	}

	public GameObject Fetch(string name)
	{
		// An unknown name throws, and an empty list makes the index -1. Callers check
		// IsItemAvailable first, as Gun.Shoot does.
		List<GameObject> goList = pool[name];
		GameObject go = goList[goList.Count - 1];
		goList.RemoveAt(goList.Count - 1);

		// removed grows with every fetch until Recollect clears it, even for items already
		// returned.
		this.removed.Add(go);

		go.SetActive(true);

		return go;
	}

	public GameObject Fetch(string name, float returnTime)
	{
		// We have to return item to pool manually later due to the bug that we got negative value for deltaTime if we use Invoke method
		GameObject go = Fetch(name);
		// PoolItem.Update counts this down and returns the item at zero or below.
		go.GetComponent<PoolItem>().time = returnTime;

		return go;
	}

	public void Recollect()
	{
		foreach (var obj in removed)
		{
			// Items that came back on their own are already in the pool.
			if (!pool[obj.name].Contains(obj))
				obj.GetComponent<PoolItem>().ReturnToPool();
		}

		// Clearing the list after the loop means the next Recollect covers only newer fetches.
		removed.Clear();
	}

	public void Return(GameObject item)
	{
		// There is no duplicate check, so returning the same item twice lets it be fetched twice.
		pool[item.name].Add(item);
	}

	public bool IsItemAvailable(string name)
	{
		return pool[name].Count != 0;
	}

	#region Nested Classes

	[Serializable]
	public class Entry
	{
		public GameObject prefab;
		public int size;

		public Entry(GameObject prefab, int size)
		{
			this.prefab = prefab;
			this.size = size;
		}
	}
	#endregion
}
