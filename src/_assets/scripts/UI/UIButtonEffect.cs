/*
 * Button component that passes clicks and taps on as events, and hides by sliding three units down
 * and shows by sliding back up with HOTween. A visibility flag makes a repeated hide or show do
 * nothing until the opposite call is made.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class UIButtonEffect : MonoBehaviour
{
	public delegate void ButtonClick();
	public event ButtonClick onButtonClick;
	
	public delegate void UseTapEarly();
	public event UseTapEarly onUseTapEarly;
	
	public delegate void UseTap();
	public event UseTap onUseTap;
	
	private static Vector3 HIDE_OFFSET = new Vector3(0, -3, 0);
	private Vector3 _showPos;
	private Vector3 _hidePos;
	private Transform _transform;
	private Tweener _tweener;
	private float _showY;
	private bool _isVisible = true;
	
	virtual public void Start()
	{
		_transform = transform;
		_showY = _transform.localPosition.y;
		_showPos = _transform.localPosition;
		_hidePos = _showPos + HIDE_OFFSET;
	}

	public void fireUseTap()
	{
		// Early listeners always run before the ordinary tap listeners.
		if (onUseTapEarly != null)
			onUseTapEarly();

		if (onUseTap != null)
			onUseTap();
	}

	public void OnMouseUpAsButton()
	{
		if (onButtonClick != null)
			onButtonClick();
	}

	public void hide(float delay=0, float speed=0.5f)
	{
		if (!_isVisible)
			return;

		_isVisible = false;
		stopTweener();
		// A speed of zero or less snaps straight to the hidden spot with no tween.
		if (speed > 0)
			_tweener = HOTween.To(_transform, speed, new TweenParms().Prop("localPosition", _hidePos).Delay(delay).Ease(EaseType.EaseInBack));
		else
			_transform.localPosition = _hidePos;
	}
	
	public void show(float delay, float startX)
	{
		if (_isVisible)
			return;
		
		_isVisible = true;

		// The shown spot keeps the Y read in Start but takes startX, and as a Vector2 it drops z
		// to 0: Y 1 with startX 2 gives (2,1,0) shown and (2,-2,0) hidden.
		_showPos = new Vector2(startX, _showY);
		_hidePos = _showPos + HIDE_OFFSET;
		// Jumping to startX first makes the tween rise straight up from the current height.
		_transform.localPosition = new Vector2(startX, _transform.localPosition.y);

		stopTweener();
		_tweener = HOTween.To(_transform, 0.5f, new TweenParms().Prop("localPosition", _showPos).Delay(delay).OnStart(onStart).Ease(EaseType.EaseOutBack));
	}

	private void onStart()
	{}

	public bool isVisible()
	{
		return _isVisible;
	}

	private void stopTweener()
	{
		if (_tweener != null)
		{
			_tweener.Kill();
			_tweener = null;
		}
	}
}
