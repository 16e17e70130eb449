/*
 * Singleton that sprays pooled dirt pieces from a point. When a level's character is ready it
 * trims the dirt through the pool, and when a level closes it returns all of it. addDirt packs its
 * arguments into an object array for a string-named coroutine, which spawns three pieces per frame
 * until the amount is used up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class DirtManager:MonoBehaviour {
	public static DirtManager script=null;
	public GameObject prefabDirt;

	public void Start() {
		script=this;
		DontDestroyOnLoad (this);
		GameStates.onLevelCharacterReady+=remove;		
		ManagerTransition.script.onLevelClosed+=outOfLevel;
	}

	void outOfLevel(){
		Pool.putAllBackOfType (prefabDirt);
	}

	void remove(){
		// Passes 100 as the limit to the pool's per-type limit call each time a new character is
		// ready.
		limitTo(100);
	}

	public void limitTo(int amount){
		Pool.putAllBackOfTypeLimit(prefabDirt, amount);
	}

	public void addDirt(Vector3 direction, Vector3 pos, int amount){		
		object[] arr = new object[]{ direction, pos, amount };
		// StartCoroutine by name takes only one argument, so the three values travel in an array.
		StartCoroutine ("addDirtCoroutine", arr);
	}
	
	IEnumerator addDirtCoroutine(object[] parms){
		GameObject dirt=null;
		Vector3 direction = (Vector3)parms [0];
		Vector3 pos = (Vector3)parms [1];
		int amount = (int)parms [2];
		// Amount drops by 3 per frame and pieces come in threes. For example, amount 7 runs at 7,
		// 4 and 1 and spawns nine pieces, while zero or a negative amount spawns none.
		while (amount>0){
			amount-=3;
			dirt = Pool.get (prefabDirt, true).gameObject;
			dirt.transform.position = pos;
			dirt.transform.rotation = transform.rotation ;
			dirt.GetComponent<Dirt>().shoot(direction);
			dirt = Pool.get (prefabDirt, true).gameObject;
			dirt.transform.position = pos;
			dirt.transform.rotation = transform.rotation ;
			dirt.GetComponent<Dirt>().shoot(direction);
			dirt = Pool.get (prefabDirt, true).gameObject;
			dirt.transform.position = pos;
			dirt.transform.rotation = transform.rotation ;
			dirt.GetComponent<Dirt>().shoot(direction);
			yield return null;
		}
	}
}
