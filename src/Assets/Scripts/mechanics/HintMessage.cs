/*
 * Animates a hint between hidden (zero x/y scale, tilted to rotationHide) and shown (unit scale,
 * tilted to rotationShow) with HOTween. Awake snaps it to hidden with no animation. show and hide
 * return at once if already in that state. Otherwise they kill any running tween so only one
 * drives the transform, flip _isVisible, tween over speed seconds after delay, and raise onChange.
 */
using UnityEngine;
using Holoville.HOTween;

public class HintMessage : MonoBehaviour {

	private Tweener _tween;
	private Transform _cachedTransform;
	/// <summary>
	/// z stays 1, so only x and y shrink to zero.
	/// </summary>
	private Vector3 _scaleHide = new Vector3(0, 0, 1);
	private bool _isVisible = true;

	public float rotationHide = -20f;
	public float rotationShow = -5f;
	public float speed = 0.6f;
	public float delay = 0.1f;

	//so this class can handle on change
	public delegate void MessageChange();
	public event MessageChange onChange;


	public void Awake() {
		_cachedTransform = transform;
		_cachedTransform.localRotation = Quaternion.Euler(new Vector3(0,0,rotationHide) );
		_cachedTransform.localScale = _scaleHide;
		_isVisible = false;
	}

	public void show() {
		if (_isVisible) {
			return;
		}

		if(_tween != null) {
			_tween.Kill();
			_tween = null;
		}

		// Set before the tween runs, so isVisible reports the target state, not whether the
		// animation has finished.
		_isVisible = true;

		_tween = HOTween.To( _cachedTransform, speed,
		                    new TweenParms().Prop("localScale", Vector3.one)
		                    .Prop("localRotation", Quaternion.Euler(new Vector3(0,0,rotationShow)))
		                    .Delay(this.delay)
		                    .Ease(EaseType.EaseInOutExpo) );

		if(onChange != null) {
			onChange();
		}

	}

	public void hide() {
		if (!_isVisible) {
			return ;
		}
	
		if(_tween != null) {
			_tween.Kill();
			_tween = null;
		}

		_isVisible = false;
		
		_tween = HOTween.To( _cachedTransform, speed,
		                    new TweenParms().Prop("localScale", _scaleHide)
		                    .Prop("localRotation", Quaternion.Euler(new Vector3(0,0,rotationHide)))
		                    .Delay(this.delay)
		                    .Ease(EaseType.EaseInOutExpo) );

		if(onChange != null) {
			onChange();
		}

	}

	public bool isVisible() {
		return _isVisible;
	}
	
}
