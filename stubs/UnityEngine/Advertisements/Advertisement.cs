// Stand-in for Unity Ads (UnityEngine.Advertisements): always supported, ready once initialised, Show reports showResult on the next frame, when the video closes.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static ShowResult showResult = ShowResult.Finished;
		public static bool allowPrecache;
		private static bool _initialized;

		public static bool isSupported
		{
			get { return true; }
		}

		public static bool isShowing
		{
			get { return false; }
		}

		public static void Initialize(string appId, bool testMode = false)
		{
			_initialized = true;
		}

		public static bool isReady(string zoneId = null)
		{
			return _initialized;
		}

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			ShowResult result = _initialized ? showResult : ShowResult.Failed;
			Debug.Log("Unity Ads: video " + result);
			Engine.nextFrame("unity-ads-video", () => options?.resultCallback?.Invoke(result));
		}
	}
}
