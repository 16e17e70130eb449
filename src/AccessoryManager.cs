/*
 * Keeps the accessory prefabs for two characters and the accessories the active character is
 * wearing, and saves that choice in PlayerPrefs. Awake builds a lookup by server id, restores each
 * character's saved item, registers every item's drop rate with GiftManager, and then re-equips
 * the item of the last played character. setChar saves the outgoing character's item and restores
 * the incoming one. Listeners subscribe to onCostumeUpdate to redraw after items are added or
 * removed with autoUpdate left on.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AccessoryManager : MonoBehaviour {

	/// <summary>
	/// Maps each server id to the first prefab found with that id across both lists, filled by
	/// initAndParseToDict and read by parseSavedItems, parseToGiftManager and getItemById.
	/// </summary>
	private Dictionary<string, GameObject> _allItemsByServerId = new Dictionary<string, GameObject> ();

	/// <summary>
	/// Accessories worn by the active character; saveItems and setChar only keep element 0.
	/// </summary>
	private List<GameObject> _currentItemsPrefab = new List<GameObject>();

	public List<GameObject> prefabDaddyAccesories = new List<GameObject> ();
	public List<GameObject> prefabHorseAccesories = new List<GameObject> ();

	/// <summary>
	/// One slot per character, indexed by (int)Chars and sized 2 in Awake, holding the prefab to
	/// re-equip when that character becomes active again.
	/// </summary>
	private GameObject[] _savedEquiped;
	private Chars _currentChar;

	// --

	public static AccessoryManager script = null;

	public delegate void CostumeUpdate();

	public event CostumeUpdate onCostumeUpdate;

	// --

	public void Awake () {
		DontDestroyOnLoad(this.gameObject);

		_savedEquiped = new GameObject[2];

		script = this;

		// The lookup must be filled before parseSavedItems resolves saved ids and before
		// parseToGiftManager reads drop rates, and GiftManager.init runs only after every gift is
		// registered.
		initAndParseToDict (prefabDaddyAccesories, Chars.DADDY);
		initAndParseToDict (prefabHorseAccesories, Chars.HORSE);

		parseSavedItems ();

		parseToGiftManager ();

		GiftManager.getInstance ().init ();

		// An empty or unrecognised value leaves _currentChar at its default value.
		string lastId = PlayerPrefs.GetString("settings-last-char");
		if (!String.IsNullOrEmpty (lastId)) {
			switch (lastId) {
				case "level_1": _currentChar = Chars.DADDY; break;
				case "level_2": _currentChar = Chars.HORSE; break;
			}
		}
		if (_savedEquiped [(int)_currentChar] != null) {
			// Passing false adds the item without raising onCostumeUpdate.
			this.addItem (_savedEquiped [(int)_currentChar], false);		
		}
	}

	private void parseSavedItems () {
		// daddy
		string lastSavedDaddy = PlayerPrefs.GetString ("settings-acc-char0");
		if (lastSavedDaddy != null) {
			// A saved id is restored only if it is not empty, is not the "empty" marker written by
			// saveItems, and is still in the lookup; otherwise the slot is set to null.
			if (lastSavedDaddy != "empty" && lastSavedDaddy != string.Empty && _allItemsByServerId.ContainsKey(lastSavedDaddy)) {
				_savedEquiped [(int)Chars.DADDY] = _allItemsByServerId [lastSavedDaddy];
			}
			else {
				_savedEquiped [(int)Chars.DADDY] = null;
			}
		}
		else {
			_savedEquiped [(int)Chars.DADDY] =  null;
		}

		// horse
		string lastSavedHorse = PlayerPrefs.GetString ("settings-acc-char1");
		if (lastSavedHorse != null) {
			if (lastSavedHorse != "empty" && lastSavedHorse != string.Empty && _allItemsByServerId.ContainsKey(lastSavedHorse)) {
				_savedEquiped [(int)Chars.HORSE] = _allItemsByServerId [lastSavedHorse];
			}
			else {
				_savedEquiped [(int)Chars.HORSE] = null;
			}
		}
		else {
			_savedEquiped [(int)Chars.HORSE] = null;
		}
	}

	public void saveItems () {

		// save equipment
		string keySaved = "settings-acc-char" + (int)_currentChar;
		// The key ends in the character's number, so a value saved for index 1 is read back as
		// "settings-acc-char1". "empty" is written when nothing is worn, or when GiftManager says
		// the user does not own the first item; in that case the worn list is also cleared.
		string saveString = "empty";
		if (_currentItemsPrefab.Count > 0) {
			string itemSavedId = _currentItemsPrefab [0].GetComponent<Accessory>().serverId;
			if (GiftManager.getInstance ().doesUserHave (itemSavedId)) {
				saveString = itemSavedId;
			}
			else {
				_currentItemsPrefab.Clear();
			}		
		}
		PlayerPrefs.SetString (keySaved, saveString);
	}

	public void setChar (Chars charId) {
		// check if char changed
		if (charId != _currentChar) {
			// save the current char's equipment
			saveItems();

			// remember the current char's item
			_savedEquiped [(int)_currentChar] = _currentItemsPrefab.Count > 0 ? _currentItemsPrefab [0] : null;

			// switch char
			_currentChar = charId;
			// This raises onCostumeUpdate while the list is empty, and the restored item below is
			// then added with autoUpdate false.
			removeAlleItems ();

			// restore the new char's item
			if (_savedEquiped [(int)_currentChar] != null) {
				this.addItem (_savedEquiped [(int)_currentChar], false);		
			}
		}
	}

	public Chars getCharId () {
		return _currentChar;
	}

	/// <summary>
	/// Returns null for any Chars value other than these two.
	/// </summary>
	public List<GameObject> getActiveAccessories () {
		if (_currentChar == Chars.DADDY) {
			return prefabDaddyAccesories;
		}
		else if (_currentChar == Chars.HORSE) {
			return prefabHorseAccesories;
		}

		return null;
	}

	/// <summary>
	/// List.Remove drops only the first matching reference, so a prefab added twice stays equipped
	/// once.
	/// </summary>
	public void removeItem (GameObject prefabItem, bool autoUpdate = true) {
		_currentItemsPrefab.Remove (prefabItem);
		if (autoUpdate) {
			updateCostumes ();
		}
	}

	public void addItem (GameObject prefabItem, bool autoUpdate = true) {
		_currentItemsPrefab.Add (prefabItem);
		if (autoUpdate) {
			updateCostumes ();
		}
	}

	public void removeAlleItems (bool autoUpdate = true) {
		_currentItemsPrefab.Clear ();
		if (autoUpdate) {
			updateCostumes ();
		}
	}

	/// <summary>
	/// id is a position in the active character's list, the same number that initAndParseToDict
	/// stores in managerIndex.
	/// </summary>
	public void addItemFromIndex (int id, bool autoUpdate = true) {
		addItem (getActiveAccessories () [id], autoUpdate);
	}

	public void addItemFromId (String id, bool autoUpdate = true) {
		addItem (getItemById (id), autoUpdate);
	}

	/// <summary>
	/// Returns the live list rather than a copy, so a caller's changes alter what is equipped.
	/// </summary>
	public List<GameObject> getItems () {
		return _currentItemsPrefab;
	}

	public GameObject getItemById (string id) {
		if (!_allItemsByServerId.ContainsKey (id)) {
			return null;
		}

		return _allItemsByServerId [id];
	}

	// process
	private void initAndParseToDict (List<GameObject> items, Chars itemsCharsLink) {
		// managerIndex and forChar are set on every prefab, including ones skipped as duplicates.
		for (int i = 0, total = items.Count; i < total; i++) {
			Accessory accRef = items[i].GetComponent<Accessory>();
			accRef.managerIndex = i;
			accRef.forChar = itemsCharsLink;

			string id = accRef.serverId;
			// skip duplicates
			if (_allItemsByServerId.ContainsKey (id)) {
				continue;
			}

			_allItemsByServerId.Add (id, items[i]);
		}

	}

	private void parseToGiftManager () {
		// Registers one probability gift for each unique server id, weighted by that accessory's
		// drop rate.
		foreach (KeyValuePair<string,GameObject> item in _allItemsByServerId) {
			GiftManager.getInstance ().addProbabilityGift (item.Key, item.Value.GetComponent<Accessory> ().getDropRate ());
		}
	}

	private void updateCostumes () {
		if (onCostumeUpdate != null) {
			onCostumeUpdate ();
		}
	}
}
