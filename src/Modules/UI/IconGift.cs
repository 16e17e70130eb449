/*
 * Gift button that shows how many gifts are available. It reads the count at start and updates on
 * every change from the gift manager. A positive count sets the badge text and pulses it; zero or
 * less shrinks the badge and hides it when the tween ends. Each change may also drop dust, and it
 * switches the icon tint between regular and golden after half a second.
 */
using UnityEngine;
using Holoville.HOTween;

public class IconGift : UIButtonEffect
{
	public Color colorRegular;
	public Color colorGolden;
	private TextMesh _text;
	private GameObject _icon;
	private Transform _notification;
	private bool _isGolden = false;
	
	public override void Start()
	{
		base.Start ();
		_notification = transform.Find("notification");
		_text = _notification.Find("text").gameObject.GetComponent<TextMesh>();
		_icon = transform.Find ("icon").gameObject;
		_icon.GetComponent<Renderer>().material.color = colorRegular;
		onAmountChanged (GiftManager.getInstance().getNumberOfAvailableGifts());
		GiftManager.getInstance().onAmountChanged += onAmountChanged;
	}
	private void hideNotification()
	{
		_notification.gameObject.SetActive (false);
	}
	private void onAmountChanged(int amount)
	{
		if (amount <= 0) {
			HOTween.To (_notification, 0.2f, new TweenParms ()
				.Prop ("localScale", new Vector3 (0f, 0f, 0f))
				.Ease (EaseType.EaseInQuad)
				.OnComplete (hideNotification));
		} else {
			_text.text = safeValue (amount).ToString ();
			_notification.gameObject.SetActive (true);
			_notification.transform.localScale = Vector3.one;
			// Two yoyo loops grow the badge to 1.2 and shrink it back to 1.
			HOTween.To (_notification, 0.2f, new TweenParms ()
				.Prop ("localScale", new Vector3 (1.2f, 1.2f, 1.2f))
				.Ease (EaseType.EaseOutQuad)
				.Loops (2, LoopType.Yoyo));
		}

		// Dust appears only while the button is visible, no transition fully covers the screen,
		// and every singleton it needs exists.
		if(isVisible() && ManagerTransition.script != null
		   && !ManagerTransition.script.isFullyCovered()
		   && DustManager.script != null
		   && Statics.script != null) {
			DustManager.script.addDust(MainUI.script.giftPosition, Dust.SCALE_DROP, Statics.script.layerIdUI, 3, 0.2f);
		}
		
		
		if(GiftManager.getInstance().isGiftGolden() == true) {
			makeGolden();
		} else {
			makeRegular();
		}
	}
	/// <summary>
	/// Keeps the badge at two digits, for example 150 shows as 99 and 42 as 42.
	/// </summary>
	private int safeValue(int value)
	{
		if(value >= 99) return 99;
		return value;
	}
	
	private void makeGolden()
	{
		// An early return when the state is unchanged stops repeated updates from queueing more
		// color changes.
		if(_isGolden == true) return;
		_isGolden = true;
		Invoke ("changeColor", 0.5f);
	}
	private void makeRegular()
	{
		if(_isGolden == false) return;
		_isGolden = false;
		Invoke ("changeColor", 0.5f);
	}
	private void changeColor()
	{
		_icon.GetComponent<Renderer>().material.color = _isGolden ? colorGolden : colorRegular;
	}
}
