/*
 * Slides this object between the local position it has at Awake and a hidden spot offset from it,
 * overshooting a little both ways. Show and Hide each kill the running tween first, so either can
 * cut the other off; only a finished Hide raises onHidden.
 */
using UnityEngine;
using Holoville.HOTween;

public class Transition : MonoBehaviour
{
	public delegate void Hidden();
	public event Hidden onHidden;

	public Vector3 positionHide = new Vector3(0, -15, 0);
	public float speed = 0.5f;

	private Transform _transform;
	private Vector3 _positionShow;
	private Tweener _tweener;

	public void Awake()
	{
		_transform = transform;
		_positionShow = _transform.localPosition;
		// From here on positionHide is absolute: shown at (2,3,0) with the default offset it
		// becomes (2,-12,0).
		positionHide = _positionShow + positionHide;
	}

	public void Show()
	{
		killTweens();
		_transform.localPosition = positionHide;
		_tweener = HOTween.To(_transform, speed, new TweenParms().Prop("localPosition", _positionShow).Ease(EaseType.EaseOutBack));
	}

	public void Hide()
	{
		killTweens();
		_tweener = HOTween.To(_transform, speed, new TweenParms().Prop("localPosition", positionHide).Ease(EaseType.EaseInBack).OnComplete(onHideDone));
	}

	private void onHideDone()
	{
		if (onHidden != null)
		{
			onHidden();
		}
	}

	private void killTweens()
	{
		if (_tweener != null)
		{
			_tweener.Kill();
			_tweener = null;
		}
	}
}
