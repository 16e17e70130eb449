/*
 * Switches between an on and an off child when a left click lands on its 2D collider, as seen
 * through the UI camera, and plays a click sound.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour
{
	private GameObject _on;
	private GameObject _off;
	private Collider2D _collider;
	/// <summary>
	/// Starts false without changing either child, so the first click calls On.
	/// </summary>
	private bool _isOn;

	public virtual void Start()
	{
		_on = transform.Find("on").gameObject;
		_off = transform.Find("off").gameObject;
		_collider = GetComponent<Collider2D>();
	}

	public virtual void On()
	{
		_isOn = true;
		_on.SetActive(true);
		_off.SetActive(false);
	}

	public virtual void Off()
	{
		_isOn = false;
		_on.SetActive(false);
		_off.SetActive(true);
	}

	public void Update()
	{
		if (Input.GetMouseButtonDown(0) && _collider.OverlapPoint(Statics.script.cameraUI.ScreenToWorldPoint(Input.mousePosition)))
		{
			SoundEffects.script.play(SoundEffects.script.click);
			if (_isOn)
			{
				Off();
			}
			else
			{
				On();
			}
		}
	}
}
