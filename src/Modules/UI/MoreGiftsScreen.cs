/*
 * Screen that offers more gifts once everything is unwrapped. It has an ad-reward tier, three
 * purchase tiers and a Facebook tier. It appears when the gift manager reports everything
 * unwrapped and hides when something new arrives; add and remove schedule their animations with
 * Invoke, so a pending show or hide can be cancelled. Video ad statuses and shop purchase results
 * update flags such as _adAvailable, _maxUsed and _busy, which decide which tiers appear and
 * whether taps are accepted. Update hit-tests taps against each tier's 2D collider.
 */
using UnityEngine;
using Holoville.HOTween;

public class MoreGiftsScreen : MonoBehaviour
{
	public static MoreGiftsScreen script = null;
	private Transform _text1;
	private Transform _text2;
	/// <summary>
	/// Each value is both the minimum number of available items for its purchase tier to stay
	/// enabled and the number of golden gifts that tier grants.
	/// </summary>
	public int tier1Amount = 1;
	public int tier2Amount = 5;
	public int tier3Amount = 12;
	public int tierFacebookAmount = 1;
	/// <summary>
	/// Number of regular gifts granted for one viewed ad.
	/// </summary>
	public int tierAdsAmount = 5;
	public bool acceptTouches = true;
	
	private TierAds _tierAds;
	private Tier _tier1;
	private Tier _tier2;
	private Tier _tier3;
	private TierSocial _tierFacebook;
	/// <summary>
	/// True while an ad or purchase is in progress; taps then only play a refusal sound.
	/// </summary>
	private bool _busy = false;
	private bool _adAvailable = false;
	private bool _isAdded = false;
	/// <summary>
	/// Once set, every later addAnimation shows the ad tier in its max-reached state.
	/// </summary>
	private bool _maxUsed = false;
	private Tweener _tween1;
	private Tweener _tween2;
	private Tweener _tween3;
	/// <summary>
	/// Set when the titles finish sliding in; animateTitleOut does nothing until then.
	/// </summary>
	private bool _animationInDone = false;
	
	[SerializeField]
	private GameObject prefabFacebookOverlay;
	private GameObject facebookOverlay;
	/// <summary>
	/// Makes the 1.2-unit tier shift happen once, however often add runs.
	/// </summary>
	private bool _hasBeenPositioned = false;
	
	public void Start()
	{
		script = this;
		_text1 = transform.Find("text-1");
		_text2 = transform.Find("text-2");
		_tierAds = transform.Find("tier-ads").gameObject.GetComponent<TierAds>();
		_tier1 = transform.Find("tier-1").gameObject.GetComponent<Tier>();
		_tier2 = transform.Find("tier-2").gameObject.GetComponent<Tier>();
		_tier3 = transform.Find("tier-3").gameObject.GetComponent<Tier>();
		_tierFacebook = transform.Find("tier-facebook").gameObject.GetComponent<TierSocial>();
		
		float titleOffsetX = 20;
		
		_text1.localPosition = new Vector3(-titleOffsetX, _text1.localPosition.y, 0);
		_text2.localPosition = new Vector3(titleOffsetX, _text2.localPosition.y, 0f);
		
		GiftManager.getInstance().onHasSomethingToUnwrap += onHasSomethingToUnwrap;
		
		// If every gift is already unwrapped the screen shows at once; otherwise it stays inactive
		// until add is called.
		if(GiftManager.getInstance().getStatus() == GiftManager.EVERYTHING_UNWRAPPED) {
			add ();
		} else {
			gameObject.SetActive(false);
		}
		
		// Handles both orders: products are set now if the inventory is loaded, otherwise when it
		// finishes loading.
		if(Shop.getInstance().wasInventoryLoaded()) {
			onShopReady();
		} else {
			Shop.getInstance().onInventoryLoaded += onShopReady;
		}
		
		if(VideoAdsManager.script != null) {
			VideoAdsManager.script.getSystem().onStatus += onStatus;
			// A cached video counts as a load success right away; otherwise caching starts and its
			// result arrives through onStatus.
			if(VideoAdsManager.script.getSystem().isVideoCached()) {
				onStatus(AbstractVideoAd.CACHE_LOAD_SUCCESS);
			} else {
				VideoAdsManager.script.getSystem().loadToCache();
			}
		}
	}
	
	private void killTweens()
	{
		if(_tween1 != null) {
			_tween1.Kill();
			_tween1 = null;
		}
		if(_tween2 != null) {
			_tween2.Kill();
			_tween2 = null;
		}
		if(_tween3 != null) {
			_tween3.Kill ();
			_tween3 = null;
		}
	}
	
	/// <summary>
	/// Example: text-1 jumps to x = -20 and slides to 0 after 0.2 s; text-2 goes from 20 to 0 after
	/// 0.3 s. Only the second tween marks the animation done.
	/// </summary>
	private void animateTitleIn()
	{
		killTweens ();
		_animationInDone = false;
		float titleOffsetX = 20;
		float titleDuration = 1f;
		
		_text1.localPosition = new Vector3(-titleOffsetX, _text1.localPosition.y, 0);
		
		_tween1 = HOTween.To(_text1, titleDuration, new TweenParms().Prop("localPosition", _text1.localPosition+new Vector3(titleOffsetX,0,0)).Delay(0.2f).Ease(EaseType.EaseInOutExpo));
		
		_text2.localPosition = new Vector3(titleOffsetX, _text2.localPosition.y, 0f);
		
		_tween2 = HOTween.To(_text2, titleDuration, new TweenParms().Prop("localPosition", _text2.localPosition+new Vector3(-titleOffsetX,0,0)).Delay(0.3f).Ease(EaseType.EaseInOutExpo).OnComplete(onanimateTextInDone));
		
	}
	
	private void onanimateTextInDone()
	{
		_animationInDone = true;
		// If remove ran while the titles were still sliding in, the out animation was skipped
		// then, so it starts here.
		if(!_isAdded) {
			animateTitleOut ();
		}
	}
	
	private void animateTitleOut()
	{
		if(!_animationInDone) return;
		killTweens ();
		
		float titleOffsetX = 20;
		float titleDuration = 1f;
		
		// Continues in the same direction from the current place, so text-1 leaves to the right
		// and text-2 to the left.
		_tween1 = HOTween.To(_text1, titleDuration, new TweenParms().Prop("localPosition", _text1.localPosition+new Vector3(titleOffsetX,0,0)).Delay(0f).Ease(EaseType.EaseInOutExpo));
		_tween2 = HOTween.To(_text2, titleDuration, new TweenParms().Prop("localPosition", _text2.localPosition+new Vector3(-titleOffsetX,0,0)).Delay(0.1f).Ease(EaseType.EaseInOutExpo));
	}
	
	private void onStatus(string status)
	{
		// A cache success shows the ad tier directly only when the screen is already added;
		// otherwise addAnimation shows it later from _adAvailable.
		if(status == AbstractVideoAd.CACHE_LOAD_SUCCESS) {
			_adAvailable = true;
			if(_isAdded) _tierAds.add();
		}
		if(status == AbstractVideoAd.CACHE_FAILED_MAX_USED) {
			_maxUsed = true;
			_adAvailable = false;
			// The ad tier is still shown, but in its max-reached state, and sound and _busy are
			// reset.
			if(_isAdded) {
				_tierAds.add();
				_tierAds.displayMaxReached();
				adFailed();
			}
		}
		if(status == AbstractVideoAd.PLAY_USER_DECLINED) {
			_busy = false;
			adFailed();
		}
		if(status == AbstractVideoAd.PLAY_SUCCESS) {
			_adAvailable = false;
			_busy = false;
			onAdViewed();
		}
		if(status == AbstractVideoAd.CACHE_LOAD_FAIL) {
			_adAvailable = false;
			adFailed();
		}
	}
	
	private void onShopReady()
	{
		Shop.getInstance().onInventoryLoaded -= onShopReady;
		_tier1.setProduct(Shop.getInstance().getProduct("packs_1"));
		_tier2.setProduct(Shop.getInstance().getProduct("packs_2"));
		_tier3.setProduct(Shop.getInstance().getProduct("packs_3"));
	}
	
	public void OnDestroy()
	{
		if(VideoAdsManager.script != null) {
			VideoAdsManager.script.getSystem().onStatus -= onStatus;
		}
		GiftManager.getInstance().onEverythingUnwrapped -= onEverythingUnwrapped;
		GiftManager.getInstance().onHasSomethingToUnwrap -= onHasSomethingToUnwrap;
		removePurchaseEvents();
		Shop.getInstance().onInventoryLoaded -= onShopReady;
	}
	
	public void onEverythingUnwrapped()
	{
		add ();
	}
	/// <summary>
	/// Drops ad availability so that a later cache status decides it again.
	/// </summary>
	public void onHasSomethingToUnwrap()
	{
		_adAvailable = false;
		_isAdded = false;
		remove ();
	}
	
	public void add()
	{
		// Cancelling onHidden keeps a hide queued by a recent remove from deactivating the screen.
		// The tiers animate in 0.4 s after activation.
		CancelInvoke ("onHidden");
		Invoke ("addAnimation", 0.4f);
		InvokeRepeating ("glamour", 0.4f, 0.4f);
		
		_busy = false;
		int items = GiftManager.getInstance().getAvailableItems();
		// Tiers are only switched off here. Example: with 3 items and purchases enabled, tier 1
		// (needs 1) stays on and tiers 2 (needs 5) and 3 (needs 12) are disabled.
		if(items <= 0 || !Settings.USE_BANNER) {
			_tierAds.disabled = true;
		}
		// The Facebook tier is disabled when too few items remain or when a value is stored under
		// facebookPackGiven. The other tiers then shift 1.2 units apart, ads one way and tiers 1
		// to 3 the other.
		if(items < tierFacebookAmount || !string.IsNullOrEmpty(PlayerPrefs.GetString("facebookPackGiven"))) {
			_tierFacebook.disabled = true;
			Vector3 shift = new Vector3(1.2f, 0f, 0f);
			if(!_hasBeenPositioned) {
				_tierAds.transform.position += shift;
				_tier1.transform.position -= shift;
				_tier2.transform.position -= shift;
				_tier3.transform.position -= shift;
				_hasBeenPositioned = true;
			}
		}
		if(items < tier1Amount || !Settings.USE_IAP) {
			_tier1.disabled = true;
		}
		if(items < tier2Amount || !Settings.USE_IAP) {
			_tier2.disabled = true;
		}
		if(items < tier3Amount || !Settings.USE_IAP) {
			_tier3.disabled = true;
		}
		gameObject.SetActive (true);
	}
	private void addAnimation()
	{	
		// Set before the tiers appear, so ad statuses that arrive after this point add the ad tier
		// directly.
		_isAdded = true;
		
		animateTitleIn ();
		
		if(_adAvailable) _tierAds.add();
		if(_maxUsed) {
			_tierAds.add();
			_tierAds.displayMaxReached();
		}
		_tier1.add();
		_tier2.add();
		_tier3.add();
		_tierFacebook.add();
	}
	public void remove()
	{
		CancelInvoke ("addAnimation");
		CancelInvoke ("glamour");
		animateTitleOut ();
		_tierAds.remove();
		_tierFacebook.remove();
		_tier1.remove();
		_tier2.remove();
		_tier3.remove();
		_isAdded = false;
		// The one-second delay lets the out animations play before the object is deactivated.
		Invoke ("onHidden", 1f);
	}
	private void onTierAds()
	{
		// Update has already set _busy. It is cleared here only when no ad is ready; otherwise
		// onStatus clears it when playback succeeds or is declined.
		if(_adAvailable) {
			Analytics.script.trackEvent("more-gifts:tier-ads-available");
			SoundEffects.script.turnOff();
			VideoAdsManager.script.getSystem().playVideo();
		} else {
			Analytics.script.trackEvent("more-gifts:tier-ads-not-available");
			SoundEffects.script.play(SoundEffects.script.clickNo);
			_busy = false;
		}
	}
	private void onTier1()
	{
		// Each purchase tier subscribes its own completion handler and the shared failure handler
		// before buying; whichever handler runs unsubscribes them.
		_busy = true;
		Analytics.script.trackEvent("more-gifts:tier-1");
		SoundEffects.script.turnOff();
		Shop.getInstance().onPurchaseDone += onPurchaseTier1Done;
		Shop.getInstance().onPurchaseFail += onPurchaseFail;
		Shop.getInstance().purchase("packs_1");
	}
	private void onTier2()
	{
		_busy = true;
		Analytics.script.trackEvent("more-gifts:tier-2");
		SoundEffects.script.turnOff();
		Shop.getInstance().onPurchaseDone += onPurchaseTier2Done;
		Shop.getInstance().onPurchaseFail += onPurchaseFail;
		Shop.getInstance().purchase("packs_2");
	}
	private void onTier3()
	{
		_busy = true;
		Analytics.script.trackEvent("more-gifts:tier-3");
		SoundEffects.script.turnOff();
		Shop.getInstance().onPurchaseDone += onPurchaseTier3Done;
		Shop.getInstance().onPurchaseFail += onPurchaseFail;
		Shop.getInstance().purchase("packs_3");
	}
	private void onTierFacebook()
	{
		// The overlay is created once and reused; Update ignores taps while it is active.
		if(!string.IsNullOrEmpty(PlayerPrefs.GetString("facebookPackGiven"))) return;
		Analytics.script.trackEvent("more-gifts:tier-4");
		if(facebookOverlay == null) {
			facebookOverlay = GameObject.Instantiate(prefabFacebookOverlay) as GameObject;
		}
		Overlay overlay = facebookOverlay.GetComponent<Overlay>();
		overlay.Show();
	}
	private void onAdViewed()
	{
		// After the reward, the cache is checked again so the ad tier can be offered again.
		GiftManager.getInstance().giveGiftsRegular(tierAdsAmount);
		SoundEffects.script.turnOn();
		if(VideoAdsManager.script != null) {
			if(VideoAdsManager.script.getSystem().isVideoCached()) {
				onStatus(AbstractVideoAd.CACHE_LOAD_SUCCESS);
			} else {
				VideoAdsManager.script.getSystem().loadToCache();
			}
		}
		_busy = false;
	}
	
	private void adFailed()
	{
		SoundEffects.script.turnOn();
		_busy = false;
	}
	
	private void onPurchaseTier1Done()
	{
		Shop.getInstance().onPurchaseDone -= onPurchaseTier1Done;
		Shop.getInstance().onPurchaseFail -= onPurchaseFail;
		SoundEffects.script.turnOn();
		// Gifts are granted only if the shop reports the pack as owned; the product is then
		// consumed.
		if(Shop.getInstance().owns("packs_1")) {
			GiftManager.getInstance().giveGiftsGolden (tier1Amount);
			Shop.getInstance().consume("packs_1");
		}
		_busy = false;
	}
	private void onPurchaseTier2Done()
	{
		Shop.getInstance().onPurchaseDone -= onPurchaseTier2Done;
		Shop.getInstance().onPurchaseFail -= onPurchaseFail;
		SoundEffects.script.turnOn();
		if(Shop.getInstance().owns("packs_2")) {
			GiftManager.getInstance().giveGiftsGolden (tier2Amount);
			Shop.getInstance().consume("packs_2");
		}
		_busy = false;
	}
	private void onPurchaseTier3Done()
	{
		Shop.getInstance().onPurchaseDone -= onPurchaseTier3Done;
		Shop.getInstance().onPurchaseFail -= onPurchaseFail;
		SoundEffects.script.turnOn();
		if(Shop.getInstance().owns("packs_3")) {
			GiftManager.getInstance().giveGiftsGolden (tier3Amount);
			Shop.getInstance().consume("packs_3");
		}
		_busy = false;
	}
	private void onPurchaseFail()
	{
		SoundEffects.script.turnOn();
		// Removes every tier's completion handler, because the failure does not say which tier was
		// bought.
		removePurchaseEvents();
		_busy = false;
	}
	private void removePurchaseEvents()
	{
		Shop.getInstance().onPurchaseDone -= onPurchaseTier1Done;
		Shop.getInstance().onPurchaseFail -= onPurchaseFail;
		Shop.getInstance().onPurchaseDone -= onPurchaseTier2Done;
		Shop.getInstance().onPurchaseDone -= onPurchaseTier3Done;
	}
	
	private void onHidden()
	{
		gameObject.SetActive (false);
	}
	public void Update()
	{
		if(Input.GetMouseButtonDown(0)) {
			if(_busy) {
				SoundEffects.script.play(SoundEffects.script.clickNo);
				return;
			}
			if(facebookOverlay != null && facebookOverlay.activeSelf) return;
			Vector2 mousePos2D = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Only the first tier whose collider contains the tap is handled, in the order ads,
			// tier 1, 2, 3, Facebook.
			if(_tierAds.GetComponent<Collider2D>().OverlapPoint(mousePos2D)) {
				_busy = true;
				onTierAds ();
			} else if(_tier1.GetComponent<Collider2D>().OverlapPoint(mousePos2D)) {
				onTier1();
			} else if(_tier2.GetComponent<Collider2D>().OverlapPoint(mousePos2D)) {
				onTier2();
			} else if(_tier3.GetComponent<Collider2D>().OverlapPoint(mousePos2D)) {
				onTier3();
			} else if(_tierFacebook.GetComponent<Collider2D>().OverlapPoint(mousePos2D)) {
				onTierFacebook();
			}
		}
	}
	
	/// <summary>
	/// Runs every 0.4 s while the screen is added; about half the calls add a gold glamour effect
	/// at text-2.
	/// </summary>
	private void glamour()
	{
		if(Random.value<0.5) {
			GlamourManager.script.addGlamour(_text2.transform.position, 5f, 1f, GlamourManager.script.prefabGlamourGoldText);
		}
	}
}
