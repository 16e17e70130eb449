// Stand-in for the servers behind Google Play games services and Amazon GameCircle: what they keep for the player's account, in servers.txt beside the prefs file, one `KIND KEY... VALUE` a line.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

internal static class Servers
{
	private static readonly List<string> _lines = new List<string>();
	private static string _file;

	internal static string get(string key)
	{
		foreach (string line in lines())
		{
			if (line.StartsWith(key + " "))
			{
				return line.Substring(key.Length + 1);
			}
		}
		return null;
	}

	internal static void put(string key, string value)
	{
		List<string> all = lines();
		string line = key + " " + value;
		int index = all.FindIndex(old => old.StartsWith(key + " "));
		if (index >= 0 && all[index] == line)
		{
			return;
		}
		if (index < 0)
		{
			all.Add(line);
		}
		else
		{
			all[index] = line;
		}
		File.WriteAllLines(_file, all);
	}

	internal static void submit(string board, string player, long score)
	{
		string best = get("score " + board + " " + player);
		if (best == null || score > long.Parse(best))
		{
			put("score " + board + " " + player, score.ToString());
		}
	}

	internal static IEnumerable<string[]> find(string kind, int words)
	{
		foreach (string line in lines())
		{
			string[] parts = line.Split(' ', words);
			if (parts[0] == kind && parts.Length == words)
			{
				yield return parts;
			}
		}
	}

	private static List<string> lines()
	{
		if (_file == null)
		{
			_file = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(PlayerPrefs.file)), "servers.txt");
			if (File.Exists(_file))
			{
				_lines.AddRange(File.ReadAllLines(_file));
			}
		}
		return _lines;
	}
}
