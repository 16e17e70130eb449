/*
 * Plays a quiet fall sound on the first collision after each enable; OnEnable clears the flag so
 * it can play again.
 */
using UnityEngine;

public class TierGift : MonoBehaviour
{
	private bool _hasCollided;

	public void OnEnable()
	{
		_hasCollided = false;
	}

	public void OnCollisionEnter2D(Collision2D collision)
	{
		if (!_hasCollided)
		{
			_hasCollided = true;
			SoundEffects.script.play(SoundEffects.script.fall1, 0.2f, false);
		}
	}
}
