using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	private Transform _leader;

	private Vector3 _oldPos;

	private Transform _transform;

	private Vector3 _move;

	// Use this for initialization
	public void Start()
	{
		_transform = transform;

		_leader = Character.script.getBody();

		_oldPos = _leader.position;
	}

	// Update is called once per frame
	public void Update()
	{
		 _move = _leader.position - _oldPos;
		 // Moves by the leader's movement since the last frame, with vertical movement cut to 20%:
		 // a step of (3, 5, 0) moves the camera (3, 1, 0).
		 _move.y *= 0.2f;

		_transform.position += _move;

		_oldPos = _leader.position;
	}
}
