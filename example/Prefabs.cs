/*
 * Builds the template objects the headless player clones at runtime. Each helper assembles a
 * GameObject through Build (an empty object, a sized sprite or a text child), adds physics and
 * behaviour components, and then registers it with Player.prefab. Sound templates get a mono clip
 * of the requested length with no samples written. The confetti and intro-flow helpers return
 * whole lists. The intro flow pairs each step component with its own UI-layer hint object and
 * numbers the steps by their list position.
 */
using System.Collections.Generic;
using UnityEngine;

static class Prefabs
{
	/// <summary>
	/// Layer indices shared with Program.show and Scenes.mainCamera: show counts UI-layer objects
	/// as buttons, and the main camera leaves that layer out.
	/// </summary>
	public const int UI = 5;
	public const int DIRT = 8;
	public const int CONFETTI = 9;
	public const int GROUND = 10;

	/// <summary>
	/// The GameObject builders below finish here, after all of their components are added.
	/// </summary>
	public static GameObject prefab(GameObject go)
	{
		Player.prefab(go);
		return go;
	}

	public static AudioSource sound(string name, float length)
	{
		GameObject go = Build.make(name);
		AudioSource source = go.AddComponent<AudioSource>();
		// The sample count is length times the 44100 Hz frequency given in the same call, rounded,
		// so a 0.5 s clip gets 22050 single-channel, non-streamed samples.
		source.clip = AudioClip.Create(name, Mathf.RoundToInt(length * 44100f), 1, 44100, false);
		source.playOnAwake = false;
		Player.prefab(go);
		return source;
	}

	/// <summary>
	/// The sprite is square, size by size, with no image assigned, and T is the pooled behaviour.
	/// </summary>
	public static GameObject pooled<T>(string name, float size, int layer = 0) where T : PoolItem
	{
		GameObject go = Build.sprite(name, null, size, size, layer);
		go.AddComponent<T>();
		return prefab(go);
	}

	/// <summary>
	/// Same as pooled, but with a dynamic body and a circle collider so the item falls under
	/// physics.
	/// </summary>
	public static GameObject falling<T>(string name, float size, int layer) where T : PoolItem
	{
		GameObject go = Build.sprite(name, null, size, size, layer);
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<CircleCollider2D>();
		go.AddComponent<T>();
		return prefab(go);
	}

	/// <summary>
	/// Two sizes for each of three colours gives six templates, in the order 1-red, 2-red, 1-white,
	/// 2-white, 1-blue, 2-blue.
	/// </summary>
	public static List<GameObject> confetti()
	{
		List<GameObject> all = new List<GameObject>();
		foreach (string color in new[] { "red", "white", "blue" })
		{
			all.Add(falling<PoolItem>("confetti-1-" + color, 0.2f, CONFETTI));
			all.Add(falling<PoolItem>("confetti-2-" + color, 0.3f, CONFETTI));
		}
		return all;
	}

	/// <summary>
	/// A thin 0.05 by 8 sprite with a label 3.5 up. LineFriend alone gets an extra 0.8 square image
	/// at 4.5. The root is placed at y 0.5 before T is added.
	/// </summary>
	public static GameObject line<T>(string name) where T : Line
	{
		GameObject go = Build.make(name);
		Build.sprite("line", go.transform, 0.05f, 8f);
		Build.text("text", go.transform, string.Empty).transform.localPosition = new Vector3(0.2f, 3.5f, 0f);
		if (typeof(T) == typeof(LineFriend))
		{
			Build.sprite("image", go.transform, 0.8f, 0.8f).transform.localPosition = new Vector3(0f, 4.5f, 0f);
		}
		go.transform.position = new Vector3(0f, 0.5f, 0f);
		go.AddComponent<T>();
		return prefab(go);
	}

	/// <summary>
	/// A falling box whose Shadow shrinks from 1 x 0.3 to 0.3 x 0.1 and reacts over 10 units at up
	/// to half alpha. The empty check child is created before the shadow sprite.
	/// </summary>
	public static GameObject gift(string name, GiftDrop.GiftType type)
	{
		GameObject go = Build.sprite(name, null, 1f, 1f);
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<GiftDrop>().type = type;
		Build.make("check", go.transform);
		Build.sprite("shadow", go.transform, 1f, 0.3f);
		Shadow shadow = go.AddComponent<Shadow>();
		shadow.startScale = new Vector3(1f, 0.3f, 1f);
		shadow.endScale = new Vector3(0.3f, 0.1f, 1f);
		shadow.reactDist = 10f;
		shadow.shadowMaxAlpha = 0.5f;
		go.AddComponent<PoolItem>();
		return prefab(go);
	}

	public static GameObject hint(string name, string text, int layer)
	{
		GameObject go = Build.sprite(name, null, 1f, 1f, layer);
		Build.text("text", go.transform, text, layer);
		go.AddComponent<HintMessage>();
		return prefab(go);
	}

	public static List<GameObject> introFlow()
	{
		// Each step type stores its hint in a different field, so the caller passes in the setter
		// instead of flow choosing one.
		GameObject packs = flow<IntroFlowPacks>("packs", "OPEN YOUR GIFTS!", (item, hint) => item.prefabHintMessage = hint);
		GameObject grey = flow<IntroFlowGrey>("grey", "DRAG TO UNWRAP", (item, hint) => item.prefabHintText = hint);
		GameObject golden = flow<IntroFlowGolden>("golden", "GOLDEN PACKS ALWAYS GIVE A COSTUME", (item, hint) => item.prefabHintText = hint);
		GameObject selector = flow<IntroFlowSelector>("selector", "TRY IT ON!", (item, hint) => item.prefabHintMessage = hint);
		GameObject chars = flow<IntroFlowSwipeChars>("swipe-chars", "SWIPE TO CHANGE CHARACTER", (item, hint) => item.prefabHintText = hint);
		GameObject costumes = flow<IntroFlowSwipeCostumes>("swipe-costumes", "SWIPE TO CHANGE COSTUME", (item, hint) => item.prefabHintText = hint);
		// List order, not creation order, sets the ids: golden gets 1 and grey gets 2 even though
		// grey is built first.
		List<GameObject> items = new List<GameObject> { packs, golden, grey, selector, chars, costumes };
		for (int i = 0; i < items.Count; i++)
		{
			items[i].GetComponent<IntroItem>().id = i;
		}
		return items;
	}

	/// <summary>
	/// Adds T to an empty root. The hint, a UI-layer sprite with text, is built as a separate
	/// root-level template and handed to the setter.
	/// </summary>
	static GameObject flow<T>(string name, string text, System.Action<T, GameObject> setHint) where T : IntroItem
	{
		GameObject go = Build.make("intro-flow-" + name);
		setHint(go.AddComponent<T>(), hint("hint-" + name, text, UI));
		return prefab(go);
	}
}
