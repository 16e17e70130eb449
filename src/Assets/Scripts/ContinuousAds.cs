/*
 * Picks one ad provider from the prefabs in systems and routes show, hide, enable and disable
 * calls to it. At start each prefab is instantiated under this object, and unsupported ones are
 * destroyed. The provider with the largest useProperbility gets the cache-failure listener and
 * init; if it reports a failure, it is destroyed and the next best provider is set up. A saved
 * purchase_no_ads flag, read at start or after the next save sync, turns every active provider
 * off.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContinuousAds : MonoBehaviour
{
	[HideInInspector]
	public bool hideAndShowMode = false;

	[SerializeField]
	private List<GameObject> systems = new List<GameObject>();

	private int _numOfSystems;

	private List<ContinuousAdSystem> _activeAdSystems = new List<ContinuousAdSystem>();

	private int _numOfActiveSystems;

	private bool _isAdsShowable = true;

	private bool _isAdsEnabled = true;

	public static ContinuousAds script = null;

	// Use this for initialization
	public void Start()
	{
		script = this;

		genAndParseSystems();

		setupSystem();

		// The flag is checked now and once more after the first save sync, since it may only
		// arrive with the synced data.
		if (SaveDataManager.getInstance().getBoolean("purchase_no_ads")) {
			disableAllAds();
		} else {
			SaveDataManager.getInstance().onSync += onSaveDataSync;
		}

		DontDestroyOnLoad(gameObject);
	}

	private void onSaveDataSync() {
		// The handler unsubscribes first, so it acts only on the first sync.
		SaveDataManager.getInstance().onSync -= onSaveDataSync;

		if (SaveDataManager.getInstance().getBoolean("purchase_no_ads")) {
			disableAllAds();
		}
	}
	
	public void disableAllAds() {
		removeSystemListeners();
		
		// Unlike hideAds and disableAds, this reaches every active provider, not only the chosen
		// one, and leaves _isAdsShowable and _isAdsEnabled unchanged.
		for (int i = 0; i < _numOfActiveSystems; i++) {
			_activeAdSystems[i].hideAds();
			_activeAdSystems[i].disableAds();
		}
	}

	private void genAndParseSystems() {
		_numOfSystems = systems.Count;

		for (int i = 0; i < _numOfSystems; i++) {
			GameObject system = Instantiate(systems[i]) as GameObject;
			system.transform.parent = gameObject.transform;

			ContinuousAdSystem adSystem = system.GetComponent<ContinuousAdSystem>();

			// A prefab without the component stays instantiated under this object but is not
			// counted.
			if (adSystem == null) {
				continue;
			}

			if (adSystem.isSupported()) {
				_activeAdSystems.Add(adSystem);
			} else {
				Destroy(system);
			}
		}

		_numOfActiveSystems = _activeAdSystems.Count;
	}

	private void setupSystem() {
		if (_numOfActiveSystems == 0) {
			return;
		}

		addSystemListeners();
		initSystem();
	}

	private void addSystemListeners() {
		// Only the chosen provider is listened to and initialized; the others stay in the list
		// uninitialized as fallbacks.
		_activeAdSystems[getSystemIndex()].onCachedFailed += systemCacheFailed;
	}

	private void removeSystemListeners() {
		if (_numOfActiveSystems == 0) {
			return;
		}

		_activeAdSystems[getSystemIndex()].onCachedFailed -= systemCacheFailed;
	}

	private void initSystem() {
		_activeAdSystems[getSystemIndex()].init();
	}

	private void systemCacheFailed(ContinuousAdSystem system) {
		// The listener is removed before Remove so that getSystemIndex still points at the
		// provider holding it. Example: with weights 10 and 5, if the 10 fails, the 5 then gets
		// the listener and init.
		removeSystemListeners();

		_activeAdSystems.Remove(system);
		Destroy(system.gameObject);

		_numOfActiveSystems -= 1;

		setupSystem();
	}

	private int getSystemIndex() {
		// Starting at 0 with a strict greater-than means ties keep the earliest provider, and a
		// list whose weights are all 0 or less falls back to index 0.
		float properbility = 0f;
		int systemIndex = 0;

		for (int i = 0; i < _numOfActiveSystems; i++) {
			if (_activeAdSystems[i].useProperbility > properbility) {
				properbility = _activeAdSystems[i].useProperbility;
				systemIndex = i;
			}
		}

		return systemIndex;
	}

	public bool isAdsShowable() {
		return _isAdsShowable;
	}

	public void showAds() {
		_isAdsShowable = true;
		_activeAdSystems[getSystemIndex()].showAds();
	}
	
	public void hideAds() {
		_isAdsShowable = false;
		_activeAdSystems[getSystemIndex()].hideAds();
	}

	public bool isAdsEnabled() {
		return _isAdsEnabled;
	}
	
	public void enableAds() {
		_isAdsEnabled = true;
		_activeAdSystems[getSystemIndex()].enableAds();
	}
	
	public void disableAds() {
		_isAdsEnabled = false;
		if (_numOfActiveSystems > 0) {
			_activeAdSystems[getSystemIndex()].disableAds();
		}
	}

	public void OnApplicationPause(bool pause)
	{
		// Pause and resume go to every active provider, not just the chosen one.
		if (pause) {
			for (int i = 0; i < _numOfActiveSystems; i++) {
				_activeAdSystems[i].applicationPaused();
			}
		} else {
			for (int i = 0; i < _numOfActiveSystems; i++) {
				_activeAdSystems[i].applicationContinued();
			}
		}
	}
}
