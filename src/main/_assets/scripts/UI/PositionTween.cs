/*
 * Slides its object between its starting local position and a hide position with HOTween,
 * deactivating the object once hidden and reactivating it before showing.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PositionTween : MonoBehaviour
{
	public Vector3 positionHide;
	public bool startHidden;

	private Vector3 _positionShow;
	private Transform _transform;
	private Tweener _tweener;
	/// <summary>
	/// Starts true so that a startHidden hide in Awake is not skipped.
	/// </summary>
	private bool _isVisible = true;
	
	public void Awake()
	{
		_transform = transform;
		_positionShow = _transform.localPosition;
		// positionHide is entered as an offset and becomes absolute here: a start of (0,2,0) with
		// an offset of (0,-5,0) hides at (0,-3,0).
		positionHide = _positionShow + positionHide;
		if (startHidden)
		{
			hide(0, 0);
		}
	}
	
	public void hide(float delay=0, float speed=0.5f)
	{
		if (!_isVisible)
			return;
		
		_isVisible = false;
		killTweens();
		// A speed of zero or less snaps into place and deactivates the object at once.
		if (speed > 0)
		{
			_tweener = HOTween.To(_transform, speed, new TweenParms().Prop("localPosition", positionHide).Delay(delay).Ease(EaseType.EaseInOutQuad).OnComplete(onHidden));;
		}
		else
		{
			_transform.localPosition = positionHide;
			onHidden();
		}
	}
	
	public void show(float delay=0, float speed=0.5f)
	{
		if (_isVisible)
			return;
		
		_isVisible = true;
		gameObject.SetActive(true);
		killTweens();
		_tweener = HOTween.To(_transform, speed, new TweenParms().Prop("localPosition", _positionShow).Delay(delay).Ease(EaseType.EaseInOutQuad));
	}
	
	private void onHidden()
	{
		gameObject.SetActive(false);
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
