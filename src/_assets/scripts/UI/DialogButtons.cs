/*
 * Base for a two-button dialog. Start finds the 'yes' and 'no' child colliders. Update works in UI
 * camera world space and, after a click sound, fires Yes or No only when the mouse is pressed and
 * released over the same button. Subclasses override Yes and No, which do nothing here.
 */
using UnityEngine;

public class DialogButtons : MonoBehaviour
{
	private Collider2D _btnYes;
	private Collider2D _btnNo;
	private Collider2D _pressed;

	public void Start()
	{
		_btnYes = transform.Find("yes").GetComponent<Collider2D>();
		_btnNo = transform.Find("no").GetComponent<Collider2D>();
	}

	public void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			_pressed = getButton();
		}

		if (Input.GetMouseButtonUp(0))
		{
			Collider2D released = getButton();
			if (released != null && released == _pressed)
			{
				SoundEffects.script.play(SoundEffects.script.click);
				if (released == _btnYes)
				{
					Yes();
				}
				else
				{
					No();
				}
			}
			// Cleared on every release, so each release pairs only with the press just before it.
			_pressed = null;
		}
	}

	private Collider2D getButton()
	{
		Vector2 pos = Statics.script.cameraUI.ScreenToWorldPoint(Input.mousePosition);

		// Yes is tested first, so where the two colliders overlap Yes wins.
		if (_btnYes.OverlapPoint(pos))
		{
			return _btnYes;
		}
		if (_btnNo.OverlapPoint(pos))
		{
			return _btnNo;
		}
		return null;
	}

	public virtual void Yes()
	{
	}

	public virtual void No()
	{
	}
}
