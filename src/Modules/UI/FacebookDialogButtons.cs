/*
 * Yes/no dialog shown inside an overlay. Yes posts a share, grants a regular gift pack the first
 * time only on this device, and hides the overlay, while No only hides it. SetOverlay must be
 * called before either button is used.
 */
using UnityEngine;

public class FacebookDialogButtons : DialogButtons, IOverlayItem
{
	Overlay _overlay;

	public void SetOverlay(Overlay overlay)
	{
		_overlay = overlay;
	}

	public override void Yes()
	{
		FBShare.share("https://www.facebook.com/examplestudio", "https://www.facebook.com/examplestudio/picture", "Daddy Long Legs",
			"Daddy Long Legs", "I am walking as far as I can in Daddy Long Legs!", "https://www.facebook.com/", "000000000000000");

		// Any non-empty stored value counts as already rewarded, and the flag is written before
		// the gifts are given.
		if (string.IsNullOrEmpty(PlayerPrefs.GetString("facebookPackGiven")))
		{
			PlayerPrefs.SetString("facebookPackGiven", "yes");
			GiftManager.getInstance().giveGiftsRegular(MoreGiftsScreen.script.tierFacebookAmount);
		}
		_overlay.Hide();
	}

	public override void No()
	{
		_overlay.Hide();
	}
}
