using UnityEngine;

public class DesktopAdsManager : AbstractVideoAd {

	public override void Start () {
		base.Start ();
	}

	protected override void loadToCacheValidated() {
		base.loadToCacheValidated ();

		// No real ad exists, so the cache reports ready at once.
		doneLoadingToCache ();
	}

	// when video is finished or when user skipped it
	protected override void playVideoValidated () {
		base.playVideoValidated ();
		// Always grants the reward after one second.
		Invoke ("videoWatched", 1);
	}
}
