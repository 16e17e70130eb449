/*
 * Keeps the player's friends as DataProfile entries. They are held both in a Hashtable keyed by id
 * for lookup and in a List for insertion-ordered indexing, and add keeps the two and the counter
 * in step.
 */
using P31;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class CollectionFriends {

	private int _count = 0;

	private Hashtable _friendsOrdered = new Hashtable(); // key = id value = DataProfile
	private List<DataProfile> _friends = new List<DataProfile>();
	
	public CollectionFriends() {
		
	}

	public Hashtable getListOrdered() {
		return _friendsOrdered;
	}

	public List<DataProfile>getList() {
		return _friends;
	}

	/// <summary>
	/// A known id keeps its entry: the username is overwritten, but setImage only takes the image
	/// if none is stored yet.
	/// </summary>
	public void add(string id, string username, Texture2D image) {
		DataProfile dp = get (id);
		if (dp == null) {
						dp = new DataProfile (id, username, image);
						_friendsOrdered.Add (id, dp);
						_friends.Add (dp);
						_count++;
				} else {
						dp.id = id;
						dp.username = username;
						dp.setImage(image);
				}
	}
	
	/// <summary>
	/// Ids come out in the order the friends were first added.
	/// </summary>
	public string[] getAllIds() {
		
		int total = count ();
		string[] ids = new string[total];
		
		for (int i= 0; i< total; i++) {
			ids [i] = _friends [i].id;
		}
		
		return ids;
	}

	public int count() {
		return _count;
	}

	public DataProfile get(string id) {

		if (!_friendsOrdered.Contains (id)) {
			return null;
		}

		return _friendsOrdered [id] as DataProfile;
	}

	public DataProfile getAt(int index) {
		return _friends [index];
	}
}
