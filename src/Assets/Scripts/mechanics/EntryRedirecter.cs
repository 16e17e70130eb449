/*
 * On Start, begins loading the scene named "entry" asynchronously.
 */
using UnityEngine;

public class EntryRedirecter : MonoBehaviour {

	void Start () {
		Application.LoadLevelAsync("entry");
	}
}
