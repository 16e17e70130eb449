/*
 * Counts level starts in PlayerPrefs and opens the rate-our-app box on every levelStartsBetween-th
 * start. Once an answer is stored under ANSWER_KEY, Start no longer subscribes.
 */
using UnityEngine;

public class RateMessageOpener : MonoBehaviour
{
	private const string LEVEL_STARTS_KEY = "settings-rate-level-starts";
	private const string ANSWER_KEY = "settings-rate-answer";

	public GameObject prefabRateMessageBox;
	public int levelStartsBetween = 5;
	public string storeUrl = "market://details?id=com.example.daddylonglegs";

	private RateMessageBox _box;

	public void Start()
	{
		DontDestroyOnLoad(this);

		if (Settings.USE_RATEOURAPP && !PlayerPrefs.HasKey(ANSWER_KEY))
		{
			ManagerTransition.script.onLevelStarted += onLevelStarted;
		}
	}

	private void onLevelStarted()
	{
		int starts = PlayerPrefs.GetInt(LEVEL_STARTS_KEY) + 1;
		PlayerPrefs.SetInt(LEVEL_STARTS_KEY, starts);

		// With 5, starts 5, 10 and 15 open the box, and the count carries across sessions.
		if (starts % levelStartsBetween == 0)
		{
			_box = (Instantiate(prefabRateMessageBox) as GameObject).GetComponent<RateMessageBox>();
			_box.onMessageClick += onMessageClick;
		}
	}

	private void onMessageClick(string type)
	{
		// The answer now opens the store and is then stored like any other answer except later,
		// which only closes the box.
		if (type == "now")
		{
			Application.OpenURL(storeUrl);
		}

		if (type != "later")
		{
			PlayerPrefs.SetString(ANSWER_KEY, type);
			ManagerTransition.script.onLevelStarted -= onLevelStarted;
		}

		Analytics.script.trackEvent("rate-our-app:" + type);
		Destroy(_box.gameObject);
	}
}
