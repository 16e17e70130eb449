/*
 * Tracks a pointer drag in UI-camera world space. deltaPos is this frame's movement and dragDist
 * the offset since the press, both as earlier minus current. dir locks to the dominant axis once
 * the drag passes dirThreshold.
 */
using UnityEngine;

public class TouchSwipeController : MonoBehaviour
{
	public float dirThreshold = 0.2f;

	[HideInInspector]
	public Vector3 deltaPos;
	[HideInInspector]
	public Vector3 dragDist;
	[HideInInspector]
	public Vector3 lastDeltaPos;
	[HideInInspector]
	public string dir = string.Empty;

	private Vector3 _startPos;
	private Vector3 _lastPos;
	private bool _pressed;

	public void Update()
	{
		Vector3 pos = Statics.script.cameraUI.ScreenToWorldPoint(Input.mousePosition);
		pos.z = 0;

		if (Input.GetMouseButtonDown(0))
		{
			_pressed = true;
			dir = string.Empty;
			_startPos = pos;
			_lastPos = pos;
			lastDeltaPos = Vector3.zero;
		}

		if (!_pressed)
		{
			deltaPos = Vector3.zero;
			return;
		}

		deltaPos = _lastPos - pos;
		dragDist = _startPos - pos;
		_lastPos = pos;

		if (dir == string.Empty && Mathf.Max(Mathf.Abs(dragDist.x), Mathf.Abs(dragDist.y)) > dirThreshold)
		{
			dir = Mathf.Abs(dragDist.x) >= Mathf.Abs(dragDist.y) ? "x" : "y";
		}

		if (Input.GetMouseButtonUp(0))
		{
			_pressed = false;
			// A release frame with no movement keeps the previous lastDeltaPos, so the last real
			// motion of a flick survives.
			if (deltaPos.x == 0 && deltaPos.y == 0)
			{
				return;
			}
		}

		lastDeltaPos = deltaPos;
	}

	public bool isDragging()
	{
		return _pressed && dir != string.Empty;
	}
}
