/*
 * Singleton that survives scene loads, lazily creates one ad system from the systems prefab array
 * and parents it under itself.
 */
using UnityEngine;

public class VideoAdsManager : MonoBehaviour {
	// available systems
	public static string APP_LOVIN = "app_lovin";
	public static string UNITY_ADS = "unity_ads";

	public static string DESKTOP = "desktop";

	public static VideoAdsManager script;

	// list of systems to choose from
	public AbstractVideoAd[] systems;

	// platform active
	private AbstractVideoAd _system;

	public bool loadCacheOnStart = true;

	public void Awake () {
		script = this;
		DontDestroyOnLoad (this.gameObject);

		if (loadCacheOnStart) {
			getSystem ().loadToCache ();
		}
	}

	public AbstractVideoAd getSystem () {
		if (_system == null) {
			string systemId = string.Empty;
			// The id is fixed to UNITY_ADS, so the first systems entry whose id equals that string
			// is used; idToPrefab returns null if no entry matches.
			systemId = UNITY_ADS;
			AbstractVideoAd prefab = idToPrefab (systemId);
			Debug.Log ("[VideoAdsManager] create " + prefab);
			_system = (AbstractVideoAd)Instantiate (prefab);
			_system.transform.parent = transform;
		}
		return _system;
	}

	private AbstractVideoAd idToPrefab (string id) {
		foreach (AbstractVideoAd system in systems) {
			if (system.id == id) {
				return system;
			}
		}
		return null;
	}
}
