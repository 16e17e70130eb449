/*
 * Keeps three floor tiles, each WIDTH (19.5) wide, laid end to end under the moving character.
 * Once a second, updateGround measures how far the character has moved in x since the last shift.
 * Past one WIDTH, it moves the front tile to the back, advances _currPos and lays every tile out
 * again from there.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ground : MonoBehaviour {

	private Transform _character;

	private Vector3 _oldCharacterPosition;
	private Vector3 _currPos;

	private static float WIDTH = 19.5f;
	private float _breakX = WIDTH;

	private List<Transform> _floors = new List<Transform>();

	private float _updateInterval = 1f;

	// Use this for initialization
	public void Start () {
		_character = Character.script.getBody();
		_oldCharacterPosition = _character.position;

		_floors.Add(transform.Find("ground-1"));
		_floors.Add(transform.Find("ground-2"));
		_floors.Add(transform.Find("ground-3"));

		_currPos = _floors[0].position;

		updateGroundPositions();

		InvokeRepeating("updateGround", _updateInterval, _updateInterval);
	}

	public void updateGround() {
		Vector3 movedDistance = _character.position - _oldCharacterPosition;

		// For example, with a reference x of 0 and the character at 20: 20 > 19.5, so the
		// reference becomes 19.5 and the tiles move to 19.5, 39 and 58.5. At most one shift
		// happens per tick.
		if(movedDistance.x > _breakX) {
			_oldCharacterPosition.x += WIDTH;

			Transform floor = _floors[0];
			_floors.RemoveAt(0);
			_floors.Add(floor);

			_currPos.x += WIDTH;

			updateGroundPositions();
		}

	}

	private void updateGroundPositions() {
		int max = _floors.Count;
		Transform currFloor = null;
		// Turning this into a Vector2 drops z, so the tiles are placed at z 0.
		Vector2 floorPos = (Vector2)_currPos;
	
		for(int i=0; i < max; i++) {
			currFloor = _floors[i];
	
			if(!currFloor.position.Equals(floorPos) ) {
				currFloor.position = floorPos;
			}
	
			floorPos += new Vector2(WIDTH, 0);
		}
	}
}
