/*
 * Wraps one Game instance for the tests and records every line the game reports through log.Add,
 * so tests can search the log later. Each session without given prefs gets its own temporary
 * folder holding a prefs file and a servers.txt beside it. started() lets the game run four
 * seconds before the test looks at it. again() quits and starts a fresh session on the same prefs
 * file, so saved state carries over between runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Session
{
	public readonly List<string> log = new List<string>();
	public readonly string prefs;
	public readonly Game game;
	readonly string _platform, _device;

	public Session(string platform = "Android", string device = null, int seed = 1, string prefs = null)
	{
		this.prefs = prefs ?? newPrefs();
		_platform = platform;
		_device = device;
		game = new Game(platform, device, seed, this.prefs, log.Add);
	}

	/// <summary>
	/// servers.txt sits in the prefs file's folder, so sessions whose prefs share a folder also
	/// share this file.
	/// </summary>
	public string servers
	{
		get { return Path.Combine(Path.GetDirectoryName(prefs), "servers.txt"); }
	}

	public static string newPrefs(params string[] servers)
	{
		string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"))).FullName;
		// The folder is deleted only when the process exits, so again() and a second prefs file in
		// the same folder can still use it during the test.
		AppDomain.CurrentDomain.ProcessExit += (sender, args) => Directory.Delete(folder, true);
		// Each argument becomes one line of servers.txt; with no arguments the file is empty.
		File.WriteAllLines(Path.Combine(folder, "servers.txt"), servers);
		return Path.Combine(folder, "game.prefs");
	}

	public static Session started(string platform = "Android", string device = null, int seed = 1, string prefs = null)
	{
		Session session = new Session(platform, device, seed, prefs);
		session.run("wait 4");
		return session;
	}

	public Session again(int seed = 1)
	{
		// Quits the running game before the restart, which then opens the same prefs file.
		game.run("quit");
		return started(_platform, _device, seed, prefs);
	}

	public void run(params string[] commands)
	{
		foreach (string command in commands)
		{
			game.run(command);
		}
	}

	public string show()
	{
		return game.show();
	}

	public bool logged(string text)
	{
		// True if any log line contains the text anywhere within it.
		return log.Any(line => line.Contains(text));
	}

	public void noErrors()
	{
		Assert.DoesNotContain(log, line => line.Contains("Exception"));
	}
}
