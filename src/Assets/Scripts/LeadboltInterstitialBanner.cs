using UnityEngine;

/// <summary>
/// The banner InterstitialBanners creates; isSupported returns false.
/// </summary>
public class LeadboltInterstitialBanner : InterstitialBanner
{
	// the ad was requested, was cached and i started to cache a new one again.. when it false, i can start cache..
	private bool _isPreloading = false;

	// this mean we already cached an ad..
	private bool _isCached = false;

	public override void preload() {

	}

	public override void showAd() {
	
	}

	public override bool isSupported() {
		return false;
	}
}
