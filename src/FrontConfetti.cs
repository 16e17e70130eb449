/*
 * Drops random pooled confetti onto the UI layer from above the object while the object is active.
 * add turns the object on and starts the drop coroutine, optionally timing a remove. remove turns
 * the object off, and Unity stops coroutines on an inactive object. _visible turns repeated add or
 * remove calls into no-ops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FrontConfetti : MonoBehaviour {
	//required
	public static FrontConfetti script=null;
	//properties
	public float dropDelay=0.5f;
	//precache
	public GameObject prefabConfetti1Red;	
	public GameObject prefabConfetti2Red;	
	public GameObject prefabConfetti1White;	
	public GameObject prefabConfetti2White;	
	public GameObject prefabConfetti1Blue;	
	public GameObject prefabConfetti2Blue;

	private List<GameObject> _confetti = new List<GameObject>();
	private int _numberOfConfetti;
	private int _confettiCount;
	private bool _visible;
	
	public void Start() {
		script=this;
		DontDestroyOnLoad (this);
		_confetti.Add(prefabConfetti1Red);
		_confetti.Add(prefabConfetti2Red);
		_confetti.Add(prefabConfetti1White);
		_confetti.Add(prefabConfetti2White);
		_confetti.Add(prefabConfetti1Blue);
		_confetti.Add(prefabConfetti2Blue);
		_numberOfConfetti = _confetti.Count;
		gameObject.SetActive (false);
	}
	
	public void add(float stayTime=-1){
		if (_visible) {
			return;
		}
		_visible = true;
		// Clears a pending timed remove from an earlier add so it cannot hide this showing early.
		CancelInvoke ("remove");
		gameObject.SetActive (true);
		StartCoroutine ("addConfettiCoroutine");
		// The default -1 means the confetti stays until remove is called.
		if (stayTime!=-1){
			Invoke ("remove", stayTime);
		}
	}
	
	public void remove(){
		if (!_visible) {
			return;
		}
		_visible = false;
		if (gameObject != null) {
			gameObject.SetActive (false);
		}
	}
	
	IEnumerator addConfettiCoroutine(){
		// An int count is always below float.MaxValue, so the loop only ends when the coroutine is
		// stopped.
		while (_confettiCount <float.MaxValue){
			addConfetti();
			// Waits between 10% and 100% of dropDelay, e.g. 0.05 to 0.5 s at the default.
			yield return new WaitForSeconds(Random.Range(dropDelay*0.1f, dropDelay));
		}
	}
	
	void addConfetti(){
		_confettiCount++;
		GameObject conf = getRandomConfetti ();
		conf.layer = Statics.script.layerIdUI;
		conf.GetComponent<Renderer>().sortingOrder = 210;
		conf.GetComponent<PoolItem> ().setCameraName ("camera-ui");
		conf.GetComponent<Rigidbody2D>().gravityScale=0.5f;		
		float halfW = Statics.script.halfScreenW*0.75f;
		conf.transform.position = transform.position + new Vector3 (Random.Range(-halfW, halfW), 10, 0);
		conf.GetComponent<Rigidbody2D>().AddForce(new Vector2 (Random.Range(-2f, 0f), 0), ForceMode2D.Impulse);
		// Snaps rotation to 0, 90, 180 or 270 degrees.
		conf.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, Mathf.Floor (Random.value * 360 / 90) * 90));
	}
	
	public GameObject getRandomConfetti(float maxScale=4f){
		// Both arguments are ints, so Random.Range excludes the count and the index stays within
		// the list.
		GameObject conf = Pool.get (_confetti [Mathf.RoundToInt(Random.Range(0, _numberOfConfetti))]).gameObject;
		conf.GetComponent<CircleCollider2D>().radius = 0.5f * Random.Range(0.2f, maxScale);
		return conf;
	}
	
}
