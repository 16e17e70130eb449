using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the worn accessories on this object's parent, with one pooled instance per prefab name.
/// </summary>
public class CostumeApplier : MonoBehaviour {

	private AccessoryManager _accManagerRef;

	private Dictionary<string, GameObject> _currentActivePrefabs = new Dictionary<string, GameObject> ();
	private Dictionary<string, GameObject> _sessionUsedPrefabs = new Dictionary<string, GameObject> ();

	// used to get accessories reference
	public void Awake () {
		// AccessoryManager's Awake must already have run, or this reference is null.
		_accManagerRef = AccessoryManager.script;
	}

	public void OnEnable () {
		// Removing first avoids a double subscription when the object is re-enabled.
		removeEvents ();
		addEvents();
		updateCostumes();
	}

	public void OnDisable () {
		removeEvents ();
		updateCostumes ();
	}

	public void removeEvents () {
		if (_accManagerRef) {
			_accManagerRef.onCostumeUpdate -= this.updateCostumes;		
		}
	}

	public void addEvents () {
		if (_accManagerRef) {
			_accManagerRef.onCostumeUpdate += this.updateCostumes;
		}
		updateCostumes ();
	}

	// reset pools
	public void OnDestroy () {
		// Prefabs still worn go back to the pool for a later scene. The pooled instances of all
		// others are destroyed.
		List<GameObject> activeItems = _accManagerRef.getItems ();
		int acivveItemsCount = activeItems.Count;

		List<string> keysToResetPool = new List<string> (_sessionUsedPrefabs.Keys);
		foreach (string key in keysToResetPool) {
			bool isCurrentlyUsed = false;
			// check if exists
			for (int i = 0; i < acivveItemsCount; i++) {
				string activeId = activeItems [i].name;
				// dont remove
				if (activeId == key) {
					isCurrentlyUsed = true;
					break;
				}
			}

			// not used anymore
			if (!isCurrentlyUsed) {
				Pool.destroyByType (_sessionUsedPrefabs [key]);
			}
			// back to pool for later session
			else {
				Pool.putAllBackOfType (_sessionUsedPrefabs [key]);
			}
		}

		keysToResetPool.Clear ();
		_sessionUsedPrefabs.Clear ();

		removeEvents ();
	}

	// process
	private void updateCostumes () {
		// remove all costumes that aren't active anymore
		List<GameObject> activeItems = _accManagerRef.getItems ();
		int acivveItemsCount = activeItems.Count;

		// Items are matched by prefab name, so two prefabs with the same name count as one.
		List<string> keysToRemove = new List<string> (_currentActivePrefabs.Keys);
		foreach (string key in keysToRemove) {
			bool isCurrentlyUsed = false;
			// check if exists
			for (int i = 0; i < acivveItemsCount; i++) {
				string activeId = activeItems [i].name;
				// dont remove
				if (activeId == key) {
					isCurrentlyUsed = true;
					break;
				}
			}
			
			// remove
			if (!isCurrentlyUsed) {
				removeCostume (key);
			}
		}
		keysToRemove.Clear ();

		// apply new effects
		for (int i = 0; i < acivveItemsCount; i++) {
			if (!_currentActivePrefabs.ContainsKey(activeItems[i].name)) {
				applyCostume (activeItems [i]);
			}
		}
	}

	private void applyCostume (GameObject prefab) {
		GameObject addedItem = Pool.get (prefab).gameObject;
		// parseItem takes the parent transform, and the prefab's local position is then copied
		// onto the instance.
		addedItem.GetComponent<Accessory> ().parseItem (transform.parent);
		addedItem.transform.localPosition = prefab.transform.localPosition;
		_currentActivePrefabs.Add (prefab.name, prefab);

		// Records each prefab once so that OnDestroy can clean up its pool type.
		if (!_sessionUsedPrefabs.ContainsKey (prefab.name)) {
			_sessionUsedPrefabs.Add (prefab.name, prefab);
		}
	}
	
	private void removeCostume (string key) {
		Pool.putAllBackOfType (_currentActivePrefabs [key]);
		_currentActivePrefabs.Remove (key);
	}
}
