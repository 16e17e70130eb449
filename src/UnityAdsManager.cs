/*
 * Connects the video-ad base class to Unity Ads. Device support comes from
 * Advertisement.isSupported, loading polls once a second until an ad is ready, and each show
 * result is turned into a watched or declined callback.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsManager : AbstractVideoAd {

	public override void Start () {
		base.Start ();

		if (isAdsCompatible ()) {
			Advertisement.allowPrecache = true;
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
		}
	}

	protected override bool isAdsCompatible () {
		return Advertisement.isSupported;
	}

	public override bool isWatching () {
		return Advertisement.isShowing;
	}

	protected override void loadToCacheValidated() {
		base.loadToCacheValidated ();
		// fetch if not ready periodically
		CancelInvoke ("checkIfReady");
		// CancelInvoke first keeps repeated loads from stacking up several pollers.
		InvokeRepeating ("checkIfReady", 1, 1);
	}

	private void checkIfReady() {
		if (Advertisement.isReady()) {
			CancelInvoke ("checkIfReady");
			doneLoadingToCache ();
		}
	}
	
	// when video is finished or when user skipped it
	protected override void playVideoValidated () {
		base.playVideoValidated ();
		ShowOptions options = new ShowOptions();
		options.pause = true;
		options.resultCallback = result => { onVideoWatched(result); } ;

		Advertisement.Show (null, options);
	}

	private void onVideoWatched(ShowResult result) {
		if (result == ShowResult.Finished) {
			videoWatched ();
		} else if (result == ShowResult.Skipped || result == ShowResult.Failed) {
			videoDeclined ();
		}
	}
}
