/*
 * Spins its object one full eased turn about z and keeps it alive across scene loads.
 */
using UnityEngine;
using Holoville.HOTween;

public class RotateButton : MonoBehaviour
{

	private Tweener _tween;
	private Transform _cachedTransform;

	private void Start()
	{
		DontDestroyOnLoad(gameObject);
		_cachedTransform = transform;
	}

	public void rotate(float delay=0)
	{
		if (_tween != null)
		{
			// A call made while a started tween is still running is ignored; a finished tween, or
			// one still waiting out its delay, is killed and replaced.
			if (!_tween.isComplete && _tween.hasStarted)
			{
				return;
			}
			_tween.Kill();
			_tween = null;
		}

		_tween = HOTween.To(_cachedTransform, 0.7f, new TweenParms().Prop("localRotation", new Vector3(0, 0, -360), true).Ease(EaseType.EaseInOutExpo).Delay(delay));;
	}
}
