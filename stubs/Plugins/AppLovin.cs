// Stand-in for the AppLovin plugin: a rewarded video that always loads and is watched to the end, reported to the listener object.
using UnityEngine;

public static class AppLovin
{
	private static string _listener;

	/// <summary>
	/// Empty here; the plugin starts the AppLovin SDK.
	/// </summary>
	public static void InitializeSdk()
	{
	}

	public static void SetUnityAdListener(string gameObjectName)
	{
		_listener = gameObjectName;
	}

	public static void LoadRewardedInterstitial()
	{
		send("LOADEDREWARDED");
	}

	public static void ShowRewardedInterstitial()
	{
		Debug.Log("AppLovin: rewarded video");
		send("REWARDAPPROVEDINFO");
		send("HIDDENREWARDED");
	}

	private static void send(string message)
	{
		GameObject listener = _listener != null ? Player.find(_listener) : null;
		if (listener != null)
		{
			listener.sendMessage("onAppLovinEventReceived", message);
		}
	}
}
