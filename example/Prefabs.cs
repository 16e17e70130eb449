using System.Collections.Generic;
using UnityEngine;

static class Prefabs
{
	public const int UI = 5;
	public const int DIRT = 8;
	public const int CONFETTI = 9;
	public const int GROUND = 10;

	public static GameObject prefab(GameObject go)
	{
		Player.prefab(go);
		return go;
	}

	public static AudioSource sound(string name, float length)
	{
		GameObject go = Build.make(name);
		AudioSource source = Build.sound(go, length);
		Player.prefab(go);
		return source;
	}

	public static GameObject pooled<T>(string name, float size, int layer = 0) where T : PoolItem
	{
		GameObject go = Build.sprite(name, null, size, size, layer);
		Build.add<T>(go);
		return prefab(go);
	}

	public static GameObject falling<T>(string name, float size, int layer) where T : PoolItem
	{
		GameObject go = Build.sprite(name, null, size, size, layer);
		Build.add<Rigidbody2D>(go);
		Build.add<CircleCollider2D>(go);
		Build.add<T>(go);
		return prefab(go);
	}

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
		Build.add<T>(go);
		return prefab(go);
	}

	public static GameObject gift(string name, GiftDrop.GiftType type)
	{
		GameObject go = Build.sprite(name, null, 1f, 1f);
		Build.add<Rigidbody2D>(go);
		Build.add<BoxCollider2D>(go);
		Build.add<GiftDrop>(go).type = type;
		Build.make("check", go.transform);
		Build.sprite("shadow", go.transform, 1f, 0.3f);
		Shadow shadow = Build.add<Shadow>(go);
		shadow.startScale = new Vector3(1f, 0.3f, 1f);
		shadow.endScale = new Vector3(0.3f, 0.1f, 1f);
		shadow.reactDist = 10f;
		shadow.shadowMaxAlpha = 0.5f;
		Build.add<PoolItem>(go);
		return prefab(go);
	}

	public static GameObject hint(string name, string text, int layer)
	{
		GameObject go = Build.sprite(name, null, 1f, 1f, layer);
		Build.text("text", go.transform, text, layer);
		Build.add<HintMessage>(go);
		return prefab(go);
	}

	public static List<GameObject> introFlow()
	{
		GameObject packs = Build.make("intro-flow-packs");
		Build.add<IntroFlowPacks>(packs).prefabHintMessage = hint("hint-packs", "OPEN YOUR GIFTS!", UI);
		GameObject grey = Build.make("intro-flow-grey");
		Build.add<IntroFlowGrey>(grey).prefabHintText = hint("hint-grey", "DRAG TO UNWRAP", UI);
		GameObject golden = Build.make("intro-flow-golden");
		Build.add<IntroFlowGolden>(golden).prefabHintText = hint("hint-golden", "GOLDEN PACKS ALWAYS GIVE A COSTUME", UI);
		GameObject selector = Build.make("intro-flow-selector");
		Build.add<IntroFlowSelector>(selector).prefabHintMessage = hint("hint-selector", "TRY IT ON!", UI);
		GameObject chars = Build.make("intro-flow-swipe-chars");
		Build.add<IntroFlowSwipeChars>(chars).prefabHintText = hint("hint-swipe-chars", "SWIPE TO CHANGE CHARACTER", UI);
		GameObject costumes = Build.make("intro-flow-swipe-costumes");
		Build.add<IntroFlowSwipeCostumes>(costumes).prefabHintText = hint("hint-swipe-costumes", "SWIPE TO CHANGE COSTUME", UI);
		List<GameObject> items = new List<GameObject> { packs, golden, grey, selector, chars, costumes };
		for (int i = 0; i < items.Count; i++)
		{
			items[i].GetComponent<IntroItem>().id = i;
			Player.prefab(items[i]);
		}
		return items;
	}
}
