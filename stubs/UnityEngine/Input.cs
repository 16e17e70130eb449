// Stand-in for the Unity engine: Input, Screen, SystemInfo and KeyCode (fed by the player).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static bool held, wasHeld, next;
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }

		/// <summary>
		/// Only button 0 is ever reported here; Unity also reports the right and middle mouse
		/// buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

		internal static void advance()
		{
			wasHeld = held;
			held = next;
			keys.Clear();
			keys.UnionWith(nextKeys);
			nextKeys.Clear();
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 640;
		public static int height { get; internal set; } = 960;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get; internal set; } = "PC";
	}

	public enum KeyCode
	{
		Escape = 27,
		Space = 32
	}
}
