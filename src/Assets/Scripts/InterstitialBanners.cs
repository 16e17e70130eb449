/*
 * Adapts the single InterstitialBanner from getSystem to the ContinuousAdSystem interface. It
 * forwards the banner's cache failures through dispatchCachedFailed and pairs enable and disable
 * with starting or stopping the InterstitialSpawner on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(InterstitialSpawner))]
public class InterstitialBanners : ContinuousAdSystem
{
	private InterstitialSpawner _spawner;

	private InterstitialBanner _cachedSystem;
	
	// Use this for initialization
	public override void init()
	{
		// The spawner is fetched before _spawner.init, which initializes and preloads the banner.
		_spawner = GetComponent<InterstitialSpawner>();

		// Persist this object when load a level..
		base.init();

		_spawner.init(this);
		
		getSystem().onCachedFailed += cacheFailed;
	}

	public void OnDestroy()
	{
		getSystem().onCachedFailed -= cacheFailed;
	}

	/// <summary>
	/// Returning false makes ContinuousAds destroy this object in genAndParseSystems.
	/// </summary>
	public override bool isSupported() {
		return false;
	}

	public override void enableAds() {
		_spawner.startSpawner();
		getSystem().enableAds();
	}

	public override void disableAds() {
		_spawner.stopSpawner();
		getSystem().disableAds();
	}

	private void cacheFailed(InterstitialBanner system) {
		dispatchCachedFailed();
	}

	public InterstitialBanner getSystem() {
		// The banner is created on first use and then reused, so every caller shares one banner
		// and its onCachedFailed subscribers.
		if (_cachedSystem != null) {
			return _cachedSystem;
		}

		_cachedSystem = new LeadboltInterstitialBanner();

		return _cachedSystem;
	}
}
