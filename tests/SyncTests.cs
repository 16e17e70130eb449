/*
 * Checks syncing between local saves and the servers.txt file that plays the cloud, plus score
 * submission, friend lines, the score menu, conflict rules, table serialization and the
 * achievement id maps. Many tests run once with the default device (null) and once with the amazon
 * device string, because the two cases log under different plugin prefixes and use different score
 * ids and scales. servers.txt is seeded with friend and score lines through Session.newPrefs and
 * is read back by cloud() after the game has run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SyncTests
{
	/// <summary>
	/// board1 is the level_1 leaderboard id on the default device; levelAndAchievementIdMaps checks
	/// that getLevelId("level_1") returns it.
	/// </summary>
	const string amazon = "Amazon KFTT";
	const string board1 = "CgkIzNvK4_4MEAIQAQ";

	static string cloud(Session session)
	{
		return File.ReadAllText(session.servers);
	}

	/// <summary>
	/// Taps every 0.4 seconds until the character dies, then waits in one-second steps until it
	/// lies still. The limit of 30 on each loop keeps a run that never ends from hanging the test.
	/// The screen must be in in-game-end mode at the end.
	/// </summary>
	static void runToTheEnd(Session session)
	{
		session.run("wait 4");
		for (int taps = 0; taps < 30 && !Character.script.getHasDied(); taps++)
		{
			session.run("tap", "wait 0.4");
		}
		for (int seconds = 0; seconds < 30 && !Character.script.getIsLyingStill(); seconds++)
		{
			session.run("wait 1");
		}
		session.run("wait 0.5");
		Assert.Contains("mode: in-game-end", session.show());
	}

	static List<LineFriend> friendLines()
	{
		// Skips scene objects without a LineFriend and friend lines that are inactive in the
		// hierarchy.
		return Player.sceneObjects.Select(go => go.GetComponent<LineFriend>()).Where(line => line != null && line.gameObject.activeInHierarchy).ToList();
	}

	[Theory]
	[InlineData(null)]
	[InlineData(amazon)]
	public void secondDeviceMergesTheCloud(string device)
	{
		// The second prefs file shares the first file's folder, so both devices read and write the
		// same servers.txt cloud. Each prefs line holds a type letter, a key and a value.
		string first = Session.newPrefs(), second = Path.Combine(Path.GetDirectoryName(first), "second.prefs");
		File.WriteAllLines(first, new[] { "f highscore_level_1 12.5", "i gifts_regular 9", "i purchase_no_ads 1", "i p_daddy_tuxedo 1" });
		File.WriteAllLines(second, new[] { "f highscore_level_1 3", "i gifts_golden 5", "i has_played_before 1" });
		// The first device runs and quits. The second then starts on its own prefs and must merge
		// in the first device's values. The higher highscore wins (12.5 over 3), the gift counts
		// and purchase flags carry over, and the local golden count of 5 ends up in the cloud with
		// the "i" marker.
		Session.started(device: device, prefs: first).game.run("quit");
		Session session = Session.started(device: device, prefs: second);
		Assert.Contains("line-record(Clone)/text: 12.50 M", session.show());
		Assert.True(PlayerPrefs.GetInt("gifts_regular") >= 9);
		Assert.Equal(5, PlayerPrefs.GetInt("gifts_golden"));
		Assert.Equal(1, PlayerPrefs.GetInt("purchase_no_ads"));
		Assert.True(GiftManager.getInstance().doesUserHave("daddy_tuxedo"));
		Assert.Contains("gifts_golden:5i;", cloud(session));
		session.noErrors();
	}

	[Theory]
	[InlineData(null)]
	[InlineData(amazon)]
	public void runSubmitsHighscoreAndUnlocksAchievements(string device)
	{
		// Five friends each hold -10000 on board1 and -100000 on level_1, so any finished run
		// beats all five and unlocks the five-friend achievement.
		string[] friends = Enumerable.Range(0, 5).SelectMany(i => new[] { "friend f" + i + " F" + i, "score " + board1 + " f" + i + " -10000", "score level_1 f" + i + " -100000" }).ToArray();
		// The session is created without being started because runToTheEnd does the first
		// four-second wait itself.
		Session session = new Session(device: device, prefs: Session.newPrefs(friends));
		runToTheEnd(session);
		float record = PlayerPrefs.GetFloat("highscore_level_1");
		Assert.Equal(Score.script.getRawScore(), record);
		Assert.Equal(record, PlayerPrefs.GetFloat("highscore_level_1_previous"));
		// The submitted score is the record times 100 on the default device and times 1000 on the
		// other, rounded to a whole number. For example, a record of 12.5 becomes 1250 on board1
		// and 12500 on level_1.
		Assert.Contains("score " + (device == null ? board1 : "level_1") + " me " + Convert.ToInt64(record * (device == null ? 100 : 1000)), cloud(session));
		Assert.True(session.logged(device == null ? "Google Play: achievement unlocked CgkIzNvK4_4MEAIQFA" : "GameCircle: achievement unlocked level_1_5_friend_beaten"));
		// Waits until Time.time reaches about 22 seconds, but always at least one second. For
		// example, with Time.time at 15.3 it waits (int)6.7 = 6 seconds, then restarts the level.
		session.run("wait " + Math.Max(1, (int)(22f - Time.time)), "click icon-restart", "wait 1");
		// Formatting with the invariant culture keeps the decimal point as "." whatever the
		// machine's locale, matching the cloud text.
		Assert.Contains("highscore_level_1:" + record.ToString(CultureInfo.InvariantCulture) + "f;", cloud(session));
		session.noErrors();
	}

	[Theory]
	[InlineData(null)]
	[InlineData(amazon)]
	public void friendsLinesShowTheirScores(string device)
	{
		// Scores follow the same scales: ann's 1234 on board1 and 12340 on level_1 both show as
		// 12.34 M.
		Session session = Session.started(device: device, prefs: Session.newPrefs("friend ann Ann", "friend bob Bob", "score " + board1 + " ann 1234", "score " + board1 + " bob 4567", "score level_1 ann 12340", "score level_1 bob 45670"));
		string screen = session.show();
		Assert.Contains("line-friend(Clone)/text: 12.34 M", screen);
		Assert.Contains("line-friend(Clone)/text: 45.67 M", screen);
		if (device == null)
		{
			// Only on the default device is each friend line's sprite named after the friend id.
			// The names are sorted because the test does not check display order.
			Assert.Equal(new[] { "ann", "bob" }, friendLines().Select(line => line.spriteRenderer.sprite.name).OrderBy(name => name));
		}
		session.noErrors();
	}

	[Theory]
	[InlineData(null, "Google Play: ")]
	[InlineData(amazon, "GameCircle: ")]
	public void scoreMenuOpensLeaderboardAndAchievements(string device, string plugin)
	{
		Session session = Session.started(device: device);
		session.run("click icon-score", "wait 1");
		Assert.Contains("icon-highscore, icon-achievements", session.show());
		// Opens the leaderboard, reopens the menu and opens achievements. Each click must log its
		// plugin call, and the menu must be closed afterwards.
		session.run("click icon-highscore", "wait 1", "click icon-score", "wait 1", "click icon-achievements", "wait 1");
		Assert.True(session.logged(plugin + "leaderboards"));
		Assert.True(session.logged(plugin + "achievements"));
		Assert.DoesNotContain("icon-highscore", session.show());
		session.noErrors();
	}

	[Theory]
	[InlineData("highscore_level_2", 3f, null, 3f)]
	[InlineData("highscore_level_2", null, 4f, 4f)]
	[InlineData("highscore_level_2", 5f, 2f, 5f)]
	[InlineData("highscore_level_2", 2f, 5f, 5f)]
	[InlineData("highscore_level_2", null, null, 0f)]
	[InlineData("level_2_falls", 7, null, 7)]
	[InlineData("level_2_falls", null, 8, 8)]
	[InlineData("level_2_falls", 2, 6, 6)]
	[InlineData("gifts_regular_used", 9, 3, 9)]
	[InlineData("purchase_no_ads", true, false, true)]
	[InlineData("purchase_no_ads", false, true, true)]
	[InlineData("purchase_no_ads", null, null, false)]
	[InlineData("p_daddy_tuxedo", 1, null, true)]
	[InlineData("p_daddy_tuxedo", 0, 1, true)]
	[InlineData("p_daddy_tuxedo", 0, null, false)]
	[InlineData("p_daddy_tuxedo", true, 0, true)]
	public void conflictRules(string key, object cloudValue, object localValue, object expected)
	{
		// Each row passes key, cloud value, local value and the expected result. A null local
		// value leaves the key unset before the rule resolves the conflict.
		Session.started();
		AbstractSaveDataSystem system = SaveDataManager.getInstance();
		// xUnit passes 7 and 2 as int and 5f as float, so the local value's runtime type decides
		// which setter stores it.
		if (localValue is float f)
		{
			system.setFloat(key, f);
		}
		else if (localValue is int i)
		{
			system.setInt(key, i);
		}
		else if (localValue is bool b)
		{
			system.setBoolean(key, b);
		}
		// ConflictData takes the local value before the cloud value, the reverse of the row order.
		system.rules.getRule(new ConflictData(key, localValue, cloudValue)).saveResolvedValue(new ConflictData(key, localValue, cloudValue), system);
		// The expected value's type picks the getter, so the boxed result compares equal only when
		// its type matches too. The p_daddy_tuxedo rows give ints but are read back as booleans.
		object stored = expected is float ? system.getFloat(key) : expected is int ? system.getInt(key) : (object)system.getBoolean(key);
		Assert.Equal(expected, stored);
	}

	[Fact]
	public void ruleLookupAndUnusedRules()
	{
		Session.started();
		ResolveConflictRules rules = SaveDataManager.getInstance().rules;
		// Both highscore keys resolve to the same rule instance. The gifts_golden_used and p_ keys
		// get int and boolean rules, and settings-last-level has no rule at all.
		Assert.Same(rules.getRuleByKey("highscore_level_1"), rules.getRuleByKey("highscore_level_1_previous"));
		Assert.IsType<RuleIntHighOverLow>(rules.getRuleByKey("gifts_golden_used"));
		Assert.IsType<RuleTrueOverFalse>(rules.getRuleByKey("p_horse_saddle"));
		Assert.Null(rules.getRuleByKey("settings-last-level"));
		AbstractSaveDataSystem system = SaveDataManager.getInstance();
		system.setInt("count", 10);
		// RuleIgnore keeps the local 10 over the cloud 20. RuleCount keeps 4 from (4, 3) and falls
		// back to 6 when the local value is null.
		new RuleIgnore("count").saveResolvedValue(new ConflictData("count", 10, 20), system);
		Assert.Equal(10, system.getInt("count"));
		new RuleCount("count").saveResolvedValue(new ConflictData("count", 4, 3), system);
		Assert.Equal(4, system.getInt("count"));
		new RuleCount("count").saveResolvedValue(new ConflictData("count", null, 6), system);
		Assert.Equal(6, system.getInt("count"));
	}

	[Fact]
	public void serializedTableRoundTripsWithTypeMarkers()
	{
		Session.started();
		HastableSerializeAble table = new HastableSerializeAble();
		table.set("hs", 12.25f);
		table.set("n", 3);
		table.set("yes", true);
		table.set("no", false);
		// Setting "n" again replaces 3, so only n:4i is serialized. Each value ends with a type
		// marker (f, i, b or s) and each pair with ";". The order is not fixed, so the pairs are
		// compared after an ordinal sort.
		table.set("n", 4);
		table.set("s", "text");
		string text = table.getSerialized();
		Assert.Equal(new[] { "hs:12.25f", "n:4i", "no:fb", "s:texts", "yes:tb" }, text.Split(';', StringSplitOptions.RemoveEmptyEntries).OrderBy(pair => pair, StringComparer.Ordinal));
		HastableSerializeAble back = new HastableSerializeAble();
		// Entries with no colon, with two colons, or with an unknown marker are appended. The
		// valid pairs still load, and get() returns null for "odd" and for missing keys. The count
		// of 6 is one more than the five valid keys.
		back.setSerialized(text + "broken;a:b:c;odd:7x;");
		Assert.Equal(12.25f, back.get("hs"));
		Assert.Equal(4, back.get("n"));
		Assert.Equal(true, back.get("yes"));
		Assert.Equal(false, back.get("no"));
		Assert.Equal("text", back.get("s"));
		Assert.Null(back.get("odd"));
		Assert.Null(back.get("missing"));
		Assert.Equal(6, back.data.Count);
	}

	[Theory]
	[InlineData(true, 5f, 7f, 7f)]
	[InlineData(true, 5f, 3f, 5f)]
	[InlineData(true, 0f, 3f, 3f)]
	[InlineData(true, -2f, -5f, -5f)]
	[InlineData(false, 5f, 3f, 3f)]
	[InlineData(false, 5f, 7f, 5f)]
	[InlineData(false, 0f, 7f, 7f)]
	public void ifHigherIfLower(bool higher, float current, float value, float expected)
	{
		// The ProjectWest platform gets the desktop save system. The int key takes the truncated
		// values and is expected to follow the float key.
		Session.started(platform: "ProjectWest");
		AbstractSaveDataSystem system = SaveDataManager.getInstance();
		Assert.IsType<SaveDataSystemDekstop>(system);
		system.setFloat("f", current);
		system.setInt("i", (int)current);
		if (higher)
		{
			// With a current value of 0, setFloatIfLower still stores 7 (the 0f, 7f row), so a
			// lower-only write can raise a zero.
			system.setFloatIfHigher("f", value);
			system.setIntIfHigher("i", (int)value);
		}
		else
		{
			system.setFloatIfLower("f", value);
			system.setIntIfLower("i", (int)value);
		}
		Assert.Equal(expected, system.getFloat("f"));
		Assert.Equal((int)expected, system.getInt("i"));
	}

	[Fact]
	public void levelAndAchievementIdMaps()
	{
		Session.started();
		ProgressionManagerAbstract progression = ProgressionManager.getInstance();
		// Known names map to platform ids, while unknown names such as walk_in_closet come back
		// unchanged. Progress reads back as reported, and an unreported achievement reads 0.
		progression.reportAchievementProgress("level_1_saved_it", 100);
		Assert.Equal(100d, progression.getAchievementProgress("level_1_saved_it"));
		Assert.Equal(board1, progression.getLevelId("level_1"));
		Assert.Equal("CgkIzNvK4_4MEAIQHA", progression.getLevelId("level_2"));
		Assert.Equal("CgkIzNvK4_4MEAIQBA", progression.getAchievementId("level_1_saved_it"));
		Assert.Equal("CgkIzNvK4_4MEAIQFA", progression.getAchievementId("level_1_5_friend_beaten"));
		Assert.Equal("CgkIzNvK4_4MEAIQIg", progression.getAchievementId("level_2_300_club"));
		Assert.Equal("walk_in_closet", progression.getLevelId("walk_in_closet"));
		Assert.Equal("level_2_10_splits", progression.getAchievementId("level_2_10_splits"));
		progression.reportAchievementProgress("level_1_500_falls", 100);
		Assert.Equal(100d, progression.getAchievementProgress("level_1_500_falls"));
		Assert.Equal(0d, progression.getAchievementProgress("level_1_20_meter"));
	}

	[Fact]
	public void achievementRules()
	{
		// On the amazon device the logged achievement ids are the plain names, so the test can
		// search the log for them directly.
		Session session = Session.started(device: amazon);
		AchievementCalculator.setLevel("level_2");
		// An 85 m run on level_2 unlocks the 20 and 80 meter achievements but not 100 club. Three
		// 55 m runs on level_1 unlock the 50 meter and the x3 achievements, but not the x5 one or
		// 80 meter.
		AchievementCalculator.getInstance().submitDistance(85f);
		AchievementCalculator.setLevel("level_1");
		AchievementCalculatorAbstract daddy = AchievementCalculator.getInstance();
		for (int i = 0; i < 3; i++)
		{
			daddy.submitDistance(55f);
		}
		// Falls start from 90 here, and the following submissions bring them to 100, which unlocks
		// 100 falls but not 250. The ten 1 m runs and ten splits unlock the under-10-meters x10
		// and 10 splits achievements.
		SaveDataManager.getInstance().setInt("level_1_falls", 90);
		for (int i = 0; i < 10; i++)
		{
			daddy.submitDistance(1f);
			daddy.submitSplit();
		}
		daddy.submitDistance(1f, true);
		daddy.submitSavedIt();
		Assert.Equal(100, PlayerPrefs.GetInt("level_1_falls"));
		Assert.Equal(10, PlayerPrefs.GetInt("level_1_splits"));
		foreach (string id in new[] { "level_2_20_meter", "level_2_80_meter", "level_1_50_meter", "level_1_more_than_50_meters_x3", "level_1_less_than_10_meters_x10", "level_1_100_falls", "level_1_10_splits", "level_1_saved_it" })
		{
			Assert.True(session.logged("achievement unlocked " + id), id);
		}
		foreach (string id in new[] { "level_2_100_club", "level_1_80_meter", "level_1_more_than_50_meters_x5", "level_1_250_falls" })
		{
			Assert.False(session.logged("achievement unlocked " + id), id);
		}
	}
}
