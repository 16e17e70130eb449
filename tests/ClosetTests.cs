/*
 * Drives the closet and the intro flow end to end through a Session: each test starts one, feeds
 * it scripted clicks, drags, taps and waits, and checks the result. Some tests first mark items
 * owned with own, or write PlayerPrefs, and only then call session.again() and carry on with the
 * session it returns. Results are read back from the live scene: the headline and lock icon of
 * closet items, the items AccessoryManager reports and the character they hang under, the visible
 * hint objects, and saved PlayerPrefs keys. Every test ends with session.noErrors().
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ClosetTests
{
	/// <summary>
	/// Each id is stored as the boolean "p_" + id, so own("horse_saddle") sets "p_horse_saddle" to
	/// true. With no ids it writes nothing.
	/// </summary>
	static void own(params string[] ids)
	{
		foreach (string id in ids)
		{
			SaveDataManager.getInstance().setBoolean("p_" + id, true);
		}
	}

	/// <summary>
	/// The filter is lazy, so it runs against the scene as it is when the result is enumerated, not
	/// when active is called. In this stub, destroyed components do not count as found.
	/// </summary>
	static IEnumerable<GameObject> active<T>() where T : Component
	{
		return Player.sceneObjects.Where(go => go.activeInHierarchy && go.GetComponent<T>() != null);
	}

	/// <summary>
	/// This gives the TextMesh text of the "closet-item-headline" child, plus "*" when the
	/// "icon-locked" child is itself active (activeSelf, not hierarchy). A locked top hat reads
	/// "TOP HAT*". If either child is missing, Find returns null and this throws.
	/// </summary>
	static string headline(GameObject item)
	{
		return item.transform.Find("closet-item-headline").GetComponent<TextMesh>().text + (item.transform.Find("icon-locked").gameObject.activeSelf ? "*" : "");
	}

	/// <summary>
	/// The shown item is the one whose world y is within 1 of 0. Single throws on zero or several
	/// such items, so every check on shown also requires exactly one centred item.
	/// </summary>
	static string shown()
	{
		return headline(active<ClosetItem>().Single(go => Mathf.Abs(go.transform.position.y) < 1f));
	}

	/// <summary>
	/// This reads the non-public field infoContainer by reflection, so renaming it or changing its
	/// type from List&lt;Transform&gt; breaks every order test. Headlines come back in the list's
	/// order.
	/// </summary>
	static string[] order()
	{
		ItemSelector selector = Player.find("item-selector").GetComponent<ItemSelector>();
		List<Transform> items = (List<Transform>)typeof(ItemSelector).GetField("infoContainer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(selector);
		return items.Select(t => headline(t.gameObject)).ToArray();
	}

	static string[] worn()
	{
		return AccessoryManager.script.getItems().Select(go => go.name).ToArray();
	}

	/// <summary>
	/// This walks up from t itself, so it is true when t is root or any ancestor is root.
	/// </summary>
	static bool under(Transform t, Transform root)
	{
		for (; t != null; t = t.parent)
		{
			if (t == root)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// SingleOrDefault gives null when no active accessory sits under the character and throws when
	/// two do. A character name that Player.find cannot resolve throws at .transform.
	/// </summary>
	static Accessory wornOn(string character)
	{
		Transform root = Player.find(character).transform;
		return active<Accessory>().Select(go => go.GetComponent<Accessory>()).SingleOrDefault(acc => under(acc.transform, root));
	}

	[Fact]
	public void closetWearsShownCostumePerCharacter()
	{
		Session session = Session.started();
		// Ownership is written before session.again(), and the closet in the returned session then
		// reports "25% UNLOCKED".
		own("daddy_top_hat", "horse_unicorn_horn");
		session = session.again();
		session.run("click icon-walk-in", "wait 3");
		Assert.Equal("walk_in_closet", Application.loadedLevelName);
		Assert.Contains("25% UNLOCKED", session.show());
		Assert.Equal("ALL NATURAL", shown());

		// A vertical drag on the item selector moves from ALL NATURAL to the next item. The test
		// asserts that the shown item is worn at once, on the closet's "animation-daddy".
		session.run("drag 0 300 item-selector", "wait 2");
		Assert.Equal("TOP HAT", shown());
		Assert.Equal(new[] { "daddy_top_hat" }, worn());
		Assert.Equal("daddy_top_hat", wornOn("animation-daddy").serverId);

		// A horizontal drag switches to the horse. The daddy's choice must already be saved under
		// settings-acc-char0, and level_2 must be recorded as the last character.
		session.run("drag -400 0 character-selector", "wait 2");
		Assert.Equal(Chars.HORSE, AccessoryManager.script.getCharId());
		Assert.Equal("daddy_top_hat", PlayerPrefs.GetString("settings-acc-char0"));
		Assert.Equal("level_2", PlayerPrefs.GetString("settings-last-char"));
		session.run("drag 0 300 item-selector", "wait 2");
		Assert.Equal("UNICORN HORN", shown());

		// Closing the closet must open the horse's level and store its item under
		// settings-acc-char1. After again(), the horse still wears it.
		session.run("click icon-close", "wait 3");
		Assert.Equal("level_2", Application.loadedLevelName);
		Assert.Equal("horse_unicorn_horn", PlayerPrefs.GetString("settings-acc-char1"));
		Assert.Equal("horse_unicorn_horn", wornOn("horse").serverId);

		session = session.again();
		Assert.Equal("level_2", Application.loadedLevelName);
		Assert.Equal("horse_unicorn_horn", wornOn("horse").serverId);
		session.noErrors();
	}

	[Fact]
	public void lockedCostumeStaysLocked()
	{
		Session session = Session.started();
		// Nothing is owned here, so the top hat shows the lock mark and is drawn with the
		// locked-costume shader.
		session.run("click icon-walk-in", "wait 3", "drag 0 300 item-selector", "wait 2");
		Assert.Equal("TOP HAT*", shown());
		Assert.Equal(Statics.script.shaderCostumesLocked, wornOn("animation-daddy").GetComponent<Renderer>().material.shader);

		// After closing, the locked item must not stay worn or be saved: no items, the pref reads
		// "empty" and the gift manager does not list it.
		session.run("click icon-close", "wait 3");
		Assert.Equal("level_1", Application.loadedLevelName);
		Assert.Empty(worn());
		Assert.Null(wornOn("daddy"));
		Assert.Equal("empty", PlayerPrefs.GetString("settings-acc-char0"));
		Assert.False(GiftManager.getInstance().doesUserHave("daddy_top_hat"));
		session.noErrors();
	}

	[Theory]
	[InlineData(false, "close", "level_2")]
	[InlineData(true, "close-with-merchandise", "level_1")]
	public void closeOpensShownCharactersLevel(bool merchandise, string mode, string level)
	{
		Session session = Session.started();
		// The flag is set after the session starts but before the closet opens. Only the level_2
		// row clicks the character selector, which makes the horse the shown character on close.
		Settings.SHOW_MERCHANDISE_BTN = merchandise;
		session.run("click icon-walk-in", "wait 3");
		if (level == "level_2")
		{
			session.run("click character-selector", "wait 2");
		}
		string screen = session.show();
		Assert.Contains("mode: " + mode, screen);
		// The screen text must name the icon-merchandise object exactly when the flag is on.
		Assert.Equal(merchandise, screen.Contains("icon-merchandise"));

		session.run("click icon-close", "wait 3");
		Assert.Equal(level, Application.loadedLevelName);
		Assert.Contains("mode: full", session.show());
		session.noErrors();
	}

	/// <summary>
	/// This combines the saved progress with the names of visible "hint-" objects, "(Clone)"
	/// removed and joined by commas. Progress 1 with hint-golden visible gives "1 hint-golden".
	/// With no hint visible the result keeps a trailing space, as in "0 ".
	/// </summary>
	static string step()
	{
		string hint = string.Join(",", active<HintMessage>().Where(go => go.name.StartsWith("hint-") && go.GetComponent<HintMessage>().isVisible()).Select(go => go.name.Replace("(Clone)", "")));
		return PlayerPrefs.GetInt("settings-introflow-progress") + " " + hint;
	}

	[Fact]
	public void introStepsAdvanceInOrderAndKeepProgress()
	{
		Session session = Session.started();
		List<string> steps = new List<string> { step() };
		session.run("click icon-gift", "wait 3");
		steps.Add(step());
		session.run("drag 0 300", "wait 4", "tap", "wait 3");
		steps.Add(step());
		session.run("drag 0 300", "wait 4", "click icon-close", "wait 3", "click no", "wait 2");
		steps.Add(step());

		// The restart must resume at step 3, the progress reached before it, rather than start
		// over.
		session = session.again();
		Assert.Equal(3, IntroFlowManager.script.getCurrentStep());
		session.run("wait 2", "click icon-walk-in", "wait 3");
		steps.Add(step());
		session.run("drag -400 0 character-selector", "wait 2");
		steps.Add(step());
		session.run("drag 0 300 item-selector", "wait 1", "drag 0 300 item-selector", "wait 2");
		steps.Add(step());

		// Progress must rise by exactly one per stage with one hint each, and end at 6 with no
		// hint and no intro manager left.
		Assert.Equal(new[] { "0 ", "1 hint-golden", "2 hint-grey", "3 hint-selector", "4 hint-swipe-chars", "5 hint-swipe-costumes", "6 " }, steps);
		Assert.True(IntroFlowManager.script == null);
		session.noErrors();
	}

	[Fact]
	public void introKeepsItsStepWhenTheCloudReturnsItsOwnUnwraps()
	{
		Session session = Session.started();
		session.run("click icon-gift", "wait 3", "drag 0 300", "wait 4", "tap");
		// Each pass waits 25 and unwraps again. After the repeats the intro must still be at step
		// 2 rather than moving on.
		for (int i = 0; i < 2; i++)
		{
			session.run("wait 25", "drag 0 300", "wait 4", "tap");
		}
		Assert.Equal("2 hint-grey", step());
		session.noErrors();
	}

	[Fact]
	public void introSkippedWhenCostumesUnlocked()
	{
		Session session = Session.started();
		// Owning any costume before the restart must skip the intro: no manager, progress saved as
		// 6, and opening a gift leaves it at "6 ".
		own("horse_saddle");
		session = session.again();
		Assert.True(IntroFlowManager.script == null);
		Assert.Equal(6, PlayerPrefs.GetInt("settings-introflow-progress"));
		session.run("click icon-gift", "wait 3");
		Assert.Equal("6 ", step());
		session.noErrors();
	}

	[Theory]
	[InlineData("level_1", new[] { "daddy_tuxedo", "daddy_striped_socks" }, new[] { "ALL NATURAL", "STRIPED SOCKS", "TUXEDO", "TOP HAT*", "GARTER*" })]
	[InlineData("level_2", new[] { "horse_golden_shoes" }, new[] { "ALL NATURAL", "GOLDEN SHOES", "LEG WARMER*", "SADDLE*", "UNICORN HORN*" })]
	public void closetOrderNaturalOwnedThenRarity(string level, string[] owned, string[] expected)
	{
		Session session = Session.started();
		own(owned);
		// The last used character is set before the restart and picks whose closet opens.
		ManagerTransition.script.setLastUsedChar(level);
		session = session.again();
		session.run("click icon-walk-in", "wait 3");
		Assert.Equal(expected, order());
		session.noErrors();
	}

	static void wearEach(List<GameObject> costumes, string character)
	{
		Transform root = Player.find(character).transform;
		foreach (GameObject costume in costumes)
		{
			// Each costume is worn alone and placed after one frame of Game.frameTime. Pieces are
			// gathered from the whole scene, so any leftover piece from the last costume would
			// break the count.
			AccessoryManager.script.removeAlleItems(false);
			AccessoryManager.script.addItem(costume);
			Player.frame(Game.frameTime);
			// A multi-part costume expects one piece per entry in prefabAccessories, and a free
			// costume one per CostumePart among its children. Anything else expects one piece.
			int expected = costume.GetComponent<AccessoryMultiple>() != null ? costume.GetComponent<AccessoryMultiple>().prefabAccessories.Count
				: costume.GetComponent<AccessoryFree>() != null ? costume.GetComponentsInChildren<CostumePart>().Length : 1;
			List<Transform> pieces = active<AccessoryHead>().Concat(active<AccessoryLeg>()).Concat(active<CostumePart>()).Select(go => go.transform).ToList();
			Assert.Equal(expected, pieces.Count);
			// Each piece must hang from a parent whose name starts with "acc-" and lie under the
			// named character.
			Assert.All(pieces, piece => Assert.True(piece.parent.name.StartsWith("acc-") && under(piece, root), character + " " + costume.name + " " + piece.name));
		}
		AccessoryManager.script.removeAlleItems();
	}

	[Fact]
	public void costumePathsPerCharacterName()
	{
		Session session = Session.started();
		// The same prefab lists are worn on the level characters ("daddy", "horse") and the
		// closet's animation characters, so each naming of a character must resolve.
		wearEach(AccessoryManager.script.prefabDaddyAccesories, "daddy");
		session.run("click icon-walk-in", "wait 3");
		wearEach(AccessoryManager.script.prefabDaddyAccesories, "animation-daddy");
		session.run("click character-selector", "wait 2");
		wearEach(AccessoryManager.script.prefabHorseAccesories, "animation-horse");
		session.run("click icon-close", "wait 3");
		wearEach(AccessoryManager.script.prefabHorseAccesories, "horse");
		session.noErrors();
	}

	[Theory]
	[InlineData("daddy_top_hat", "horse_saddle", "level_1", "daddy_top_hat", "horse_saddle")]
	[InlineData("daddy_top_hat", "horse_saddle", "level_2", "horse_saddle", "daddy_top_hat")]
	[InlineData("empty", "horse_saddle", "level_1", null, "horse_saddle")]
	[InlineData("daddy_gone", "", "level_1", null, null)]
	public void savedItemsPerCharacter(string daddy, string horse, string last, string wornFirst, string wornOther)
	{
		Session session = Session.started();
		own("daddy_top_hat", "horse_saddle");
		PlayerPrefs.SetString("settings-acc-char0", daddy);
		PlayerPrefs.SetString("settings-acc-char1", horse);
		ManagerTransition.script.setLastUsedChar(last);
		session = session.again();
		// The last level chooses the first character: level_1 wears the daddy's saved item,
		// level_2 the horse's. "empty", an unknown name like "daddy_gone" and "" all leave nothing
		// worn.
		Assert.Equal(wornFirst == null ? new string[0] : new[] { wornFirst }, worn());

		Chars first = AccessoryManager.script.getCharId();
		AccessoryManager.script.setChar(first == Chars.DADDY ? Chars.HORSE : Chars.DADDY);
		Assert.Equal(wornOther == null ? new string[0] : new[] { wornOther }, worn());
		// After switching, the first character's key is rewritten to its worn item or "empty", so
		// the "daddy_gone" row ends as "empty". The suffix is the enum value, and these rows pass
		// only with DADDY as 0 and HORSE as 1.
		Assert.Equal(wornFirst ?? "empty", PlayerPrefs.GetString("settings-acc-char" + (int)first));
		session.noErrors();
	}
}
