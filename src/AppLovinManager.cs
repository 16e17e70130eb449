/*
 * Plays rewarded videos through the AppLovin SDK, which reports back by sending event strings to
 * onAppLovinEventReceived on the object named in SetUnityAdListener.
 */
using UnityEngine;

public class AppLovinManager : AbstractVideoAd {
	
	private bool _approved;

	public override void Start () {
		base.Start ();
		AppLovin.InitializeSdk ();
		AppLovin.SetUnityAdListener (this.gameObject.name);
	}
	
	protected override bool isAdsCompatible () {
		return true;
	}

	//	Show ad
	//	-the result comes back through onAppLovinEventReceived
	protected override void playVideoValidated () {
		base.playVideoValidated ();
		AppLovin.ShowRewardedInterstitial ();
	}

	protected override void loadToCacheValidated() {
		base.loadToCacheValidated ();
		AppLovin.LoadRewardedInterstitial ();
	}
	
	public void onAppLovinEventReceived(string e) {
		if (e.Contains ("REWARDAPPROVEDINFO")) {
			_approved = true;
		}
		else if (e.Contains ("LOADEDREWARDED")) {
			doneLoadingToCache();
		}
		else if (e.Contains ("LOADREWARDEDFAILED")) {
			loadingToCacheFailed();
		}
		else if (e.Contains ("HIDDENREWARDED")) {
			// A hidden ad counts as watched only if a reward approval came first; the flag is then
			// reset and the next ad starts loading at once.
			if (_approved) {
				videoWatched();
			}
			_approved = false;
			
			loadToCacheValidated ();
		}
		else if (e.Contains ("USERDECLINED")) {
			videoDeclined();
		}
	}
}
