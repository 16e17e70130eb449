/*
 * Tests the gift-pack feature end to end. Each test writes a prefs file, starts a scripted Session
 * on it, and drives taps, drags and waits through session.run. It then checks scene objects, saved
 * PlayerPrefs values and the text dump from session.show(). The helpers build on each other:
 * owned() produces costume-ownership lines, prefs() writes them after a has_played_before line so
 * the session starts as a returning player, and moreGifts() opens the gift screen on the tier-ads
 * offer. The static costumes list is the pool that the golden-pack and everything-owned cases are
 * measured against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Billing;
using UnityEngine;
using Xunit;

public class GiftTests
{
	/// <summary>
	/// Eight costume ids, four with each character prefix. The count of eight matches owned(8),
	/// gifts_golden_used 8 and the 8 available items asserted below.
	/// </summary>
	static readonly string[] costumes = { "daddy_top_hat", "daddy_garter", "daddy_tuxedo", "daddy_striped_socks", "horse_unicorn_horn", "horse_leg_warmer", "horse_saddle", "horse_golden_shoes" };

	/// <summary>
	/// Lines use the prefs-file form "type key value", where "i" marks an int. The
	/// has_played_before line is always put first, ahead of the caller's lines.
	/// </summary>
	static string prefs(params string[] lines)
	{
		string path = Session.newPrefs();
		File.WriteAllLines(path, lines.Prepend("i has_played_before 1"));
		return path;
	}

	/// <summary>
	/// owned(2, "i gifts_regular 3") yields "i p_daddy_top_hat 1", "i p_daddy_garter 1" and then
	/// the extra line, so ownership always fills the costume list from its start.
	/// </summary>
	static string[] owned(int count, params string[] more)
	{
		return costumes.Take(count).Select(id => "i p_" + id + " 1").Concat(more).ToArray();
	}

	/// <summary>
	/// With prefs() alone the player has no packs, and the assert makes every caller start from the
	/// screen that offers the ad tier.
	/// </summary>
	static Session moreGifts()
	{
		Session session = Session.started(prefs: prefs());
		session.run("click icon-gift", "wait 3");
		Assert.Contains("tier-ads", session.show());
		return session;
	}

	/// <summary>
	/// Re-read from the GiftManager singleton on every access, so it reflects the session that is
	/// current at that moment.
	/// </summary>
	static int packs
	{
		get { return GiftManager.getInstance().getNumberOfAvailableGifts(); }
	}

	/// <summary>
	/// Reads the private static "invocations" collection of UnityEngine.Engine by reflection and
	/// looks for an entry whose owner field is the same object reference and whose method name
	/// matches. It returns false when nothing is queued.
	/// </summary>
	static bool invoking(MonoBehaviour owner, string method)
	{
		Type engine = typeof(MonoBehaviour).Assembly.GetType("UnityEngine.Engine");
		foreach (object call in (IEnumerable)engine.GetField("invocations", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
		{
			if (call.GetType().GetField("owner").GetValue(call) == (object)owner && (string)call.GetType().GetField("method").GetValue(call) == method)
			{
				return true;
			}
		}
		return false;
	}

	[Fact]
	public void goldenPackGivesSavedCostumeWornByItsCharacter()
	{
		Session session = Session.started();
		session.run("click icon-gift", "wait 3", "drag 0 300 gift-golden(Clone)", "wait 1");
		string id = Player.find("gift-golden(Clone)").GetComponent<GiftUnwrapable>().getGiftId();
		Accessory worn = AccessoryManager.script.getItems().Single().GetComponent<Accessory>();
		Assert.Equal(id, worn.serverId);
		Assert.Equal(1, PlayerPrefs.GetInt("p_" + id));
		Assert.Contains("text-title: " + worn.headline.ToUpper(), session.show());
		GameObject puppet = Player.find(worn.forChar == Chars.DADDY ? "animation-daddy" : "animation-horse");
		Assert.Contains(puppet.GetComponentsInChildren<Accessory>(), acc => acc.serverId == id);
		Assert.Equal(0, GiftManager.getInstance().GetAvailableGiftsGolden());
		session.noErrors();
	}

	[Fact]
	public void regularPackMayBeEmptyAndBlowsUp()
	{
		Session session = Session.started(prefs: prefs("i gifts_regular 1"));
		session.run("click icon-gift", "wait 3");
		// The component is captured before unwrapping so the later checks can still reach the gift
		// after its object is deactivated.
		GiftUnwrapable gift = Player.find("gift-regular(Clone)").GetComponent<GiftUnwrapable>();
		session.run("drag 0 300 gift-regular(Clone)", "wait 1");
		Assert.Equal("empty-gift", gift.getGiftId());
		Assert.False(gift.transform.Find("gift-case").GetComponent<Renderer>().enabled);
		session.run("wait 1");
		Assert.False(gift.gameObject.activeSelf);
		// None of the eight costumes is owned, so all eight remain available.
		Assert.Equal(8, GiftManager.getInstance().getAvailableItems());
		Assert.Equal(1, PlayerPrefs.GetInt("gifts_regular_used"));
		Assert.Contains("tier-ads", session.show());
		session.noErrors();
	}

	[Fact]
	public void everythingOwnedSaysSoAndStopsPackTimer()
	{
		Session session = Session.started(prefs: prefs(owned(8, "i gifts_regular 3")));
		Assert.True(invoking(PackIntervalRewarder.script, "reward"));
		session.run("click icon-gift", "wait 3");
		Assert.Contains("YOU HAVE IT ALL", session.show());
		Assert.False(invoking(PackIntervalRewarder.script, "reward"));
		Assert.Null(Player.find("gift-regular(Clone)"));
		Assert.Equal(3, packs);
		session.noErrors();
	}

	[Fact]
	public void videoAdTierGivesFivePacks()
	{
		Session session = moreGifts();
		session.run("click tier-ads", "wait 1");
		Assert.True(session.logged("Unity Ads: video Finished"));
		Assert.Equal(5, packs);
		Assert.Equal(5, PlayerPrefs.GetInt("gifts_regular"));
		Assert.DoesNotContain("tier-ads", session.show());
		session.noErrors();
	}

	[Fact]
	public void packTierGivesOnlyWhenPaid()
	{
		Session session = moreGifts();
		session.run("click tier-1", "wait 1");
		Assert.True(session.logged("billing: purchase packs_1 unpaid"));
		Assert.Equal(0, packs);
		try
		{
			Store.SetPaid("packs_1");
			session.run("click tier-1", "wait 1");
			Assert.Equal(1, GiftManager.getInstance().GetAvailableGiftsGolden());
			Assert.True(session.logged("billing: consume packs_1"));
			Assert.False(Shop.getInstance().owns("packs_1"));
			Assert.False(Store.Purchase("packs_1"));
		}
		finally
		{
			// Runs even when an assert fails, so the paid flag on packs_1 does not carry into
			// other tests.
			Store.Consume("packs_1");
		}
		session.noErrors();
	}

	[Fact]
	public void facebookTierGivesItsPackOnce()
	{
		Session session = moreGifts();
		session.run("click tier-facebook", "wait 1", "click yes", "wait 1");
		Assert.True(session.logged("facebook.com/dialog/feed"));
		Assert.Equal("yes", PlayerPrefs.GetString("facebookPackGiven"));
		Assert.Equal(1, packs);
		session.run("drag 0 300 gift-regular(Clone)", "wait 3", "tap", "wait 3");
		string screen = session.show();
		Assert.Contains("tier-1", screen);
		Assert.DoesNotContain("tier-facebook", screen);
		Assert.Equal(0, packs);
		session.noErrors();
	}

	[Theory]
	[InlineData(0, 0, "EVERYTHING_UNWRAPPED")]
	[InlineData(0, 2, "READY_TO_UNWRAP")]
	[InlineData(8, 0, "YOU_HAVE_IT_ALL")]
	public void statusFollowsPacksAndOwned(int count, int regular, string status)
	{
		Assert.Equal(GiftManager.INITIATING, new GiftManager().getStatus());
		Session.started(prefs: prefs(owned(count, "i gifts_regular " + regular)));
		Assert.Equal(status, GiftManager.getInstance().getStatus());
	}

	[Theory]
	[InlineData(0.2f, 1f, 0.2f)]
	[InlineData(0.05f, 3f, 0.15f)]
	[InlineData(0.2f, 10f, 1f)]
	public void chanceGrowsWithLuckUpToCertain(float chance, float luck, float expected)
	{
		Assert.Equal(expected, new Gift("x", chance, 1f).getChanceWithLuck(luck), 5);
	}

	[Theory]
	[InlineData(20f, 1, 1, 1)]
	[InlineData(0f, 30, 1, 29)]
	public void regularOddsUseSavedLuck(float luck, int regular, int least, int most)
	{
		Session.started(prefs: prefs("f luck " + luck, "i gifts_regular " + regular));
		// Empty draws are detected by reference equality with the manager's shared empty gift.
		int given = Enumerable.Range(0, regular).Count(i => GiftManager.getInstance().getGift() != GiftManager.getInstance().getEmptyGift());
		Assert.InRange(given, least, most);
		Assert.Equal(regular, PlayerPrefs.GetInt("gifts_regular_used"));
	}

	[Fact]
	public void goldenPacksAlwaysGiveCostumes()
	{
		Session.started(prefs: prefs("i gifts_golden 8", "i gifts_regular 1"));
		List<string> given = Enumerable.Range(0, 8).Select(i => GiftManager.getInstance().getGift().id).ToList();
		Assert.Equal(costumes.OrderBy(id => id), given.OrderBy(id => id));
		Assert.All(costumes, id => Assert.Equal(1, PlayerPrefs.GetInt("p_" + id)));
		Assert.Equal(8, PlayerPrefs.GetInt("gifts_golden_used"));
		Assert.Equal(1, packs);
		Assert.Equal(GiftManager.YOU_HAVE_IT_ALL, GiftManager.getInstance().getStatus());
	}

	[Theory]
	[InlineData("gifts_regular", 2, 5, 5, 0)]
	[InlineData("gifts_golden", 3, 1, 3, 2)]
	public void packsCountAgainstUsed(string key, int given, int used, int saved, int available)
	{
		Session.started(prefs: prefs("i " + key + " " + given, "i " + key + "_used " + used));
		Assert.Equal(saved, PlayerPrefs.GetInt(key));
		Assert.Equal(available, packs);
	}

	[Fact]
	public void firstStartGrantsPacksOnce()
	{
		Session session = Session.started();
		Assert.Equal(1, PlayerPrefs.GetInt("has_played_before"));
		Assert.Equal(1, PlayerPrefs.GetInt("gifts_golden"));
		Assert.Equal(4, PlayerPrefs.GetInt("gifts_regular"));
		session.again();
		Assert.Equal(1, GiftManager.getInstance().GetAvailableGiftsGolden());
		Assert.Equal(5, packs);
	}

	[Theory]
	[InlineData(93, "98")]
	[InlineData(94, "99")]
	[InlineData(200, "99")]
	public void giftIconCountStopsAt99(int give, string text)
	{
		Session session = Session.started();
		GiftManager.getInstance().giveGiftsRegular(give);
		session.run("wait 0.5");
		// A newline is appended to the dump so the match also works when the notification line is
		// the last line.
		Assert.Contains("notification/text: " + text + "\n", session.show() + "\n");
		Assert.Equal(5 + give, packs);
	}
}
