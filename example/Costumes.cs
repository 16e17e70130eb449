/*
 * Builds each character's list of accessory objects. Each entry is made by piece, leg, free or
 * multiple, which add an Accessory-type component and hand the object to Player.prefab. describe
 * then fills in that component's id, rarity and texts. describe must run after the builder because
 * it reads the component the builder added; without one, GetComponent returns null and the first
 * assignment throws. multiple nests the results of leg calls, so those inner items are passed to
 * Player.prefab before the outer container is.
 */
using System.Collections.Generic;
using UnityEngine;

static class Costumes
{
	/// <summary>
	/// Returns four entries in a fixed order: top hat, garter, tuxedo and socks. The body strings
	/// hold &lt;br&gt; exactly as written.
	/// </summary>
	public static List<GameObject> daddy()
	{
		return new List<GameObject> {
			describe(piece<AccessoryHead>("daddy_top_hat"), Accessory.Rarity.COMMON, "top hat", "Daddy likes to look<br>taller than he is."),
			describe(leg("daddy_garter", AccessoryLeg.LegTypes.LEFT_UPPER), Accessory.Rarity.RARE, "garter", "Something old, something blue."),
			describe(free("daddy_tuxedo", ("bow-tie", CostumePart.ConnectType.HEAD, 1f),
					("trouser-left-upper", CostumePart.ConnectType.LEG_LEFT_UPPER, 0f),
					("trouser-right-upper", CostumePart.ConnectType.LEG_RIGHT_UPPER, 0f),
					("trouser-left-lower", CostumePart.ConnectType.LEG_LEFT_LOWER, 0f),
					("trouser-right-lower", CostumePart.ConnectType.LEG_RIGHT_LOWER, 0f)),
				Accessory.Rarity.ULTRA_RARE, "tuxedo", "Daddy dresses up<br>for every fall."),
			describe(multiple("daddy_striped_socks", leg("daddy_striped_sock_left", AccessoryLeg.LegTypes.LEFT_LOWER),
					leg("daddy_striped_sock_right", AccessoryLeg.LegTypes.RIGHT_LOWER)),
				Accessory.Rarity.COMMON, "striped socks", "Two socks,<br>never the same pair."),
		};
	}

	public static List<GameObject> horse()
	{
		return new List<GameObject> {
			describe(piece<AccessoryHead>("horse_unicorn_horn"), Accessory.Rarity.ULTRA_RARE, "unicorn horn", "Horse always knew<br>he was special."),
			describe(leg("horse_leg_warmer", AccessoryLeg.LegTypes.RIGHT_LOWER), Accessory.Rarity.COMMON, "leg warmer", "Horse gets cold feet."),
			describe(free("horse_saddle", ("saddle", CostumePart.ConnectType.HEAD, 1f),
					("stirrup-left", CostumePart.ConnectType.LEG_LEFT_UPPER, 0f),
					("stirrup-right", CostumePart.ConnectType.LEG_RIGHT_UPPER, 0f)),
				Accessory.Rarity.RARE, "saddle", "Nobody rides Horse."),
			describe(multiple("horse_golden_shoes", leg("horse_golden_shoe_left", AccessoryLeg.LegTypes.LEFT_LOWER),
					leg("horse_golden_shoe_right", AccessoryLeg.LegTypes.RIGHT_LOWER)),
				Accessory.Rarity.RARE, "golden shoes", "Horse walks on gold."),
		};
	}

	/// <summary>
	/// Each piece is a 0.6 by 0.6 sprite with no parent on layer 0, and T fixes which Accessory
	/// subtype is attached.
	/// </summary>
	static GameObject piece<T>(string name) where T : Accessory
	{
		GameObject go = Build.sprite(name, null, 0.6f, 0.6f);
		go.AddComponent<T>();
		Player.prefab(go);
		return go;
	}

	/// <summary>
	/// legType is set after piece has added the AccessoryLeg, because GetComponent needs that
	/// component to exist.
	/// </summary>
	static GameObject leg(string name, AccessoryLeg.LegTypes legType)
	{
		GameObject go = piece<AccessoryLeg>(name);
		go.GetComponent<AccessoryLeg>().legType = legType;
		return go;
	}

	/// <summary>
	/// Creates an AccessoryFree container and turns each tuple into a 0.5 by 0.5 child sprite
	/// carrying a CostumePart. In both lists, head parts use ratioOffset 1 and leg parts use 0.
	/// Every part gets sortingIncrementer 1.
	/// </summary>
	static GameObject free(string name, params (string name, CostumePart.ConnectType connectType, float ratioOffset)[] parts)
	{
		GameObject go = Build.make(name);
		go.AddComponent<AccessoryFree>();
		foreach (var p in parts)
		{
			CostumePart part = Build.sprite(p.name, go.transform, 0.5f, 0.5f).AddComponent<CostumePart>();
			part.connectType = p.connectType;
			part.ratioOffset = p.ratioOffset;
			part.sortingIncrementer = 1;
		}
		Player.prefab(go);
		return go;
	}

	/// <summary>
	/// The items are already-built leg objects, so the container only collects references to them
	/// in prefabAccessories.
	/// </summary>
	static GameObject multiple(string name, params GameObject[] items)
	{
		GameObject go = Build.make(name);
		go.AddComponent<AccessoryMultiple>().prefabAccessories.AddRange(items);
		Player.prefab(go);
		return go;
	}

	/// <summary>
	/// serverId is copied from the object's name. For example, the top hat's id becomes
	/// "daddy_top_hat", so renaming an object also changes its id.
	/// </summary>
	static GameObject describe(GameObject go, Accessory.Rarity rarity, string headline, string body)
	{
		Accessory acc = go.GetComponent<Accessory>();
		acc.serverId = go.name;
		acc.rarity = rarity;
		acc.headline = headline;
		acc.body = body;
		return go;
	}
}
