using UnityEngine;
using System;

/// <summary>
/// Base for one ad system. It tracks load and play state, and caps plays per day with a count
/// stored in PlayerPrefs.
/// </summary>
public class AbstractVideoAd : MonoBehaviour {
	// each system's unique identifier
	public string id;

	// string that you can display inside onStatus
	private static string ADS_MAX_PREFIX = "adsdailymax"; // max videos/day ads info store in playerpref under
	public static string CACHE_FAILED_MAX_USED = "CACHE_FAILED_MAX_USED";
	public static string CACHE_LOAD_FAIL = "CACHE_LOAD_FAILED";
	public static string CACHE_LOAD_SUCCESS = "CACHE_LOAD_SUCCESS";
	public static string PLAY_SUCCESS = "PLAY_SUCCESS";
	public static string PLAY_USER_DECLINED = "PLAY_USER_DECLINED";

	public event StatusEvent onStatus;
	public delegate void StatusEvent(string response);

	// number of videos watched today
	private int _currentWatched;

	private bool _disabled;

	// true when the system is loading a video
	private bool _isLoading;

	// when the system is playing a video
	private bool _watching;

	// true when it's ready to play a video
	private bool _cached;

	// maximum number of watched videos a day
	public int maxNumOfVideosADay = 10;

	public virtual void Start () {
		DontDestroyOnLoad (this.gameObject);
		// check if this system is compatible with this device or no monetization and no target platform
		if (!isAdsCompatible () || !Settings.USE_BANNER) {
			disable ();
			return;
		}

		// Reads the stored count without adding to it, so isDailyMax is current from the start.
		updateVideosWatched (0);
	}

	public virtual void disable () {
		_disabled = true;
	}

	// --
	// callbacks from inherited classes
	// --

	// whether this system can run on this device
	protected virtual bool isAdsCompatible () {
		return true;
	}

	// --
	// public methods
	// --

	// when this system is already showing an add
	public virtual bool isWatching () {
		return _watching;
	}

	// when this system can show an add
	public virtual bool isVideoCached () {
		return _cached;
	}

	// check if system is ready to run an add
	public bool canShowAds () {
		if (!_cached || _disabled || !isAdsCompatible ()) {
			return false;
		}

		return true;
	}

	public void playVideo () {
		if (!canShowAds ()) {
			return;
		}

		if (isDailyMax ()) {
			return;
		}

		playVideoValidated ();
	}

	protected virtual void playVideoValidated () {
		_watching = true;
	}

	// load a new add to memory
	public void loadToCache () {
		if (_disabled || _isLoading || _cached || !isAdsCompatible ()) {
			return;
		}
		// Refresh first so that a new day resets the count before the daily cap is checked.
		updateVideosWatched (0);

		if (isDailyMax ()) {
			if (onStatus != null) {
				onStatus (CACHE_FAILED_MAX_USED);
			}
			return;
		}

		loadToCacheValidated ();
	}

	protected virtual void loadToCacheValidated () {
		_isLoading = true;
	}

	protected virtual void loadingToCacheFailed () {
		_cached = false;
		_isLoading = false;

		if (onStatus != null) {
			onStatus (CACHE_LOAD_FAIL);
		}
	}

	protected virtual void doneLoadingToCache () {
		_cached = true;
		_isLoading = false;

		if (onStatus != null) {
			onStatus (CACHE_LOAD_SUCCESS);
		}
	}

	// --
	// callback
	// --
	protected virtual void videoWatched() {
		_watching = false;
		// Clearing the cache flag lets the next loadToCache fetch a new video.
		_cached = false;
		updateVideosWatched ();

		if (onStatus != null) {
			onStatus (PLAY_SUCCESS);
		}
	}

	protected virtual void videoDeclined () {
		_watching = false;

		if (onStatus != null) {
			onStatus (PLAY_USER_DECLINED);
		}
	}

	// --
	// private methods
	// --

	public bool isDailyMax () {
		// With the default cap of 10, the tenth watched video blocks further plays that day.
		return _currentWatched >= maxNumOfVideosADay;
	}

	protected void updateVideosWatched (int inc = 1) {
		string splitChar = "-";
		// "d" is the current culture's short date pattern, and DateTime.Parse below reads it back
		// in the same culture.
		string todayFormatted = DateTime.Today.ToString ("d");

		string adsData = PlayerPrefs.GetString (ADS_MAX_PREFIX);
		// first run
		if (adsData == null || adsData == string.Empty) {
			// On first run the count is saved as inc and _currentWatched is left unchanged.
			PlayerPrefs.SetString (ADS_MAX_PREFIX, todayFormatted + splitChar + inc.ToString ());
			return;
		}

		// Splits at the last '-', so a date that itself contains '-' stays whole in split[0].
		string[] split = { adsData.Remove (adsData.LastIndexOf (splitChar [0])), adsData.Substring (adsData.LastIndexOf (splitChar [0]) + 1) };
		_currentWatched = int.Parse (split [1]);

		_currentWatched += inc;

		DateTime previousSaved = DateTime.Parse (split [0]);
		// Example: a stored count of 3 for today with inc 1 saves 4. If the stored date is
		// earlier, the count restarts at inc.
		int diff = DateTime.Compare (previousSaved, DateTime.Parse (todayFormatted));
		if (diff < 0) {
			// new day run
			_currentWatched = inc;
		}

		PlayerPrefs.SetString (ADS_MAX_PREFIX, todayFormatted + splitChar + _currentWatched.ToString ()); 
	}
}
