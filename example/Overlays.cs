/*
 * Builds overlay prefabs. overlay<T> creates the shared layout: a 40 by 20 background plus a
 * content child holding the text and a Transition. dialog adds yes and no buttons to that content,
 * and prefab passes the finished object to Player.prefab. The facebook overlay is cached in a
 * static field, and Unity's overloaded == rebuilds it when it has been destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

static class Overlays
{
	const int UI = Prefabs.UI;

	static GameObject _facebook;

	public static List<Overlay> all()
	{
		// The list order is reminders, then the free-costumes overlay. Only reminders gets dialog
		// buttons.
		Overlay reminders = overlay<Overlay>("overlay-reminders", "WANT A REMINDER WHEN YOUR PACKS ARE WAITING?");
		dialog(reminders).AddComponent<ReminderDialogButtons>();
		Overlay free = overlay<OverlayFreeCostumesVersion>("overlay-free-costumes", "ALL COSTUMES ARE FREE IN THIS VERSION!\nTAP TO START");
		return new List<Overlay> { prefab(reminders), prefab(free) };
	}

	public static GameObject facebook()
	{
		if (_facebook == null)
		{
			Overlay facebook = overlay<Overlay>("overlay-facebook", "SHARE ON FACEBOOK FOR A FREE PACK?");
			dialog(facebook).AddComponent<FacebookDialogButtons>();
			_facebook = prefab(facebook).gameObject;
		}
		return _facebook;
	}

	public static GameObject rateMessageBox()
	{
		GameObject go = Build.make("rate-message-box", null, UI);
		Build.text("text", go.transform, "ENJOYING DADDY LONG LEGS?\nRATE IT!", UI).transform.localPosition = new Vector3(0f, 2f, 0f);
		// The three 3 by 0.8 buttons are stacked one unit apart at y 0.5, -0.5 and -1.5, below the
		// text at y 2.
		Build.button("info-rate-now", go.transform, 3f, 0.8f, UI).transform.localPosition = new Vector3(0f, 0.5f, 0f);
		Build.button("info-rate-later", go.transform, 3f, 0.8f, UI).transform.localPosition = new Vector3(0f, -0.5f, 0f);
		Build.button("info-rate-never", go.transform, 3f, 0.8f, UI).transform.localPosition = new Vector3(0f, -1.5f, 0f);
		go.AddComponent<RateMessageBox>();
		Player.prefab(go);
		return go;
	}

	static T overlay<T>(string name, string text) where T : Overlay
	{
		GameObject go = Build.make(name, null, UI);
		GameObject background = Build.sprite("background", go.transform, 40f, 20f, UI);
		GameObject content = Build.make("overlay", go.transform, UI);
		Build.text("text", content.transform, text, UI).transform.localPosition = new Vector3(0f, 1.5f, 0f);
		content.AddComponent<Transition>();
		T overlay = go.AddComponent<T>();
		// The component keeps references to the content and background so it can work with them
		// separately.
		overlay.overlay = content;
		overlay.background = background;
		return overlay;
	}

	static GameObject dialog(Overlay overlay)
	{
		Transform content = overlay.overlay.transform;
		// Yes sits at x -1.5 and no at x 1.5, both one unit below the content's origin.
		Build.button("yes", content, 2f, 1f, UI).transform.localPosition = new Vector3(-1.5f, -1f, 0f);
		Build.button("no", content, 2f, 1f, UI).transform.localPosition = new Vector3(1.5f, -1f, 0f);
		return content.gameObject;
	}

	static Overlay prefab(Overlay overlay)
	{
		Player.prefab(overlay.gameObject);
		return overlay;
	}
}
