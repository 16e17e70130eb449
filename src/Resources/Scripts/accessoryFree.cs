/*
 * Builds a multi-piece accessory whose direct-child CostumePart pieces are each moved onto an
 * anchor inside the character. Each anchor is found by a dotted child-name path chosen from the
 * character object's name and the part's connect type. parseItem first parents this object to the
 * character, which the path lookups read, and then connectParts places each part. When the
 * character has a MeshDistort at the mapped path and some parts carry soft-body ratios,
 * connectParts also subscribes onUpdateToSoftBody to its onDistort event. putBackInPool
 * unsubscribes and returns parts to their originalParent, while OnDestroy destroys them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;


/**
 * Base scrip for all custume pieces
 */
public class AccessoryFree : Accessory
{
	#region variable and properties
	private List<CostumePart> _parts;
	private List<CostumePart> _softBodyParts;
	private MeshDistort _softBody;
	/// <summary>
	/// The first two are declared Vector2, so their Vector3 initialisers keep only x and y. All
	/// three are weighted per part in onUpdateToSoftBody.
	/// </summary>
	private static Vector2 _softBodyOffsetX = new Vector3(0.1f, 0, 0);
	private static Vector2 _softBodyPushY = new Vector3(0, -0.1f, 0);
	private static Vector3 _softBodyPush = new Vector3(.15f, 0, 0);
	
	#endregion variable and properties
	public override void Start()
	{
		base.Start();
	}

	public override void putBackInPool()
	{
		if (_softBody != null)
		{
			_softBody.onDistort -= onUpdateToSoftBody;
		}
		// The parts were reparented onto the character, so each one goes back to its
		// originalParent before pooling; the next parseItem then reaches it again through the
		// cached list.
		List<CostumePart> parts = getParts();
		int numOfParts = parts.Count;
		CostumePart part = null;
		for (int i = 0; i < numOfParts; i++)
		{
			part = parts[i];
			part.transform.parent = part.originalParent;
		}

		base.putBackInPool();
	}

	public void OnDestroy()
	{
		if (_softBody != null)
		{
			_softBody.onDistort -= onUpdateToSoftBody;
		}
		// After connectParts the parts live under the character, not under this object, so
		// destroying this object alone would not remove them.
		List<CostumePart> parts = getParts();
		int numOfParts = parts.Count;
		CostumePart part = null;
		for (int i = 0; i < numOfParts; i++)
		{
			part = parts[i];
			Destroy(part.gameObject);
		}

		_parts = null;
		_softBodyParts = null;
	}

	public override void parseItem (Transform character)
	{
		// The parent must be set before connectParts, because the mapped-path methods read the
		// parent's name and getConnectTarget searches beneath it.
		transform.parent = character;
		
		connectParts(character);
	}

	public override void setLocked ()
	{
		// GetComponentsInChildren covers this object and only the pieces still in its own
		// hierarchy, whereas setUnlocked walks the cached part list wherever the parts now sit.
		var children = gameObject.GetComponentsInChildren<Transform>();
		int len = children.Length;
		Renderer partRenderer;
		LineRenderer partLine;
		Transform child;
		for (int i = 0; i < len; i++)
		{
			child = children[i];

			partRenderer = child.GetComponent<Renderer>();
			partLine = child.GetComponent<LineRenderer>();
			if (partRenderer != null && Statics.script != null)
			{
				partRenderer.material.shader = Statics.script.shaderCostumesLocked;
				partRenderer.material.color = GameEnd.script.colorLose;
			}

			if (partLine != null && Statics.script != null) {
				                partLine.material.shader = Statics.script.shaderCostumesLocked;
				                partLine.material.color = GameEnd.script.colorLose;
			}
		}
	}

	public override void setUnlocked ()
	{
		List<CostumePart> parts = getParts();

		int len = parts.Count;
		CostumePart part;
		Renderer partRenderer;
		LineRenderer partLine;
		for (int i = 0; i < len; i++) {
			part = parts [i];
			partRenderer = part.GetComponent<Renderer> ();
			partLine = part.GetComponent<LineRenderer>();
			if (partRenderer != null) {
				partRenderer.material.shader = Statics.script.shaderDefault;
				partRenderer.material.color = Color.white;
			}

			if (partLine != null) {
				partLine.material.shader = Statics.script.shaderDefault;
				partLine.material.color = Color.white;
			}
		}
	}

	public override void setSortingIndex(int index)
	{
		var parts = getParts();
		int numOfParts = parts.Count;
		CostumePart part = null;
		Renderer rend = null;
		for (int i = 0; i < numOfParts; i++)
		{
			part = parts[i];
			rend = part.GetComponent<Renderer>();
			if (rend != null) 
			{
				// Example: index 10 and a part with sortingIncrementer 2 give sortingOrder 12.
				rend.sortingOrder = index + part.sortingIncrementer;
			}
		}
	}

	public List<CostumePart> getParts()
	{	
		// The lists are built once and kept until OnDestroy, so the first call must happen while
		// the parts are still children of this object. Only direct children are scanned, not
		// deeper descendants.
		if (_parts != null)
		{
			return _parts;
		}
		
		_softBodyParts = new List<CostumePart>();
		_parts = new List<CostumePart>();
		int numOfTransform = transform.childCount;
		CostumePart part = null;

		for (int i = 0; i < numOfTransform; i++)
		{
			part = transform.GetChild(i).GetComponent<CostumePart>();
			if (part != null) 
			{
				_parts.Add(part);

				// A part with a nonzero ratioOffset or ratioPush also goes into the soft-body list
				// that onUpdateToSoftBody moves.
				if (part.ratioOffset != 0 || part.ratioPush != 0)
				{
					_softBodyParts.Add(part);
				}
			}
		}

		return _parts;
	}

	private void connectParts(Transform character)
	{
		var parts = getParts();
		int numOfParts = parts.Count;
		CostumePart part = null;
		Transform connectTarget = null;
		CustumePoint attachTo = null;

		for (int i = 0; i < numOfParts; i++)
		{
			part = parts[i];
			connectTarget = getConnectTarget(part.connectType);

			// A part with no mapped anchor stays where it is, with its transform untouched.
			if (connectTarget != null)
			{
				part.transform.parent = connectTarget;
				part.transform.localRotation = part.initialRotation;
				part.transform.localScale = part.initialScale;
				part.transform.localPosition = part.offset;

				// set sorting order if this sprite
				if (part.GetComponent<Renderer>())
				{
					attachTo = connectTarget.GetComponent<CustumePoint>();
					// The sort order is set only when the anchor has a CustumePoint; it becomes
					// that point's sort plus the part's own increment.
					if(attachTo != null) 
					{
						part.GetComponent<Renderer>().sortingOrder = attachTo.sort + part.sortingIncrementer;
					}
				}
			}
		}

		var softBody = safeGetCharacterSoftBody(character);
		// Subscribe only when a soft body was found and at least one part reacts to it. _softBody
		// is kept so that putBackInPool and OnDestroy can unsubscribe.
		if (softBody != null && _softBodyParts.Count > 0 )
		{
			_softBody = softBody;
			softBody.onDistort += onUpdateToSoftBody;
		}
	}



	private void onUpdateToSoftBody(float offsetX, float push)
	{
		int numOfParts = _softBodyParts.Count;

		CostumePart part = null;

		for (int i = 0; i < numOfParts; i++)
		{
			part = _softBodyParts[i];
			// Example: ratioOffset 2, offsetX 0.5 and push 1 move the part 0.1 in x and -0.1 in y
			// from its offset; the y push is not scaled by any part ratio. With ratioPush 1, the
			// scale grows by 0.15 in x.
			part.transform.localPosition = part.offset + _softBodyOffsetX * part.ratioOffset * offsetX + _softBodyPushY * push;
			part.transform.localScale = part.initialScale+ _softBodyPush * part.ratioPush * push;
		}
	}

	private MeshDistort safeGetCharacterSoftBody(Transform character)
	{
		// Only the 'horse' and 'daddy' names map to a path. Any other parent name yields null,
		// which searchForTransform turns into no soft body.
		var path = getMappedSoftBodyPath();
		var softTransform = searchForTransform(character, path);
		if ( softTransform != null )
		{
			var meshDistort = softTransform.GetComponent<MeshDistort>();
			if (meshDistort != null)
			{
				return meshDistort;
			}
		}
		return null;
	}

	public Transform getConnectTarget(CostumePart.ConnectType connectType)
	{
		// Without a parent there is nothing to search, and getMappedConnectPath reads the parent's
		// name.
		if (transform.parent == null)
		{
			return null;
		}

		string targetPath = getMappedConnectPath(connectType);
		return searchForTransform(transform.parent, targetPath);
	}

	public string getMappedSoftBodyPath() {
		string charName = transform.parent.gameObject.name;
		if (charName == "horse")
		{
			return "char-body.head.base";
		}
		
		if (charName == "daddy")
		{
			return "char-body.head.base";
		}
		
		return null;
	}

	/// <summary>
	/// These paths match the ones AccessoryHead and AccessoryLeg walk with chained Find calls, so a
	/// change to the character hierarchy has to be made in all three. An unlisted character name or
	/// connect type returns null.
	/// </summary>
	public string getMappedConnectPath(CostumePart.ConnectType connectType) {
		string charName = transform.parent.gameObject.name;
		
		if (charName == "horse") 
		{
			switch (connectType) 
			{
				case CostumePart.ConnectType.HEAD:
					return "char-body.head.acc-head-pos";
				case CostumePart.ConnectType.LEG_LEFT_UPPER:
					return "leg-2-1-graphic.acc-leg-pos";
				case CostumePart.ConnectType.LEG_RIGHT_UPPER:
					return "leg-1-1-graphic.acc-leg-pos";
				case CostumePart.ConnectType.LEG_LEFT_LOWER:
					return "leg-2-2.acc-leg-pos";
				case CostumePart.ConnectType.LEG_RIGHT_LOWER:
					return "leg-1-2.acc-leg-pos";
			}
		} 
		else if (charName == "animation-horse" || charName == "horse-mirror") 
		{
			switch (connectType) 
			{
				case CostumePart.ConnectType.HEAD:
					return "head.acc-head-pos";
				case CostumePart.ConnectType.LEG_LEFT_UPPER:
					return "head.leg-left-1.acc-leg-pos";
				case CostumePart.ConnectType.LEG_RIGHT_UPPER:
					return "head.leg-right-1.acc-leg-pos";
				case CostumePart.ConnectType.LEG_LEFT_LOWER:
					return "head.leg-left-1.leg-left-2.acc-leg-pos";
				case CostumePart.ConnectType.LEG_RIGHT_LOWER:
					return "head.leg-right-1.leg-right-2.acc-leg-pos";
			}
		} 
		else if (charName == "daddy") 
		{
			switch (connectType)
			{
				case CostumePart.ConnectType.HEAD:
					return "char-body.head.acc-head-pos";
				case CostumePart.ConnectType.LEG_LEFT_UPPER:
					return "leg-left-1-graphic.acc-leg-pos";
				case CostumePart.ConnectType.LEG_RIGHT_UPPER:
					return "leg-right-1-graphic.acc-leg-pos";
				case CostumePart.ConnectType.LEG_LEFT_LOWER:
					return "char-leg-left-2.acc-leg-pos";
				case CostumePart.ConnectType.LEG_RIGHT_LOWER:
					return "char-leg-right-2.acc-leg-pos";
			}
		} 
		else if (charName == "animation-daddy" || charName == "daddy-mirror") 
		{
			switch (connectType) 
			{
				case CostumePart.ConnectType.HEAD:
					return "head.acc-head-pos";
				case CostumePart.ConnectType.LEG_LEFT_UPPER:
					return "leg-left-1.acc-leg-pos";
				case CostumePart.ConnectType.LEG_RIGHT_UPPER:
					return "leg-right-1.acc-leg-pos";
				case CostumePart.ConnectType.LEG_LEFT_LOWER:
					return "leg-left-1.leg-left-2.acc-leg-pos";
				case CostumePart.ConnectType.LEG_RIGHT_LOWER:
					return "leg-right-1.leg-right-2.acc-leg-pos";
			}
		}

		return null;
	}

	private Transform searchForTransform (Transform target, string path)
	{
		if (path == null || path == string.Empty || target == null)
		{
			return null;
		}
		// Example: 'char-body.head.base' splits into three names, each looked up with Find among
		// the current transform's children. The first missing name ends the walk with null, and a
		// child whose name contains a dot cannot be reached.
		var idArr = path.Split(".".ToCharArray()[0]);
		int len = idArr.Length;
		string id = null;
		Transform tmpTrans = null;
		for (int i = 0; i < len; i++)
		{
			id = idArr [i];
			tmpTrans = target.Find (id);
			if (tmpTrans == null)
			{
				return null;
			}
			target = tmpTrans;
		}
		return target;
	}
}
