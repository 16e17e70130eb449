// Stand-in for the Unity engine: PlayerPrefs (a typed store written to the player's prefs file).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> store = new Dictionary<string, object>();
		internal static string file;

		public static bool HasKey(string key) { return store.ContainsKey(key); }

		public static void DeleteAll() { store.Clear(); }

		public static void SetInt(string key, int value) { store[key] = value; }
		public static void SetFloat(string key, float value) { store[key] = value; }
		public static void SetString(string key, string value) { store[key] = value ?? ""; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return store.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return store.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return store.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

		public static void Save()
		{
			// With no file set by load, Save keeps values only in memory, unlike Unity, which
			// always writes them to the platform's storage.
			if (file == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> e in store)
			{
				string kind = e.Value is int ? "i" : e.Value is float ? "f" : "s";
				string value = e.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(e.Value, CultureInfo.InvariantCulture);
				sb.Append(kind).Append(' ').Append(escape(e.Key)).Append(' ').Append(escape(value)).Append('\n');
			}
			File.WriteAllText(file, sb.ToString());
		}

		internal static void load(string path)
		{
			file = path;
			store.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] p = line.Split(' ');
				if (p.Length != 3) continue;
				string key = unescape(p[1]), value = unescape(p[2]);
				if (p[0] == "i") store[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (p[0] == "f") store[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else store[key] = value;
			}
		}

		static string escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace(" ", "\\s").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 's' ? ' ' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}
}
