/*
 * Describes a costume piece: where it attaches, values for placement and sorting, and its scale,
 * world rotation and parent as they were at Awake.
 */
using UnityEngine;

public class CostumePart : MonoBehaviour {

	public ConnectType connectType = ConnectType.HEAD;
	public float ratioOffset;
	public float ratioPush;
	public int sortingIncrementer;

	public Vector2 offset;

	[HideInInspector]
	public Vector3 initialScale;
	[HideInInspector]
	public Quaternion initialRotation;
	[HideInInspector]
	public Transform originalParent;


	// Use this for initialization
	public void Awake () {
		initialScale = this.transform.localScale;
		// This is the world rotation, not localRotation.
		initialRotation = this.transform.rotation;
		originalParent = this.transform.parent;
	}

	public enum ConnectType {
		LEG_LEFT_UPPER,
		LEG_LEFT_LOWER,
		LEG_RIGHT_UPPER,
		LEG_RIGHT_LOWER,
		HEAD
	}
}
