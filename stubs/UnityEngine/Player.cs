// Stand-in for the Unity engine: the player's part, the only surface the host uses (scenes, frames, input, screen, prefs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Player
	{
		public static Action<string> buildScene;
		public static string[] levels;
		public static Action<string> log = Console.WriteLine;

		public static void build(Action make) { Engine.build(make); }

		public static void prefab(GameObject root) { Engine.makePrefab(root); }

		public static void start(string firstScene) { Engine.loadLevel(firstScene, true); }

		public static void frame(float dt) { Engine.frame(dt); }

		public static void setScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static string deviceModel { set { SystemInfo.deviceModel = value; } }

		public static void seed(int s) { Random.rng = new System.Random(s); }

		public static void loadPrefs(string file) { PlayerPrefs.load(file); }

		public static void savePrefs() { PlayerPrefs.Save(); }

		public static Vector3 mousePosition { set { Input.mousePosition = value; } }

		public static void mouse(bool down) { Input.next = down; }

		public static void key(KeyCode k) { Input.nextKeys.Add(k); }

		public static IEnumerable<GameObject> sceneObjects { get { return GameObject.live; } }

		public static GameObject find(string name)
		{
			foreach (GameObject go in GameObject.live)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static Camera cameraFor(GameObject go)
		{
			foreach (Camera cam in Engine.cameras())
				if ((cam.cullingMask & (1 << go.layer)) != 0) return cam;
			return null;
		}

		internal static void print(string line) { log?.Invoke(line); }
	}
}
