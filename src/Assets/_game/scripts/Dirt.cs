/*
 * A pooled dirt particle: shoot stores the direction and sets a random collider radius, then after
 * a random delay of up to 0.1 s delayedShoot scales the sprite and fires a randomized impulse.
 */
using UnityEngine;

public class Dirt : PoolItem
{
	private Vector2 _direction;

	public Dirt() {}

	public void shoot(Vector2 direction)
	{
		_direction = direction;

		// scale size
		gameObject.GetComponent<CircleCollider2D>().radius = 0.03f * Random.Range(1f, 2f);

		Invoke("delayedShoot", Random.Range(0f, 0.1f));
	}

	protected override void checkIfUsed()
	{

	}

	private void delayedShoot()
	{
		// random size
		float ratio = Random.Range(1f, 2f);
		transform.localScale = new Vector3(ratio, ratio, 1);

		// randomize Direction
		_direction.x += _direction.x * Random.value;
		// Each axis grows by up to 100%, so a direction of (2, 3) ends anywhere from (2, 3) to (4,
		// 6).
		_direction.y += _direction.y * Random.value;
		GetComponent<Rigidbody2D>().AddForce(_direction, ForceMode2D.Impulse);
	}
}
