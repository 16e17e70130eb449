/*
 * Builds three menu scenes: gift unwrapping, the walk-in closet and the plus/settings menu. Each
 * public method creates its whole scene, using private helpers for ground, puppets, tiers and
 * texts. The gift prefabs and the closet item are kept in static fields, so later calls reuse
 * them. Unity's overloaded == makes a destroyed cached object compare equal to null, and that
 * object is then rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;

static class Menus
{
	const int UI = Prefabs.UI;

	/// <summary>
	/// These caches hold objects between calls to giftUnwrapping and walkInCloset.
	/// </summary>
	static GameObject _giftRegular;
	static GameObject _giftGolden;
	static GameObject _closetItem;

	public static void giftUnwrapping()
	{
		ground();
		moreGifts();
		// Only _giftRegular is checked, because both gifts are always built together.
		if (_giftRegular == null)
		{
			_giftRegular = gift("gift-regular");
			_giftGolden = gift("gift-golden");
		}
		GameObject root = Build.make("gift-unwrapping");
		puppet("animation-daddy", root.transform, false);
		// The second puppet passes true, so its legs hang from its head rather than from its root.
		puppet("animation-horse", root.transform, true);
		GameObject text = Build.text("text-1", root.transform, string.Empty);
		text.transform.localPosition = new Vector3(0f, 2f, 0f);
		PositionTween tween = text.AddComponent<PositionTween>();
		tween.positionHide = new Vector3(0f, 10f, 0f);
		// The text starts hidden and uses (0, 10) as its hidden position.
		tween.startHidden = true;
		GiftUnwrapping unwrapping = root.AddComponent<GiftUnwrapping>();
		unwrapping.prefabGiftRegular = _giftRegular;
		unwrapping.prefabGiftGolden = _giftGolden;
	}

	public static void walkInCloset()
	{
		GameObject touch = Build.make("touch-controller", null, UI);
		touch.AddComponent<TouchSwipeController>();

		// Daddy loads "level_1" and horse loads "level_2". walkin leaves both inactive.
		List<GameObject> characters = new List<GameObject> { walkin("character-daddy", "animation-daddy", "level_1", false), walkin("character-horse", "animation-horse", "level_2", true) };
		GameObject chars = Build.make("character-selector", null, UI);
		BoxCollider2D charsArea = chars.AddComponent<BoxCollider2D>();
		charsArea.size = new Vector2(8f, 8.5f);
		// The character area is 8 by 8.5 and shifted 3 units right. The item area below has the
		// same size but is shifted 5 units left, so the two touch zones sit side by side.
		charsArea.offset = new Vector2(3f, 0.75f);
		CharacterSelector selector = chars.AddComponent<CharacterSelector>();
		selector.prefabTouchController = touch;
		selector.characters = characters;

		if (_closetItem == null)
		{
			_closetItem = closetItem();
		}
		GameObject items = Build.make("item-selector", null, UI);
		BoxCollider2D itemsArea = items.AddComponent<BoxCollider2D>();
		itemsArea.size = new Vector2(8f, 8.5f);
		itemsArea.offset = new Vector2(-5f, 0.75f);
		ItemSelector itemSelector = items.AddComponent<ItemSelector>();
		itemSelector.touchController = touch;
		itemSelector.prefabClosetItem = _closetItem;
		Build.make("scroller", items.transform, UI);

		GameObject unlocked = Build.make("unlocked-indicator", null, UI);
		unlocked.AddComponent<UnlockedIndicator>();
		Build.text("text", unlocked.transform, string.Empty, UI);
		Build.sprite("free-banner", unlocked.transform, 3f, 1f, UI);
	}

	/// <summary>
	/// The icons form a row at y 0 from x -3.6 to 2.4, spaced 1.2 apart. The remove-ads button is 3
	/// by 1 at (-2, -2), with its text one unit below it.
	/// </summary>
	public static void settings()
	{
		GameObject root = Build.make("plus-menu", null, UI);
		root.AddComponent<PlusMenu>();
		Transform content = Build.make("content", root.transform, UI).transform;
		button("button-remove-ads", content, -2f, -2f, 3f, 1f);
		Build.text("remove-ads-text", content, string.Empty, UI).transform.localPosition = new Vector3(-2f, -3f, 0f);
		Transform mute = button("icon-mute-1", content, -3.6f, 0f, 1f, 1f);
		Build.sprite("icon-mute-2", mute, 1f, 1f, UI);
		Build.sprite("icon-mute-3", mute, 1f, 1f, UI);
		// The record button reuses the child names icon-mute-2 and icon-mute-3 and adds a smaller
		// locked sprite.
		Transform record = button("icon-record", content, -2.4f, 0f, 1f, 1f);
		Build.sprite("locked", record, 0.5f, 0.5f, UI);
		Build.sprite("icon-mute-2", record, 1f, 1f, UI);
		Build.sprite("icon-mute-3", record, 1f, 1f, UI);
		Transform reminders = button("icon-pack-notifications", content, -1.2f, 0f, 1f, 1f);
		Build.sprite("on", reminders, 1f, 1f, UI);
		Build.sprite("off", reminders, 1f, 1f, UI);
		reminders.gameObject.AddComponent<NotificationReminderButton>();
		button("icon-replays", content, 0f, 0f, 1f, 1f);
		button("icon-facebook", content, 1.2f, 0f, 1f, 1f);
		button("icon-twitter", content, 2.4f, 0f, 1f, 1f);
	}

	/// <summary>
	/// Returns the transform so callers can hang child sprites on the button.
	/// </summary>
	static Transform button(string name, Transform parent, float x, float y, float w, float h)
	{
		GameObject go = Build.button(name, parent, w, h, UI);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go.transform;
	}

	static void ground()
	{
		// The closet ground is 60 units wide. It has no parent, so it is placed with a world
		// position.
		GameObject go = Build.sprite("ground", null, 60f, 2f, Prefabs.GROUND);
		go.transform.position = new Vector3(0f, Scenes.groundTop - 1f, 0f);
		go.AddComponent<BoxCollider2D>();
	}

	/// <summary>
	/// The character is placed at world (3, -1). It is deactivated only after its puppet has been
	/// built under it.
	/// </summary>
	static GameObject walkin(string name, string puppetName, string level, bool horse)
	{
		GameObject go = Build.make(name, null, UI);
		go.transform.position = new Vector3(3f, -1f, 0f);
		go.AddComponent<WalkinCharacter>().levelToLoad = level;
		puppet(puppetName, go.transform, horse);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Every part takes the parent's layer. Left leg points use sort 10 and 11, and right leg
	/// points use 20 and 21. The head point also uses 10.
	/// </summary>
	static void puppet(string name, Transform parent, bool horse)
	{
		int layer = parent.gameObject.layer;
		GameObject go = Build.make(name, parent, layer);
		Build.make("costume-applier", go.transform, layer).AddComponent<CostumeApplier>();
		Transform head = Build.sprite("head", go.transform, 1f, 1f, layer).transform;
		head.localPosition = new Vector3(0f, 2f, 0f);
		point("acc-head-pos", head, 0f, 0.5f, 10);
		Transform legs = horse ? head : go.transform;
		leg("leg-left", legs, -0.3f, 10);
		leg("leg-right", legs, 0.3f, 20);
		go.AddComponent<PuppetAnimation>();
	}

	static void leg(string name, Transform parent, float x, int sort)
	{
		// The upper leg is scaled 0.2 by 1.
		Transform upper = Build.sprite(name + "-1", parent, 0.2f, 1f, parent.gameObject.layer).transform;
		upper.localPosition = new Vector3(x, -1f, 0f);
		point("acc-leg-pos", upper, 0f, 0f, sort);
		// The lower leg is a child of the upper leg, so it inherits the 0.2 x-scale. Its (0, -1)
		// offset, measured in the upper leg's space, still lands one unit lower because the
		// y-scale is 1.
		Transform lower = Build.sprite(name + "-2", upper, 1f, 1f, parent.gameObject.layer).transform;
		lower.localPosition = new Vector3(0f, -1f, 0f);
		point("acc-leg-pos", lower, 0f, 0f, sort + 1);
	}

	static void point(string name, Transform parent, float x, float y, int sort)
	{
		Build.at(name, parent, x, y).AddComponent<CustumePoint>().sort = sort;
	}

	static GameObject closetItem()
	{
		GameObject go = Build.make("closet-item", null, UI);
		go.AddComponent<ClosetItem>();
		Build.text("closet-item-headline", go.transform, string.Empty, UI).transform.localPosition = new Vector3(0f, 1f, 0f);
		Build.text("closet-item-rarity", go.transform, string.Empty, UI).transform.localPosition = new Vector3(0f, 0.3f, 0f);
		Build.text("closet-item-body", go.transform, string.Empty, UI).transform.localPosition = new Vector3(0f, -0.6f, 0f);
		Build.sprite("icon-locked", go.transform, 0.5f, 0.5f, UI).transform.localPosition = new Vector3(3f, 1f, 0f);
		Player.prefab(go);
		return go;
	}

	/// <summary>
	/// Each call builds three effect prefabs. For example, "gift-regular" yields
	/// "gift-regular-effect-common", "-effect-rare" and "-effect-ultra-rare", each with its rarity
	/// colour.
	/// </summary>
	static GameObject gift(string name)
	{
		GameObject go = Build.make(name);
		GiftUnwrapable unwrapable = go.AddComponent<GiftUnwrapable>();
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
		Shadow shadow = go.AddComponent<Shadow>();
		shadow.startScale = new Vector3(2f, 0.4f, 1f);
		shadow.endScale = new Vector3(0.5f, 0.1f, 1f);
		shadow.reactDist = 5f;
		shadow.shadowMaxAlpha = 0.5f;

		Transform back = Build.sprite("gift-case", go.transform, 2f, 2f).transform;
		Build.at("corner-1", back, -0.5f, -0.5f);
		Build.at("corner-2", back, 0.5f, -0.5f);
		GameObject lit = Build.sprite("gift-lit", go.transform, 2.2f, 0.6f);
		// The lid and its anchor are kinematic, and the spring joining them starts disabled.
		lit.AddComponent<Rigidbody2D>().isKinematic = true;
		SpringJoint2D joint = lit.AddComponent<SpringJoint2D>();
		Build.make("connect-pos", lit.transform);
		Build.sprite("gift-knot", lit.transform, 0.3f, 1f);
		GameObject anchor = Build.make("lit-anchor", go.transform);
		Rigidbody2D anchorBody = anchor.AddComponent<Rigidbody2D>();
		anchorBody.isKinematic = true;
		joint.connectedBody = anchorBody;
		joint.enabled = false;
		Build.sprite("shadow", go.transform, 2f, 0.4f);

		unwrapable.prefabEffectCommon = goldEffect(name + "-effect-common", Accessory.getColorForRarity(Accessory.Rarity.COMMON));
		unwrapable.prefabEffectRare = goldEffect(name + "-effect-rare", Accessory.getColorForRarity(Accessory.Rarity.RARE));
		unwrapable.prefabEffectURare = goldEffect(name + "-effect-ultra-rare", Accessory.getColorForRarity(Accessory.Rarity.ULTRA_RARE));
		Player.prefab(go);
		return go;
	}

	/// <summary>
	/// Each call creates two prefabs: a pattern sprite, then the effect that refers to it.
	/// </summary>
	static GameObject goldEffect(string name, Color color)
	{
		GameObject pattern = Build.sprite(name + "-pattern", null, 1f, 1f);
		pattern.AddComponent<GoldPattern>();
		Player.prefab(pattern);

		GameObject go = Build.make(name);
		GiftGoldEffect effect = go.AddComponent<GiftGoldEffect>();
		effect.prefabPattern1 = pattern;
		effect.color1 = color;
		effect.color2 = Color.white;
		slidingText("text-title", go.transform, 3f);
		slidingText("text-rarity", go.transform, 2f);
		Player.prefab(go);
		return go;
	}

	static void slidingText(string name, Transform parent, float y)
	{
		GameObject go = Build.text(name, parent, string.Empty, parent.gameObject.layer);
		go.transform.localPosition = new Vector3(0f, y, 0f);
		// The text is hidden at (0, -1), below its shown position.
		go.AddComponent<PositionTween>().positionHide = new Vector3(0f, -1f, 0f);
	}

	static void moreGifts()
	{
		GameObject go = Build.make("more-gifts", null, UI);
		Build.text("text-1", go.transform, "NEED MORE", UI).transform.localPosition = new Vector3(0f, 3.5f, 0f);
		Build.text("text-2", go.transform, "GIFTS?", UI).transform.localPosition = new Vector3(0f, 2.5f, 0f);

		// Tiers are 2.4 units apart from x -4.8 to 4.8. The pack counts are 1, 1, 2, 3 and 1.
		Transform ads = tier<TierAds>("tier-ads", go.transform, -4.8f, 1);
		texts(ads, "5 PACKS", "WATCH A VIDEO");
		Build.text("max-reached", ads, "MAX REACHED TODAY", UI).AddComponent<HintMessage>();
		Build.sprite("line", ads, 1.5f, 0.1f, UI);
		// Tiers 1 to 3 get empty texts from the default arguments.
		texts(tier<Tier>("tier-1", go.transform, -2.4f, 1));
		texts(tier<Tier>("tier-2", go.transform, 0f, 2));
		texts(tier<Tier>("tier-3", go.transform, 2.4f, 3));
		Transform facebook = tier<TierSocial>("tier-facebook", go.transform, 4.8f, 1);
		Build.sprite("logo", facebook, 1f, 1f, UI).transform.localPosition = new Vector3(0f, 1.5f, 0f);
		Build.sprite("line", facebook, 1.5f, 0.1f, UI);
		// prefabFacebookOverlay is assigned through reflection, using the cached facebook overlay.
		Build.set(go.AddComponent<MoreGiftsScreen>(), "prefabFacebookOverlay", Overlays.facebook());
	}

	/// <summary>
	/// Pack i is placed at (0.2·i, 8+i). For example, tier-3 gets packs at (0,8), (0.2,9) and
	/// (0.4,10). Each has a dynamic Rigidbody2D and a collider, so under gravity they fall from
	/// above the tier.
	/// </summary>
	static Transform tier<T>(string name, Transform parent, float x, int packs) where T : Tier
	{
		GameObject go = Build.at(name, parent, x, -1.5f);
		go.AddComponent<BoxCollider2D>().size = new Vector2(2f, 3f);
		go.AddComponent<T>().colorShadow = new Color(0.5f, 0.5f, 0.5f, 1f);
		for (int i = 0; i < packs; i++)
		{
			GameObject pack = Build.sprite("gift-drop", go.transform, 1f, 1f);
			pack.transform.localPosition = new Vector3(0.2f * i, 8f + i, 0f);
			pack.AddComponent<CircleCollider2D>();
			pack.AddComponent<Rigidbody2D>();
			pack.AddComponent<TierGift>();
		}
		return go.transform;
	}

	static void texts(Transform tier, string title = "", string price = "")
	{
		Build.text("text-1", tier, title, UI).transform.localPosition = new Vector3(0f, 1f, 0f);
		Build.text("text-2", tier, price, UI).transform.localPosition = new Vector3(0f, 0.5f, 0f);
	}
}
