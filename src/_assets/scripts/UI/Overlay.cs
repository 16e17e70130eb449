/*
 * Shows a popup overlay, hides the main UI while it is up, and destroys the overlay's object once
 * its Transition reports it is hidden. Start first passes this Overlay to any IOverlayItem on the
 * overlay and the background, so their buttons can call Hide.
 */
using UnityEngine;
using Holoville.HOTween.Core;

public class Overlay : MonoBehaviour {
	public GameObject overlay;
	public GameObject background;
	
	Transition transition;

	public virtual void Start () {
		PassOnOverlay();
		
		transition = overlay.GetComponent<Transition>();
		Show();
		if (transition != null)
		{
			// Disable is subscribed here, so a completed hide transition destroys this object;
			// without a Transition, only remove destroys it.
			transition.onHidden += Disable;
		}
	}
	
	protected virtual void PassOnOverlay()
	{

		IOverlayItem overlayScript = overlay.GetComponent(typeof(IOverlayItem)) as IOverlayItem;
		IOverlayItem backgroundScript = background.GetComponent(typeof(IOverlayItem)) as IOverlayItem;
		if (overlayScript != null)
		{
			overlayScript.SetOverlay(this);
		}
		if (backgroundScript != null)
		{
			backgroundScript.SetOverlay(this);
		}
	}
	public void Show()
	{
		gameObject.SetActive(true);

		if (MainUI.script)
		{
			MainUI.script.gameObject.SetActive(false);
		}

		if (transition != null)
		{
			transition.Show();
		}
	}
	
	/// <summary>
	/// Hide only starts the hide transition and brings the main UI back; the object itself is
	/// destroyed later, when onHidden fires.
	/// </summary>
	public void Hide()
	{
		if (transition != null)
		{
			transition.Hide();
		}

		if (MainUI.script)
		{
			MainUI.script.gameObject.SetActive(true);
		}
	}

	protected void remove()
	{
		Hide();
		Disable();
	}

	protected void Disable()
	{
		if (transition)
		{
			transition.onHidden -= Disable;
		}
		GameObject.Destroy(gameObject);
	}
}
