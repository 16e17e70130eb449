/*
 * Pooled sparkle that grows from zero to a random scale of 0.5 to 1 over 0.3 s. Delayed by that
 * grow time, a second tween shrinks it to zero in 0.15 s and returns it to the pool when done.
 */
using UnityEngine;
using Holoville.HOTween;

public class Glamour:PoolItem
{
	//required
	private Transform _cachedTransform;

	public void Awake(){				
		_cachedTransform = transform;
	}
		
	public override void OnEnable(){
		_cachedTransform.localScale = Vector3.zero;
		float scale = Random.Range (0.5f, 1f);
		float timeToShow = Random.Range(0.3f, 0.3f);
		HOTween.To (_cachedTransform,timeToShow, new TweenParms().Prop("localScale", new Vector3(scale, scale,1f)).Ease(EaseType.EaseOutQuad));
		HOTween.To (_cachedTransform,timeToShow*0.5f, new TweenParms().Prop("localScale", new Vector3(0, 0,0)).Delay(timeToShow).Ease(EaseType.EaseInOutQuad).OnComplete(base.putBackInPool));
		base.OnEnable ();
	}
	
}
