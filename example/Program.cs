/*
 * Drives the game without a screen from a script of text commands. Game's constructor resets
 * static state, fixes the culture, log, screen size, seed and prefs, and then starts the first
 * scene. run parses one command and turns it into simulated 1/60 s frames, mouse presses, drags or
 * key presses, or into a dump of visible buttons and texts. Clicks and drags map objects to screen
 * pixels through their camera, while taps search a grid for a spot that no collider covers.
 * Program.Main reads options, takes commands from the remaining arguments or from standard input,
 * and sends quit after the last one so prefs get saved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class Game
{
	/// <summary>
	/// The fixed step of one simulated frame; wait turns seconds into frame counts with it.
	/// </summary>
	public const float frameTime = 1f / 60f;
	public const int screenWidth = 1280;
	public const int screenHeight = 720;

	public Game(string platform = "Android", string device = null, int seed = 0, string prefs = "game.prefs", Action<string> log = null)
	{
		// The first construction snapshots static fields and later ones restore them, so several
		// Game instances in one process start from the same state.
		Reset.statics(typeof(Player).Assembly, typeof(Character).Assembly, typeof(Game).Assembly);
		// Invariant culture keeps number formatting and parsing independent of the host machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Player.log = log ?? Console.WriteLine;
		Player.setScreen(screenWidth, screenHeight);
		if (device != null)
		{
			Player.deviceModel = device;
		}
		Player.seed(seed);
		Player.loadPrefs(prefs);
		Entry.platform = Enum.Parse<Settings.Platform>(platform, true);
		Player.levels = Scenes.names;
		Player.buildScene = Scenes.build;
		Player.start(Scenes.names[0]);
	}

	public bool run(string line)
	{
		// Blank lines and lines starting with # do nothing and keep the script running. A missing
		// argument, such as a bare click, throws IndexOutOfRangeException, which Main reports as a
		// bad command.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return true;
		}
		switch (words[0])
		{
			case "wait":
				wait(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "tap":
				press(emptyPoint());
				break;
			case "click":
				click(words[1]);
				break;
			case "drag":
				// drag DX DY [NAME]: the offsets are screen pixels, and without a name the drag
				// starts at the screen centre.
				drag(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), words.Length > 3 ? Player.find(words[3]) : null);
				break;
			case "key":
				// Any key name other than escape becomes Space.
				Player.key(words[1] == "escape" ? KeyCode.Escape : KeyCode.Space);
				frame();
				break;
			case "show":
				Player.log(show());
				break;
			case "quit":
				// Returning false makes Main stop reading commands.
				Player.savePrefs();
				return false;
			default:
				Player.log("unknown command: " + line);
				break;
		}
		return true;
	}

	/// <summary>
	/// The frame count is seconds divided by frameTime, rounded. wait 0.5 runs 30 frames, and
	/// anything under half a frame runs none.
	/// </summary>
	public void wait(float seconds)
	{
		for (int i = Mathf.RoundToInt(seconds / frameTime); i > 0; i--)
		{
			frame();
		}
	}

	/// <summary>
	/// Lists the level and UI mode first. Next come the names of clickable UI-layer objects: an
	/// enabled collider, no rigidbody, visible, and any UIButtonEffect reporting visible. Last,
	/// each visible non-empty TextMesh gets a line of parent/name: text, with newlines shown as ' |
	/// '.
	/// </summary>
	public string show()
	{
		StringBuilder text = new StringBuilder();
		text.Append("level: ").Append(Application.loadedLevelName).Append('\n');
		text.Append("mode: ").Append(mode()).Append('\n');
		List<string> buttons = new List<string>();
		foreach (GameObject go in Player.sceneObjects)
		{
			Collider2D collider = go.GetComponent<Collider2D>();
			UIButtonEffect effect = go.GetComponent<UIButtonEffect>();
			if (go.layer == Prefabs.UI && collider != null && collider.enabled && go.GetComponent<Rigidbody2D>() == null && visible(go) && (effect == null || effect.isVisible()))
			{
				buttons.Add(go.name);
			}
		}
		text.Append("buttons: ").Append(string.Join(", ", buttons));
		foreach (GameObject go in Player.sceneObjects)
		{
			TextMesh mesh = go.GetComponent<TextMesh>();
			if (mesh != null && !string.IsNullOrEmpty(mesh.text) && visible(go))
			{
				string parent = go.transform.parent == null ? string.Empty : go.transform.parent.name + "/";
				text.Append('\n').Append(parent).Append(go.name).Append(": ").Append(mesh.text.Replace("\n", " | "));
			}
		}
		return text.ToString();
	}

	/// <summary>
	/// Compares getMode's string with the joined button names of each mode list, and a later match
	/// overwrites an earlier one. An unmatched non-empty mode is reported by its raw string.
	/// </summary>
	static string mode()
	{
		MainUI ui = MainUI.script;
		if (ui == null)
		{
			return "none";
		}
		string current = ui.getMode();
		string name = current == string.Empty ? "none" : current;
		string[] names = { "full", "in-game", "in-game-end", "unwrap", "close", "close-with-merchandise" };
		List<UIButtonEffect>[] modes = { ui.modeFull, ui.modeInGame, ui.modeInGameEnd, ui.modeUnwrap, ui.modeClose, ui.modeCloseWithMechandise };
		for (int i = 0; i < modes.Length; i++)
		{
			string joined = string.Empty;
			foreach (UIButtonEffect button in modes[i])
			{
				joined += button.gameObject.name;
			}
			if (joined == current)
			{
				name = names[i];
			}
		}
		return ui.gameObject.activeInHierarchy ? name : name + " (hidden)";
	}

	/// <summary>
	/// Visible means active, with any renderer enabled and world scale above 0.01 on both axes, so
	/// an object scaled down to zero drops out.
	/// </summary>
	static bool visible(GameObject go)
	{
		Renderer renderer = go.GetComponent<Renderer>();
		Vector3 scale = go.transform.lossyScale;
		return go.activeInHierarchy && (renderer == null || renderer.enabled) && Mathf.Abs(scale.x) > 0.01f && Mathf.Abs(scale.y) > 0.01f;
	}

	static void frame()
	{
		Player.frame(frameTime);
	}

	/// <summary>
	/// A press is one frame with the button down and one with it up, both at the same point.
	/// </summary>
	static void press(Vector3 point)
	{
		Player.mousePosition = point;
		Player.mouse(true);
		frame();
		Player.mouse(false);
		frame();
	}

	static void click(string name)
	{
		GameObject target = Player.find(name);
		if (target == null)
		{
			Player.log("click: no " + name);
			return;
		}
		Vector3 point = screenPoint(target);
		// Screen bounds are 0..1280 by 0..720, inclusive at the edges. Off-screen targets are
		// logged and not pressed.
		if (point.x < 0f || point.y < 0f || point.x > screenWidth || point.y > screenHeight)
		{
			Player.log("click: " + name + " is off screen");
			return;
		}
		press(point);
	}

	static void drag(float dx, float dy, GameObject from)
	{
		// The drag has a down frame, ten equal moves with a frame each, and an up frame: drag 100
		// 0 moves 10 px per frame over 12 frames in all.
		Vector3 start = from == null ? new Vector3(screenWidth * 0.5f, screenHeight * 0.5f, 0f) : screenPoint(from);
		const int steps = 10;
		Player.mousePosition = start;
		Player.mouse(true);
		frame();
		for (int i = 1; i <= steps; i++)
		{
			Player.mousePosition = start + new Vector3(dx * i / steps, dy * i / steps, 0f);
			frame();
		}
		Player.mouse(false);
		frame();
	}

	/// <summary>
	/// Aims at the collider's offset point when there is a collider, so clicks land on the hit area
	/// rather than the pivot. Falls back to Camera.main when the player gives no camera for the
	/// object.
	/// </summary>
	static Vector3 screenPoint(GameObject go)
	{
		Collider2D collider = go.GetComponent<Collider2D>();
		Vector3 world = collider == null ? go.transform.position : go.transform.TransformPoint(collider.offset);
		Camera camera = Player.cameraFor(go) ?? Camera.main;
		Vector3 point = camera.WorldToScreenPoint(world);
		return new Vector3(point.x, point.y, 0f);
	}

	/// <summary>
	/// The centre point plus four points 80 px away. A candidate counts as hit if any of the five
	/// lies inside a collider, which keeps taps away from collider edges.
	/// </summary>
	static readonly Vector3[] _margin = { Vector3.zero, new Vector3(80f, 0f, 0f), new Vector3(-80f, 0f, 0f), new Vector3(0f, 80f, 0f), new Vector3(0f, -80f, 0f) };

	/// <summary>
	/// Tries 25 candidates, row by row at y 0.6, 0.75, 0.45, 0.9 and 0.3 of the height and x 0.5,
	/// 0.35, 0.65, 0.2 and 0.8 of the width. The first free one wins, for example (640, 432). If
	/// every candidate is covered, it returns (640, 432) anyway.
	/// </summary>
	static Vector3 emptyPoint()
	{
		foreach (float y in new[] { 0.6f, 0.75f, 0.45f, 0.9f, 0.3f })
		{
			foreach (float x in new[] { 0.5f, 0.35f, 0.65f, 0.2f, 0.8f })
			{
				Vector3 point = new Vector3(screenWidth * x, screenHeight * y, 0f);
				if (!hits(point))
				{
					return point;
				}
			}
		}
		return new Vector3(screenWidth * 0.5f, screenHeight * 0.6f, 0f);
	}

	static bool hits(Vector3 point)
	{
		foreach (GameObject go in Player.sceneObjects)
		{
			Collider2D collider = go.GetComponent<Collider2D>();
			// Only active objects with an enabled collider and a camera from the player are
			// tested.
			Camera camera = collider == null || !collider.enabled || !go.activeInHierarchy ? null : Player.cameraFor(go);
			if (camera != null && Array.Exists(_margin, offset => collider.OverlapPoint(camera.ScreenToWorldPoint(point + offset))))
			{
				return true;
			}
		}
		return false;
	}
}

static class Program
{
	static void Main(string[] args)
	{
		string platform = "Android", device = null, prefs = "game.prefs";
		int seed = 0, i = 0;
		// Options are read in pairs while they start with --, and the first other argument ends
		// them. An unknown option exits before any game is created.
		for (; i + 1 < args.Length && args[i].StartsWith("--"); i += 2)
		{
			switch (args[i])
			{
				case "--platform": platform = args[i + 1]; break;
				case "--device": device = args[i + 1]; break;
				case "--seed": seed = int.Parse(args[i + 1]); break;
				case "--prefs": prefs = args[i + 1]; break;
				default: Console.WriteLine("unknown option: " + args[i]); return;
			}
		}
		Game game = new Game(platform, device, seed, prefs);
		// Each remaining argument is one whole command. With none left, commands stream from
		// standard input until it ends.
		IEnumerable<string> commands = i < args.Length ? args[i..] : lines(Console.In);
		foreach (string command in commands)
		{
			try
			{
				if (!game.run(command))
				{
					return;
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
			{
				// Only bad numbers and missing arguments are caught, so that command is skipped;
				// any other exception ends the program.
				Console.WriteLine("bad command: " + command);
			}
		}
		// Reached when the input runs out without quit, so prefs still get saved.
		game.run("quit");
	}

	static IEnumerable<string> lines(TextReader reader)
	{
		for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
		{
			yield return line;
		}
	}
}
