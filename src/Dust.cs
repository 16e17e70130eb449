/*
 * A pooled dust puff that starts at zero scale each time it is enabled. It grows to scaleExplosion
 * with an ease-out over a random 0.2 to 0.4 s, shrinks back to zero over the same time, and then
 * returns itself to the pool.
 */
using UnityEngine;
using Holoville.HOTween;

public class Dust : PoolItem
{
	public static Vector3 SCALE_DROP = new Vector3(0.5f, 0.5f, 1f);
	public static Vector3 SCALE_UNWRAP = new Vector3(1.2f, 1.2f, 1f);

	public Vector3 scaleExplosion = SCALE_DROP;

	private Transform _cachedTransform;

	public void Awake() {
		_cachedTransform = transform;
	}

	public override void OnEnable() {
		_cachedTransform.localScale = Vector3.zero;
		// Runs through Invoke, so the tweens start on a later update rather than inside OnEnable.
		Invoke("explode", 0f);
		base.OnEnable();
	}

	private void explode() {
		float timeToShow = Random.Range(0.2f, 0.4f);
		HOTween.To(_cachedTransform, timeToShow, new TweenParms().Prop("localScale", scaleExplosion).Ease(EaseType.EaseOutQuad));
		// Delayed by the grow time so the two tweens play back to back.
		HOTween.To(_cachedTransform, timeToShow, new TweenParms().Prop("localScale", Vector3.zero).Delay(timeToShow).Ease(EaseType.EaseInQuad).OnComplete(putBackInPool));
	}
}
