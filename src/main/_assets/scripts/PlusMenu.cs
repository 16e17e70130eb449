/*
 * Drives the plus menu screen. Start finds the buttons by child name, hides or shifts the items
 * the Settings flags turn off, and hooks into the shop, the main UI close button and the
 * level-loading event. Update handles clicks by testing the press point against each button's 2D
 * collider in turn. The remove-ads button stays dimmed and inert until the shop inventory is
 * known, then either shows as bought or becomes clickable with a delayed sparkle; a purchase
 * started from it finishes in onPurchaseDone.
 */
using UnityEngine;
using System.Collections;


public class PlusMenu : MonoBehaviour
{
    private Camera _cameraUI;
    private Transform _content;
    private Transform _btnRemoveAds;
    private Transform _btnMute;
    private Transform _btnRecord;
    private Transform _btnReplays;
    private Transform _btnFacebook;
    private Transform _btnTwitter;
    /// <summary>
    /// Gates the remove-ads click in Update; it is set only through setRemoveAdsButtonClickable,
    /// which also sets the button's alpha.
    /// </summary>
    private bool _removeAdsButtonClickable;

	public void Start () {
        // The menu is placed at the world origin, so the hard-coded content positions below are
        // absolute.
        transform.position = Vector3.zero;

        _cameraUI = CameraUI.script.GetComponent<Camera>();
        _content = transform.Find("content");
		_btnRemoveAds = _content.Find("button-remove-ads");
		_btnMute = _content.Find("icon-mute-1");
		_btnRecord = _content.Find("icon-record");
		_btnReplays = _content.Find("icon-replays");
		_btnFacebook = _content.Find("icon-facebook");
		_btnTwitter = _content.Find("icon-twitter");
		
		// Without both banners and in-app purchases there is nothing to remove, so the button and
		// its text are hidden and the content is moved up to y 2.1 to close the gap.
		if (!Settings.USE_BANNER || !Settings.USE_IAP)
		{
			_btnRemoveAds.gameObject.SetActive(false);
			_content.Find("remove-ads-text").gameObject.SetActive(false);
			_content.position = new Vector3(0, 2.1f, _content.position.z);
		}
		
		if (!Settings.USE_LOCAL_PUSH || Settings.ALL_COSTUMES_AVAILABLE)
		{
			_content.Find("icon-pack-notifications").gameObject.SetActive(false);
			// With the notifications icon hidden, mute and record shift 1.2 units right to fill
			// its place.
			Vector3 delta = new Vector3(1.2f, 0, 0);
			_btnMute.position += delta;
			_btnRecord.position += delta;
		}
		
		Analytics.script.trackEvent("plus-menu:start");
		
		updateMuteState();
        updateRecordState();

        // This is paired with FrontConfetti.script.remove in OnDestroy.
        FrontConfetti.script.add(-1);

        // The button starts dimmed and unclickable; if the inventory is already loaded it is set
        // up at once, otherwise the subscription below does it when loading finishes.
        setRemoveAdsButtonClickable(false);
        if (Shop.getInstance().wasInventoryLoaded())
        {
            onInventoryLoaded();
        }
        Shop.getInstance().onInventoryLoaded += onInventoryLoaded;
	    
		// The main UI switches to its close mode, and its close button's tap is routed to
		// onCloseTap.
		MainUI.script.setMode(MainUI.script.modeClose);
		MainUI.script.effectBtnClose.onUseTap += onCloseTap;

        ManagerTransition.script.onNextLevelStartsLoading += cleanUp;
	}

    /// <summary>
    /// Runs when the next level starts loading: it cancels a sparkle still waiting to start and
    /// drops both event subscriptions, so nothing fires on a menu that is being left.
    /// </summary>
    private void cleanUp()
    {
        CancelInvoke("startGlamourCoroutine");
        ManagerTransition.script.onNextLevelStartsLoading -= cleanUp;
        Shop.getInstance().onInventoryLoaded -= onInventoryLoaded;
    }
	
	/// <summary>
	/// When recording is unsupported the button shows its locked overlay and the inactive icon;
	/// otherwise the two icons show the current recording state.
	/// </summary>
	private void updateRecordState()
	{
		if (EveryplaySetup.script.isSupported())
		{
			_btnRecord.Find("locked").gameObject.SetActive(false);
			_btnRecord.Find("icon-mute-3").gameObject.SetActive(EveryplaySetup.script.isActive());
			_btnRecord.Find("icon-mute-2").gameObject.SetActive(!EveryplaySetup.script.isActive());
		}
		else
		{
			_btnRecord.Find("locked").gameObject.SetActive(true);
			_btnRecord.Find("icon-mute-2").gameObject.SetActive(true);
			_btnRecord.Find("icon-mute-3").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Closing returns to the level that was loaded last.
	/// </summary>
	private void onCloseTap()
	{
		ManagerTransition.script.gotoLastLoadedLevel();
	}

    /// <summary>
    /// The close-button listener and the confetti are removed only when MainUI still exists; the
    /// inventory listener is always removed.
    /// </summary>
    public void OnDestroy()
    {
        if (MainUI.script != null)
        {
            FrontConfetti.script.remove();
            MainUI.script.effectBtnClose.onUseTap -= onCloseTap;
        }
        Shop.getInstance().onInventoryLoaded -= onInventoryLoaded;
    }

    /// <summary>
    /// The handler unsubscribes itself, so it reacts to a single inventory load.
    /// </summary>
    private void onInventoryLoaded()
    {
        Shop.getInstance().onInventoryLoaded -= onInventoryLoaded;
        if (hasRemovedAds())
            unlockedState();
        else
            lockedState();
    }

    /// <summary>
    /// Ownership counts if the shop reports the item or if the save data already records the
    /// purchase, so the banner state holds even when the shop does not report the item.
    /// </summary>
    private bool hasRemovedAds()
    {
        if (Shop.getInstance().owns("no_ads"))
        {
            return true;
        }
        bool removeAdsPurchasedSavegame = SaveDataManager.getInstance().getBoolean("purchase_no_ads");
        if (removeAdsPurchasedSavegame)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The sparkle starts one second later via Invoke, which cleanUp can cancel by name.
    /// </summary>
    private void lockedState()
    {
        setRemoveAdsButtonClickable(true);
        _content.Find("remove-ads-text").gameObject.GetComponent<TextMesh>().text = getRemoveAdsText();
        Invoke("startGlamourCoroutine", 1);
    }

    private void startGlamourCoroutine()
    {
        StartCoroutine("addGlamourCoroutine");
    }

    /// <summary>
    /// The purchase flag is written back to save data so hasRemovedAds finds it in later sessions
    /// even without the shop.
    /// </summary>
    private void unlockedState()
    {
        setRemoveAdsButtonClickable(false);
        SaveDataManager.getInstance().setBoolean("purchase_no_ads", true);
        ContinuousAds.script.disableAds();
        _content.Find("remove-ads-text").gameObject.GetComponent<TextMesh>().text = getAdsRemovedText();
    }

    /// <summary>
    /// Clickable shows the button at full alpha, unclickable at half alpha.
    /// </summary>
    private void setRemoveAdsButtonClickable(bool clickable)
    {
        _removeAdsButtonClickable = clickable;
        
        if (_removeAdsButtonClickable)
            ColorUtils.setAlpha(_btnRemoveAds.GetComponent<Renderer>(), 1.0f);
        else
            ColorUtils.setAlpha(_btnRemoveAds.GetComponent<Renderer>(), 0.5f);
    }

    private string getRemoveAdsText()
    {
        return "TIRED OF BANNERS?";
    }

    private string getAdsRemovedText()
    {
        return "BANNERS REMOVED!";
    }

	public void Update () {
		if (Input.GetMouseButtonDown(0))
		{
			// Press points are converted through the UI camera, so hit tests work in the same
			// world space as the button colliders.
			Vector2 touchPos = _cameraUI.ScreenToWorldPoint(Input.mousePosition);
			
            // The checks run in this order and only the first hit is handled; a hit on a dimmed
            // remove-ads button falls through to the other buttons.
            if (_btnRemoveAds.GetComponent<Collider2D>().OverlapPoint(touchPos) && _removeAdsButtonClickable)
			{
				Analytics.script.trackEvent("plus-menu:remove-ads");
				SoundEffects.script.play(SoundEffects.script.click);
				removeAdsBuy();
			}
			else if (_btnReplays.GetComponent<Collider2D>().OverlapPoint(touchPos))
			{
                // The event name is built from the loaded scene's name with underscores changed to
                // dashes.
                Analytics.script.trackEvent(StringUtils.replaceUnderscoreWithDashes(Application.loadedLevelName) + ":view-replays");
				SoundEffects.script.play(SoundEffects.script.click);
				Everyplay.ShowWithPath("/feed/game");
			}
			else if (_btnMute.GetComponent<Collider2D>().OverlapPoint(touchPos))
			{
				Analytics.script.trackEvent("plus-menu:mute");
				SoundEffects.script.play(SoundEffects.script.click);
				SoundEffects.script.toggleMute();
				updateMuteState();
			}
            else if (_btnRecord.GetComponent<Collider2D>().OverlapPoint(touchPos))
            {
                // On devices without recording support, a tap only logs the attempt and plays the
                // refusal sound.
                if (EveryplaySetup.script.isSupported())
                {
                    Analytics.script.trackEvent("plus-menu:record");
                    SoundEffects.script.play(SoundEffects.script.click);
                    EveryplaySetup.script.toggleActive();
                    updateRecordState();
                }
                else
                {
                    Analytics.script.trackEvent("plus-menu:record-not-supported");
                    SoundEffects.script.play(SoundEffects.script.clickNo);
                }
            }
			else if (_btnFacebook.GetComponent<Collider2D>().OverlapPoint(touchPos))
			{
				openFacebook();
			}
			else if (_btnTwitter.GetComponent<Collider2D>().OverlapPoint(touchPos))
			{
				openTwitter();
			}
		}
	}

	/// <summary>
	/// Opens the Facebook page through the app link first, then opens the web page as well when at
	/// most one second has passed by the level clock.
	/// </summary>
	private void openFacebook()
	{
		Analytics.script.trackEvent("facebook-page");
		float clickTime = Time.timeSinceLevelLoad;
		Application.OpenURL("fb://profile/000000000000000");
		if (Time.timeSinceLevelLoad - clickTime <= 1)
		{
			Application.OpenURL("https://www.facebook.com/examplestudio");
		}
	}

	private void openTwitter()
	{
		Analytics.script.trackEvent("twitter-page");
		Application.OpenURL("https://twitter.com/ExampleStudioGames");
	}

    /// <summary>
    /// The purchase listener is added before the purchase starts, and onPurchaseDone removes it
    /// after one result.
    /// </summary>
    private void removeAdsBuy()
    {
        Shop.getInstance().onPurchaseDone += onPurchaseDone;
        Shop.getInstance().purchase("no_ads");
    }

    private void updateMuteState()
    {
        _btnMute.Find("icon-mute-2").gameObject.SetActive(SoundEffects.script.getIsMuted());
        _btnMute.Find("icon-mute-3").gameObject.SetActive(!SoundEffects.script.getIsMuted());
    }

    /// <summary>
    /// Nothing changes unless the shop reports ownership after the purchase; on success, all ads
    /// are turned off, not just banners.
    /// </summary>
    private void onPurchaseDone()
    {
        Shop.getInstance().onPurchaseDone -= onPurchaseDone;
        if (Shop.getInstance().owns("no_ads"))
        {
            SaveDataManager.getInstance().setBoolean("purchase_no_ads", true);
            ContinuousAds.script.disableAllAds();
            unlockedState();
        }
    }

    /// <summary>
    /// Adds two sparkles, each followed by a random wait of 0.5 to 2 seconds.
    /// </summary>
    private IEnumerator addGlamourCoroutine()
    {
        int max = 2;
        while (max > 0)
        {
            addGlamour();
            max--;
            yield return new WaitForSeconds(Random.Range(0.5f, 2f));
        }
    }

    /// <summary>
    /// Each sparkle covers the button's rendered bounds at the button's position.
    /// </summary>
    private void addGlamour()
    {
        Vector2 size = _btnRemoveAds.GetComponent<Renderer>().bounds.size;
        GlamourManager.script.addGlamour(_btnRemoveAds.position, size.x, size.y, GlamourManager.script.prefabGlamour1);
    }
}
