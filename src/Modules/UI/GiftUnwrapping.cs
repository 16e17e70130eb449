/*
 * Runs the gift-opening scene. On start it remembers the accessory being worn, then asks the gift
 * manager for its status. Depending on that status it spawns a pooled gift to open, shows the
 * more-gifts screen, or shows a completion message. Each gift reports back through two events:
 * when its content is found, the matching character is shown wearing it, and when unwrapping ends
 * the handlers are dropped and the status is checked again. Closing restores the saved accessory
 * before leaving. When the next level starts loading, all subscriptions, pooled objects and this
 * object are torn down.
 */
using UnityEngine;
using Holoville.HOTween;

public class GiftUnwrapping : MonoBehaviour
{
	public GameObject prefabGiftRegular;
	public GameObject prefabGiftGolden;
	private TextMesh _text1Mesh;
	/// <summary>
	/// Where each new gift is placed when it comes from the pool; as a Vector2 it sets z to 0 when
	/// assigned to a position.
	/// </summary>
	private Vector2 _giftStartPos = new Vector2(0,10);
	private GameObject _giftToUnwrap;
	public static GiftUnwrapping script = null;
	private Transform _charRefDaddy;
	private Transform _charRefHorse;
	public delegate void GiftUnwrappingEvent ();
	public event GiftUnwrappingEvent onNewGift;
	/// <summary>
	/// Accessory worn when the scene opened, or null if none was worn; it is put back on only when
	/// the player closes the scene.
	/// </summary>
	private Accessory _savedAcc;
	
	public void Start()
	{
		GiftUnwrapping.script = this;
		_charRefDaddy = transform.Find("animation-daddy");
		_charRefHorse = transform.Find("animation-horse");
		// Both character previews stay hidden until a gift's content is found.
		hideAllChars ();
		ManagerTransition.script.setLastLoadedLevel(Application.loadedLevelName);
		MainUI.script.setMode (MainUI.script.modeClose);
		Analytics.script.trackEvent("gifts:start");
		_text1Mesh = transform.Find("text-1").gameObject.GetComponent<TextMesh>();
		
		// Captured before any gift is opened, because finding a gift's content removes every worn
		// item.
		saveCurrentCostume ();
		
		// Also re-run each time the gift manager raises onHasSomethingToUnwrap, subscribed below.
		nextGift();
		
		MainUI.script.effectBtnClose.onUseTap += onCloseTap;
		GiftManager.getInstance().onHasSomethingToUnwrap += nextGift;
		ManagerTransition.script.onNextLevelStartsLoading += onNextLevelStartsLoading;
	}
	private void saveCurrentCostume() {
		var items = AccessoryManager.script.getItems();
		// Only the first worn item is remembered; with an empty list _savedAcc stays null and
		// putOnSavedCostume does nothing.
		if(items.Count == 0) {
			// Daddy is naked - yea, go !
			return;
		}
		_savedAcc = AccessoryManager.script.getItems()[0].GetComponent<Accessory>();
	}
	private void putOnSavedCostume() {
		if(_savedAcc == null) return;
		AccessoryManager.script.setChar(_savedAcc.forChar);
		AccessoryManager.script.removeAlleItems(false);
		AccessoryManager.script.addItemFromId(_savedAcc.serverId);
		// Also records which character level to treat as the last one, matching the restored
		// accessory's owner.
		switch(_savedAcc.forChar) {
		case Chars.DADDY:
			PlayerPrefs.SetString("settings-last-char","level_1");
			break;
		case Chars.HORSE:
			PlayerPrefs.SetString("settings-last-char","level_2");
			break;
		}
	}
	private void onCloseTap()
	{
		// Unsubscribed first so a second tap cannot restore and transition again.
		MainUI.script.effectBtnClose.onUseTap -= onCloseTap;
		putOnSavedCostume();
		ManagerTransition.script.gotoLastLoadedChar();
	}
	private void onNextLevelStartsLoading()
	{
		// Handlers are removed before anything is destroyed, so no event calls back into this
		// object during teardown.
		MainUI.script.effectBtnClose.onUseTap -= onCloseTap;
		GiftManager.getInstance().onHasSomethingToUnwrap -= nextGift;
		ManagerTransition.script.onNextLevelStartsLoading -= onNextLevelStartsLoading;
		SoundEffects.script.stop (SoundEffects.script.jungleSounds2);
		FrontConfetti.script.remove();
		
		// A gift still on screen loses its unwrap handler and goes back to the pool before its
		// pool type is destroyed.
		if(_giftToUnwrap) {
			GiftUnwrapable gift = _giftToUnwrap.GetComponent<GiftUnwrapable>();
			gift.onGiftUnwrapped -= onGiftUnwrapped;
			gift.putBackInPool();
			_giftToUnwrap = null;
		}
		
		Pool.destroyByType(prefabGiftRegular);
		Pool.destroyByType(prefabGiftGolden);
		Pool.putAllBackOfType(DirtManager.script.prefabDirt);
		Destroy(gameObject);
	}
	public void OnDestroy()
	{
		script = null;
	}
	private void nextGift()
	{
		DirtManager.script.limitTo(30);
		
		// An INITIATING or unrecognised status does nothing; the scene then waits for the next
		// onHasSomethingToUnwrap call. The dirt limit above is applied on every call regardless.
		string status = GiftManager.getInstance().getStatus();
		if(status == GiftManager.INITIATING) return;
		if(status == GiftManager.READY_TO_UNWRAP) {
			readyToUnpack();
			return;
		}
		if(status == GiftManager.EVERYTHING_UNWRAPPED) {
			everythingUnWrapped();
			return;
		}
		if(status == GiftManager.YOU_HAVE_IT_ALL) {
			youHaveItAll();
			return;
		}
	}
	private void readyToUnpack()
	{
		// The prefab follows whether the manager's current gift is golden.
		_giftToUnwrap = Pool.get(GiftManager.getInstance().isGiftGolden() ? prefabGiftGolden : prefabGiftRegular).gameObject;
		_giftToUnwrap.transform.position = _giftStartPos;
		GiftUnwrapable gift = _giftToUnwrap.GetComponent<GiftUnwrapable>();
		gift.onGiftUnwrapped += onGiftUnwrapped;
		gift.onGiftFound += onGiftFound;
		gift.allowUnwrap();

		if(onNewGift != null) {
			onNewGift();
		}
	}
	/// <summary>
	/// Looks up the accessory by the gift's id and makes it the only item worn by its character. It
	/// then shows that character's preview and scales it from 0.2 to full size over 0.8 seconds.
	/// </summary>
	private void onGiftFound()
	{
		GiftUnwrapable gift = _giftToUnwrap.GetComponent<GiftUnwrapable>();
		string giftId = gift.getGiftId();
		Accessory acc = AccessoryManager.script.getItemById(giftId).GetComponent<Accessory>();
		AccessoryManager.script.setChar(acc.forChar);
		AccessoryManager.script.removeAlleItems(false);
		AccessoryManager.script.addItemFromId(giftId);
		hideAllChars ();
		Transform charRef = null;
		switch(acc.forChar) {
		case Chars.DADDY:
			charRef = _charRefDaddy;
			_charRefDaddy.gameObject.SetActive(true);
			PlayerPrefs.SetString("settings-last-char","level_1");
			break;
		case Chars.HORSE:
			charRef = _charRefHorse;
			_charRefHorse.gameObject.SetActive(true);
			PlayerPrefs.SetString("settings-last-char","level_2");
			break;
		}
		charRef.localScale = Vector3.one * 0.2f;
		
		HOTween.To (charRef, 0.8f, new TweenParms().Prop ("localScale", Vector3.one).Ease (EaseType.EaseOutExpo).AutoKill (true));
	}
	
	private void hideAllChars()
	{
		_charRefDaddy.gameObject.SetActive (false);
		_charRefHorse.gameObject.SetActive (false);
	}
	
	private void onGiftUnwrapped()
	{
		GiftUnwrapable gift = _giftToUnwrap.GetComponent<GiftUnwrapable>();
		// Both handlers are removed before nextGift subscribes again, so a pooled gift that is
		// handed out again starts without old handlers.
		gift.onGiftUnwrapped -= onGiftUnwrapped;
		gift.onGiftFound -= onGiftFound;
		hideAllChars ();
		nextGift ();
	}
	
	private void everythingUnWrapped()
	{
		// With neither banners nor in-app purchases there is nothing to offer, so the scene leaves
		// at once.
		if(!Settings.USE_BANNER && !Settings.USE_IAP) {
			ManagerTransition.script.gotoLastLoadedChar();
			return;
		}
		MoreGiftsScreen.script.add ();
		_text1Mesh.text = string.Empty;
		Analytics.script.trackEvent("gifts:everything-unwrapped");
	}
	private void youHaveItAll()
	{
		PackIntervalRewarder.script.StopCurrentTimer();
		_text1Mesh.text = "YOU HAVE IT ALL...\n\nYOU MUST BE REALLY GOOD AT THIS GAME\nMORE COSTUMES WILL BE RELEASED SOON!";
		_text1Mesh.gameObject.GetComponent<PositionTween>().show(0.8f, .5f);
		Analytics.script.trackEvent("gifts:have-it-all");
		FrontConfetti.script.add (-1);
	}
}
