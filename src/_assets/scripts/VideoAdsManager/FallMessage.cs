/*
 * Pops a message up by scaling it from zero after the character has died, and reports clicks on it
 * while it shows. Awake stores the authored scale and collapses the object. Update checks for
 * death once, rolls against getMessageShowOdds, which subclasses may lower, and schedules
 * showMessage after showDelay. It then turns a left click over the collider, as seen through the
 * UI camera, into onClick. The hide methods tween the scale back to zero after a delay and can
 * destroy the object when done.
 */
using UnityEngine;
using Holoville.HOTween;

public class FallMessage : MonoBehaviour
{
	public delegate void MessageClick();
	public event MessageClick onClick;

	public float showDelay = 1f;
	public float speed = 0.5f;

	private Transform _cachedTransform;
	private Vector3 _scaleShow;
	private Vector3 _scaleHide = new Vector3(0, 0, 1);
	private Tweener _tween;
	private bool _isVisible;
	private bool _deathChecked;

	public void Awake()
	{
		_cachedTransform = transform;
		_scaleShow = _cachedTransform.localScale;
		_cachedTransform.localScale = _scaleHide;
	}

	public void Update()
	{
		if (!_deathChecked && Character.script != null && Character.script.getHasDied())
		{
			_deathChecked = true;
			// Odds of 0.3 show the message after about three deaths in ten.
			if (Random.value < getMessageShowOdds())
			{
				Invoke("showMessage", showDelay);
			}
		}

		if (_isVisible && onClick != null && Input.GetMouseButtonDown(0)
			&& GetComponent<Collider2D>().OverlapPoint(Statics.script.cameraUI.ScreenToWorldPoint(Input.mousePosition)))
		{
			onClick();
		}
	}

	public virtual float getMessageShowOdds()
	{
		return 1f;
	}

	public virtual void showMessage()
	{
		if (_isVisible)
		{
			return;
		}

		_isVisible = true;
		killTween();
		_tween = HOTween.To(_cachedTransform, speed, new TweenParms().Prop("localScale", _scaleShow).Ease(EaseType.EaseOutBack));
	}

	public void hideMessage(float delay)
	{
		_tween = HOTween.To(_cachedTransform, speed, hide(delay));
	}

	public void hideMessageAndKill(float delay)
	{
		_tween = HOTween.To(_cachedTransform, speed, hide(delay).OnComplete(kill));
	}

	public bool isMessageVisible()
	{
		return _isVisible;
	}

	private TweenParms hide(float delay)
	{
		// Visibility drops as soon as hiding starts, so clicks stop counting during the shrink and
		// showMessage may pop the message up again.
		_isVisible = false;
		killTween();
		return new TweenParms().Prop("localScale", _scaleHide).Delay(delay).Ease(EaseType.EaseInBack);
	}

	private void kill()
	{
		Destroy(gameObject);
	}

	private void killTween()
	{
		if (_tween != null)
		{
			_tween.Kill();
			_tween = null;
		}
	}

	public virtual void OnDestroy()
	{
		killTween();
	}
}
