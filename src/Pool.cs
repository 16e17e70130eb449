/*
 * Reuses instances of prefabs: each prefab name maps to a list of PoolItem components. get hands
 * out an inactive instance or instantiates a new one, and the other methods deactivate or destroy
 * a prefab's instances in bulk. Pools are keyed by name, so prefabs sharing a name share one list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Pool
{
	private static Hashtable _pools = new Hashtable();
	public static void putAllBackOfType (GameObject prefab, string cameraFilter = null)
	{
		if (prefab == null) {
						return;
				}

		string prefabName = prefab.name;

		List <PoolItem> currentPool = null;
		if (_pools.ContainsKey (prefabName)) {
						currentPool = _pools [prefabName] as List <PoolItem>;
				}
		if (currentPool == null) {
						return;
				}

		int numItems = currentPool.Count;
		PoolItem poolItem = null;
		for (int i = 0; i < numItems; i++) {
						poolItem = currentPool [i];


			if (cameraFilter!=null) {
				if (poolItem.cameraName != cameraFilter) {
					continue;
				}
			}

						// Destroyed objects compare as false through Unity's bool conversion. They
						// are dropped, and the index and count are stepped back so the next item
						// isn't skipped.
						if (!poolItem || !poolItem.gameObject) {
								if (currentPool.Remove (poolItem)) {
										i--;
										numItems--;
								}
						} else {
								if (poolItem.gameObject.activeSelf) {
										poolItem.putBackInPool ();
								}
						}
				}
	}
	
	/// <summary>
	/// Leaves the first limit active items, in list order, running and returns every later one;
	/// e.g. limit 2 with five active items puts the last three back.
	/// </summary>
	public static void putAllBackOfTypeLimit (GameObject prefab, int limit)
	{
		string prefabName = prefab.name;
		
		List <PoolItem> currentPool = null;
		if (_pools.ContainsKey (prefabName)) {
						currentPool = _pools [prefabName] as List <PoolItem>;
				}
		if (currentPool == null) {
						return;
				}
		
		int numItems = currentPool.Count;
		PoolItem poolItem = null;
		for (int i = 0; i < numItems; i++) {
						poolItem = currentPool [i];
						if (!poolItem || !poolItem.gameObject) {
								if (currentPool.Remove (poolItem)) {
										i--;
										numItems--;
								}
						} else {


								if (poolItem.gameObject.activeSelf) {

									// A limit of zero or less puts every active item back.
									limit--;
									if(limit<0) {					
										poolItem.putBackInPool ();
									}
								}
						}
				}
	}

	public static void destroyByType (GameObject prefab, string cameraFilter = null)
	{
		string prefabName = prefab.name;
		
		List <PoolItem> currentPool = null;
		if (_pools.ContainsKey (prefabName)) {
			currentPool = _pools [prefabName] as List <PoolItem>;
		}
		if (currentPool == null) {
			return;
		}
		
		int numItems = currentPool.Count;
		PoolItem poolItem = null;
		for (int i = 0; i < numItems; i++) {
			poolItem = currentPool [i];
			if (poolItem!=null) {
				Object.Destroy(poolItem.gameObject);
			}
		}
		// The list is emptied, so the next get instantiates fresh copies.
		currentPool.Clear ();
	}
	
	/// <summary>
	/// With putToFront the reused item moves to index 0, which changes which items
	/// putAllBackOfTypeLimit keeps running.
	/// </summary>
	public static PoolItem get (GameObject prefab, bool putToFront = false)
	{
	
		string prefabName = prefab.name;
		
		List <PoolItem> currentPool = null;
		if (!_pools.ContainsKey (prefabName)) {
						currentPool = new List <PoolItem> ();
						_pools.Add (prefabName, currentPool);
				} else {
		
						currentPool = _pools [prefabName] as List <PoolItem>;
				}
		
		int numItems = currentPool.Count;
		PoolItem poolItemIterator = null;
		PoolItem returnPoolItem = null;
		for (int i = 0; i < numItems; i++) {
		
						poolItemIterator = currentPool [i];
						if (poolItemIterator == null) {
								currentPool.RemoveAt (i);
								i--;
								numItems--;
						} else if (poolItemIterator.isUsable ()) {
								returnPoolItem = poolItemIterator;
								if (putToFront) {
										currentPool.RemoveAt (i);
										currentPool.Insert (0, returnPoolItem);
								}
								break;
						}
				}
		
		if (returnPoolItem == null) {
						GameObject go = Object.Instantiate (prefab) as GameObject;
						// Prefabs without a PoolItem get one added so they can take part in
						// pooling.
						returnPoolItem = go.GetComponent<PoolItem> ();
						if (returnPoolItem == null) {
								returnPoolItem = go.AddComponent<PoolItem> ();
						}
						currentPool.Add (returnPoolItem);
				} else {
				}
		
				// Activating triggers PoolItem.OnEnable, which marks the item as in use and
				// restarts its visibility checks.
				returnPoolItem.gameObject.SetActive (true);
		
		return returnPoolItem;
	}
}
