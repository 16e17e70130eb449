/*
 * Scatters random pooled ground decorations ahead of the character during a level. Once the
 * character is ready, add clears old items and checks every second how far the body has moved from
 * its start. addCoroutine then places items, one every 0.2 s, until the placement point is 10
 * units past that offset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GroundGraphics : MonoBehaviour
{
	//required	
	public static GroundGraphics script=null;
	//prefabs
	public GameObject prefabObject1;
	public GameObject prefabObject2;
	public GameObject prefabObject3;
	//required	
	private Transform _body;
	private Character _scriptCharacter;
	private List<GameObject> _items = new List<GameObject>();
	private int _length;
	private Vector3 _startBodyPos;
	private Vector3 _currPos;
	private Vector3 _offset;
	private float _nextAddPos;

	public void Start() {
		script=this;
		DontDestroyOnLoad (this);
		_items.Add (prefabObject1);
		_items.Add (prefabObject2);
		_items.Add (prefabObject3);
		_length = _items.Count;
		gameObject.SetActive (false);
		GameStates.onLevelCharacterReady+=add;
    	ManagerTransition.script.onLevelClosed += remove;
	}

	void remove(){
		for (int i = 0; i < _length; i++) {
			Pool.putAllBackOfType(_items[i]);
		}
	}

	void add(){
		remove ();
		_nextAddPos = 0;
		_scriptCharacter = Character.script;
		_body = _scriptCharacter.getBody ();
		_startBodyPos = _body.position;
		_currPos = transform.position;
		gameObject.SetActive (true);
		InvokeRepeating ("addGraphics", 1, 1);
	}

	void addGraphics(){
		if (_body == null) {
			return;
		}
		_offset = _body.position - _startBodyPos;
		StartCoroutine ("addCoroutine");
	}

	IEnumerator addCoroutine(){
		while (_currPos.x< _offset.x + 10){
			
			_currPos.x+=getNextAddPos ();
			
			GameObject item = Pool.get(getNext()).gameObject;
			item.transform.position = _currPos+new Vector3(0,Random.Range(-1f,1f),0);
			yield return new WaitForSeconds(0.2f);		
		}
	}

	private GameObject getNext(){
		// Both arguments are ints, so Random.Range excludes _length and the index stays in range.
		return _items [Mathf.FloorToInt (Random.Range (0, _length))];
	}
	
	private float getNextAddPos(){
		// The spacing is picked once per level and then reused, so all items of that level sit the
		// same 4 to 7 units apart.
		if (_nextAddPos == 0) {		        
			_nextAddPos = Random.Range (4f, 7f);
		} 
		return _nextAddPos;
	}
}
