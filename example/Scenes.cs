/*
 * Maps each scene name to the code that builds its contents, for Player to call when that scene
 * loads. The names array fixes the scene list, starting with 'first'. The three menu scenes get a
 * main camera before their content, and an unknown name builds nothing.
 */
using UnityEngine;

static class Scenes
{
	public const float cameraSize = 5f;
	public const float groundTop = -3.5f;

	public static readonly string[] names = { "first", "entry", "level_1", "level_2", "gift_unwrapping", "walk_in_closet", "settings" };

	public static void build(string name)
	{
		switch (name)
		{
			case "first":
				Build.make("entry-redirecter").AddComponent<EntryRedirecter>();
				break;
			case "entry":
				Entry.build();
				break;
			case "level_1":
				Levels.daddy();
				break;
			case "level_2":
				Levels.horse();
				break;
			case "gift_unwrapping":
				mainCamera();
				Menus.giftUnwrapping();
				break;
			case "walk_in_closet":
				mainCamera();
				Menus.walkInCloset();
				break;
			case "settings":
				mainCamera();
				Menus.settings();
				break;
		}
	}

	public static GameObject mainCamera()
	{
		GameObject go = Build.at("camera-main", null, 0f, 0f, -10f);
		go.tag = "MainCamera";
		Camera camera = go.AddComponent<Camera>();
		camera.orthographicSize = cameraSize;
		// Renders every layer except UI.
		camera.cullingMask = ~(1 << Prefabs.UI);
		return go;
	}
}
