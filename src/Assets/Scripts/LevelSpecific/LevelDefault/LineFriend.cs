/*
 * Marker line tagged "friend" that, on wake, also caches its "image" child, its sprite renderer
 * and starting sprite.
 */
using UnityEngine;

public class LineFriend : Line
{
	[HideInInspector]
	public Sprite originalSprite;

	[HideInInspector]
	public SpriteRenderer spriteRenderer;

	[HideInInspector]
	public Transform friendImage;

	public LineFriend()
	{
		type = "friend";
	}

	public override void Awake()
	{
		base.Awake();
		friendImage = base.transform.Find("image");
		spriteRenderer = friendImage.gameObject.GetComponent<SpriteRenderer>();
		// Score restores this when a friend profile has no sprite.
		originalSprite = spriteRenderer.sprite;
	}
}
