/*
 * Swings a puppet's head and legs to and fro with HOTween. Each step tweens every part's Z
 * rotation from its current pose to its rest rotation plus a signed angle, then flips the sign.
 * Awake finds the parts by name anywhere below this object and records their rest rotations.
 * Enabling the object restarts the swing, and disabling it snaps the parts back to rest.
 */
using UnityEngine;
using Holoville.HOTween;

public class PuppetAnimation : AnimationAbstract
{
	private static string[] PART_NAMES = { "head", "leg-left-1", "leg-left-2", "leg-right-1", "leg-right-2" };
	private static float[] PART_ANGLES = { 3f, 12f, -8f, -12f, 8f };

	public float stepTime = 0.4f;

	private Transform[] _parts;
	private Quaternion[] _rest;
	private Tweener[] _tweens;
	private float _side = 1f;

	public void Awake()
	{
		int count = PART_NAMES.Length;
		_parts = new Transform[count];
		_rest = new Quaternion[count];
		_tweens = new Tweener[count];

		for (int i = 0; i < count; i++)
		{
			_parts[i] = findPart(transform, PART_NAMES[i]);
			_rest[i] = _parts[i].localRotation;
		}
	}

	public void OnEnable()
	{
		resume();
	}

	public void OnDisable()
	{
		pause();
	}

	public override void pause()
	{
		killTweens();
		for (int i = 0; i < _parts.Length; i++)
		{
			_parts[i].localRotation = _rest[i];
		}
	}

	public override void resume()
	{
		killTweens();
		step();
	}

	private void step()
	{
		// _side starts at 1, so the first step goes to the negated angles (head at -3 degrees),
		// the next to +3, and so on.
		_side = -_side;
		for (int i = 0; i < _parts.Length; i++)
		{
			TweenParms parms = new TweenParms()
				.Prop("localRotation", _rest[i] * Quaternion.Euler(new Vector3(0, 0, PART_ANGLES[i] * _side)))
				.Ease(EaseType.EaseInOutSine);
			// All tweens share stepTime, so only the last one carries the OnComplete that starts
			// the next step.
			if (i == _parts.Length - 1)
			{
				parms = parms.OnComplete(step);
			}
			_tweens[i] = HOTween.To(_parts[i], stepTime, parms);
		}
	}

	private Transform findPart(Transform parent, string partName)
	{
		Transform found = null;
		for (int i = 0; i < parent.childCount && found == null; i++)
		{
			found = parent.GetChild(i);
			if (found.gameObject.name != partName)
			{
				found = findPart(found, partName);
			}
		}
		return found;
	}

	private void killTweens()
	{
		for (int i = 0; i < _tweens.Length; i++)
		{
			if (_tweens[i] != null)
			{
				_tweens[i].Kill();
				_tweens[i] = null;
			}
		}
	}
}
