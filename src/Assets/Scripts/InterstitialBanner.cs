/*
 * Base for a full-screen ad provider used through InterstitialBanners: subclasses supply preload
 * and showAd, while _isEnabled tracks whether ads are allowed. init turns ads off at once if
 * purchase_no_ads is saved, or on a later save sync where the flag is set.
 */
using UnityEngine;

public abstract class InterstitialBanner
{
	private bool _isEnabled = true;

	public delegate void AdSystem(InterstitialBanner system);
	
	public event AdSystem onCachedFailed;

	public virtual void init() {
		if (SaveDataManager.getInstance().getBoolean("purchase_no_ads")) {
			disableAds();
		} else {
			SaveDataManager.getInstance().onSync += onSaveDataSync;
		}
	}

	/// <summary>
	/// Defaults to false unless a subclass overrides it.
	/// </summary>
	public virtual bool isSupported() {
		return false;
	}

	public bool isEnabled() {
		return _isEnabled;
	}

	public virtual void disableAds() {
		_isEnabled = false;
	}

	public virtual void enableAds() {
		_isEnabled = true;
	}

	public abstract void preload();
	public abstract void showAd();

	private void onSaveDataSync() {
		if (SaveDataManager.getInstance().getBoolean("purchase_no_ads")) {
			disableAds();
		}
	}

	protected void dispatchCachedFailed() {
		if (onCachedFailed != null) {
			onCachedFailed(this);
		}
	}
}
