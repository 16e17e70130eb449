// Stand-in for the Unity engine: Application (level loading through the player, URLs printed).
namespace UnityEngine
{
	public static class Application
	{
		internal static string pending;
		internal static AsyncOperation pendingOperation;

		public static string loadedLevelName { get; internal set; }

		public static bool isEditor { get { return false; } }

		public static void LoadLevel(string name)
		{
			if (pending == null) pending = name;
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			if (pending != null) return op;
			pending = name;
			pendingOperation = op;
			return op;
		}

		/// <summary>
		/// Only prints the URL, where Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Player.print("OpenURL: " + url); }

		public static void ExternalEval(string script) { Player.print("ExternalEval: " + script); }

		public static void Quit() { Player.print("Application.Quit"); }
	}
}
