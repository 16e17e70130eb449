/*
 * Tests single runs of the walking game: starting a level from a crafted prefs file, tapping until
 * the character falls, and checking what the run leaves behind. That covers the score display,
 * highscore and previous-score lines, attempt and fall counters, gift drops, recording, video-ad
 * rewards with their daily cap, achievement unlocks and date strings in a non-invariant culture.
 * at() builds the prefs file and starts the session. fall() taps until death and then steps frames
 * until the body rests. walk() advances the character without tapping. dropped() totals the drop
 * counts from analytics log lines. Every run-based test depends on fall() or walk() finishing
 * inside their loop limits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class RunTests
{
	/// <summary>
	/// Identifier placed in the "score" server lines that scoreLines builds for its friend rows.
	/// </summary>
	const string board1 = "CgkIzNvK4_4MEAIQAQ";

	/// <summary>
	/// Prefs are written as one string with '|' between lines, which is then split into lines, and
	/// TODAY and YESTERDAY are replaced by day strings. For example, at("level_1", "f
	/// highscore_level_1 50") writes "s settings-last-level level_1" followed by "f
	/// highscore_level_1 50". The optional server lines go to Session.newPrefs.
	/// </summary>
	static Session at(string level, string prefs = "", string platform = "Android", string device = null, params string[] servers)
	{
		string file = Session.newPrefs(servers);
		File.WriteAllText(file, ("s settings-last-level " + level + "|" + prefs).Replace("|", "\n").Replace("TODAY", day(0)).Replace("YESTERDAY", day(-1)) + "\n");
		return Session.started(platform, device, 1, file);
	}

	/// <summary>
	/// Uses the invariant culture's short date format so the result doesn't depend on the machine
	/// running the tests. Only datesWithDashesInTheDeviceCulture changes the current culture.
	/// </summary>
	static string day(int offset)
	{
		return DateTime.Today.AddDays(offset).ToString("d", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Taps every 0.4 s, at most 60 times, until the character has died. It then steps single
	/// frames, at most 1800, until the body lies still. The final assert makes a run that never
	/// settles fail here rather than in a later check.
	/// </summary>
	static void fall(Session session)
	{
		for (int taps = 0; taps < 60 && !Character.script.getHasDied(); taps++)
		{
			session.run("tap", "wait 0.4");
		}
		for (int frames = 0; frames < 1800 && !Character.script.getIsLyingStill(); frames++)
		{
			session.game.wait(Game.frameTime);
		}
		Assert.True(Character.script.getIsLyingStill());
	}

	/// <summary>
	/// Moves the root transform 0.1 along x per frame instead of tapping, so the character travels
	/// a set distance without falling.
	/// </summary>
	static void walk(Session session, float meters)
	{
		Transform root = Character.script.transform;
		for (float moved = 0f; moved < meters; moved += 0.1f)
		{
			root.position += new Vector3(0.1f, 0f, 0f);
			session.game.wait(Game.frameTime);
		}
	}

	/// <summary>
	/// Sums the last space-separated number of each matching analytics line, so "analytics:
	/// gifts:drop 3" adds 3. The default prefix also matches golden lines, while "gifts:drop " with
	/// a trailing space matches only regular ones.
	/// </summary>
	static int dropped(Session session, string kind = "gifts:drop")
	{
		return session.log.Where(line => line.StartsWith("analytics: " + kind)).Sum(line => int.Parse(line.Split(' ').Last()));
	}

	static bool sounding(string name)
	{
		// The pattern match yields false when the entry is not a List<AudioSource>; otherwise the
		// method reports whether any of its sources is playing.
		return SoundEffects.script._idToSound[name] is List<AudioSource> sources && sources.Exists(source => source.isPlaying);
	}

	static FallMessage fallMessage()
	{
		return Player.find("fall-message").GetComponent<FallMessage>();
	}

	/// <summary>
	/// Rounds to two decimals and always prints two, so 10.5 becomes "10.50" whatever the machine's
	/// culture.
	/// </summary>
	static string meters(float value)
	{
		return string.Format(CultureInfo.InvariantCulture, "{0:0.00}", Math.Round(value, 2));
	}

	[Theory]
	[InlineData("level_1")]
	[InlineData("level_2")]
	public void runEndsInFallWithGameEnd(string level)
	{
		Session session = at(level);
		string screen = session.show();
		Assert.Contains("attempts/text-attempt: AND HIS 1ST FALL", screen);
		Assert.Contains("start-hint/text: TAP TO WALK", screen);
		Assert.Contains("line-distance(Clone)/text: 10.00 M", screen);
		session.run("tap", "wait 0.2");
		Assert.Contains("mode: in-game\n", session.show());
		fall(session);
		session.run("wait 1.3");
		Assert.NotEqual(0f, Mathf.Round(Player.find("icon-restart").transform.localEulerAngles.z));
		screen = session.show();
		float score = Score.script.getRawScore();
		Assert.Contains("mode: in-game-end", screen);
		Assert.Contains("container/text-score: " + meters(score) + " M", screen);
		Assert.NotNull(Player.find("game-end"));
		Assert.Equal(Math.Max(0f, score), PlayerPrefs.GetFloat("highscore_" + level));
		Assert.Equal(score, PlayerPrefs.GetFloat("highscore_" + level + "_previous"));
		if (level == "level_1")
		{
			Assert.Equal(1, PlayerPrefs.GetInt("level_1_falls"));
			// A level_1 fall counts exactly once, and in exactly one of the three fall classes.
			Assert.Equal(1, PlayerPrefs.GetInt("level_1_splits") + PlayerPrefs.GetInt("level_1_falls_forward") + PlayerPrefs.GetInt("level_1_falls_backward"));
		}
		session.noErrors();
	}

	[Fact]
	public void newRecordShowsHighscoreAndNextRunItsLine()
	{
		Session session = at("level_1", "f highscore_level_1 0.2");
		Assert.Contains("line-record(Clone)/text: 0.20 M", session.show());
		fall(session);
		float score = Score.script.getRawScore(), lying = Character.script.body.position.y;
		Assert.True(Score.script.wasHighscore());
		session.run("wait 4");
		string screen = session.show();
		Assert.Contains("highscore/text-record: " + meters(score) + " m", screen);
		Assert.Contains(Player.sceneObjects, go => go.name.StartsWith("confetti") && go.activeInHierarchy);
		Assert.True(Character.script.body.position.y > lying + 1f);
		Assert.Equal(score, PlayerPrefs.GetFloat("highscore_level_1"));
		session.run("click icon-restart", "wait 1.5");
		screen = session.show();
		Assert.Contains("line-record(Clone)/text: " + meters(score) + " M", screen);
		Assert.Contains("container/text-record: " + meters(score) + " M", screen);
		Assert.DoesNotContain("line-previous", screen);
		LineRecord line = Player.sceneObjects.Select(go => go.GetComponent<LineRecord>()).First(found => found != null && found.gameObject.activeInHierarchy);
		Assert.Equal(Character.script.getCharacterStartDistanceX() + score + 0.15f, line.transform.position.x, 3);
		session.noErrors();
	}

	[Fact]
	public void restartReloadsCountsAttemptAndIsRefused()
	{
		Session session = Session.started();
		session.run("click icon-restart", "wait 0.1", "click icon-restart");
		Assert.True(sounding("click-no"));
		session.run("wait 1.5");
		Assert.Contains("AND HIS 2ND FALL", session.show());
		Assert.Equal(2, PlayerPrefs.GetInt("attempt"));
		session.run("tap", "wait 0.4", "tap", "wait 0.2");
		Character walker = Character.script;
		Assert.True(Score.script.getRawScore() > 0f && !walker.getHasDied());
		session.run("click icon-restart");
		Assert.True(sounding("click-no"));
		session.run("wait 1.5");
		Assert.Same(walker, Character.script);
		Assert.Equal(2, PlayerPrefs.GetInt("attempt"));
		session.noErrors();
	}

	[Fact]
	public void packsDroppedAheadAreCollected()
	{
		Session session = Session.started();
		bool ahead = false;
		for (int i = 0; i < 300; i++)
		{
			walk(session, 1f);
			float x = Character.script.getCharacterDistance();
			ahead |= Player.sceneObjects.Any(go => go.GetComponent<GiftDrop>() != null && go.activeInHierarchy && go.transform.position.x > x + 5f);
		}
		int lying = Player.sceneObjects.Count(go => go.GetComponent<GiftDrop>() != null && go.activeInHierarchy);
		int packs = GiftManager.getInstance().getNumberOfAvailableGifts();
		Assert.True(ahead);
		Assert.True(packs > 5);
		// Packs are 5 from the first start plus every dropped pack minus those still lying
		// uncollected. For example, 5 + 12 − 2 gives 15.
		Assert.Equal(5 + dropped(session) - lying, packs);
		Assert.Contains("notification/text: " + Math.Min(99, packs), session.show());
		Assert.Contains(Player.sceneObjects, go => go.GetComponent<Dust>() != null && go.layer == Statics.script.layerIdUI);
		// Golden drops total fewer than regular ones, and each drop line reports between 1 and 5
		// packs.
		Assert.True(dropped(session, "gifts:drop-golden") < dropped(session, "gifts:drop "));
		Assert.All(session.log.Where(line => line.StartsWith("analytics: gifts:drop")), line => Assert.InRange(int.Parse(line.Split(' ').Last()), 1, 5));
		session.noErrors();
	}

	[Theory]
	[InlineData(null)]
	[InlineData("Amazon KFTT")]
	public void recordingFromFirstStepToGameEnd(string device)
	{
		bool supported = device == null;
		Session session = at("level_1", device: device);
		Assert.False(Everyplay.isRecording);
		session.run("tap", "wait 0.2");
		Assert.Equal(supported, Everyplay.isRecording);
		fall(session);
		session.run("wait 1");
		Assert.False(Everyplay.isRecording);
		Assert.Equal(supported, Everyplay.recordingMade);
		Assert.Equal(supported, session.show().Contains("icon-replay"));
		session.run("click icon-replay");
		Assert.Equal(supported, session.logged("Everyplay: plays the last recording"));
		session.noErrors();
	}

	[Theory]
	[InlineData(ShowResult.Finished, 5)]
	[InlineData(ShowResult.Skipped, 0)]
	public void fallMessageAdGivesFivePacksAfterTheVideo(ShowResult result, int packs)
	{
		Session session = at("level_1", "i has_played_before 1");
		Advertisement.showResult = result;
		fall(session);
		session.run("wait 1.5");
		Assert.True(fallMessage().isMessageVisible());
		Assert.Contains("fall-message/text: WATCH A VIDEO FOR 5 PACKS", session.show());
		session.run("click fall-message", "wait 1");
		Assert.True(session.logged("Unity Ads: video " + result));
		Assert.Equal(packs, GiftManager.getInstance().getNumberOfAvailableGifts());
		Assert.True(packs > 0 || fallMessage().isMessageVisible());
		session.noErrors();
	}

	[Theory]
	[InlineData(1f, "level_1_falls_forward")]
	[InlineData(-1f, "level_1_falls_backward")]
	[InlineData(0f, "level_1_splits")]
	public void fallClasses(float side, string key)
	{
		Session session = Session.started();
		Transform root = Character.script.transform, left = root.Find("char-leg-left-2/end"), right = root.Find("char-leg-right-2/end");
		MainUI.script.onGameTap += () =>
		{
			float x = side > 0f ? Mathf.Max(left.position.x, right.position.x) + 1f : side < 0f ? Mathf.Min(left.position.x, right.position.x) - 1f : (left.position.x + right.position.x) * 0.5f;
			Character.script.body.position = new Vector3(x, -3f, 0f);
		};
		session.run("tap");
		Assert.True(Character.script.getHasDied());
		foreach (string counted in new[] { "level_1_falls_forward", "level_1_falls_backward", "level_1_splits" })
		{
			Assert.Equal(counted == key ? 1 : 0, PlayerPrefs.GetInt(counted));
		}
		session.noErrors();
	}

	[Fact]
	public void achievementCalculators()
	{
		Session session = new Session();
		ProgressionManagerAbstract progression = ProgressionManager.getInstance();
		Func<string, bool> unlocked = name => session.logged("achievement unlocked " + progression.getAchievementId(name));
		AchievementCalculator.setLevel("level_2");
		AchievementCalculator.getInstance().submitDistance(90f);
		session.run("wait 4");
		Assert.DoesNotContain(session.log, text => text.Contains("achievement unlocked"));
		AchievementCalculator.setLevel("level_2");
		AchievementCalculator.getInstance().submitDistance(90f);
		Assert.True(unlocked("level_2_20_meter") && unlocked("level_2_80_meter") && !unlocked("level_2_100_club"));
		AchievementCalculator.setLevel("level_1");
		AchievementCalculatorAbstract daddy = AchievementCalculator.getInstance();
		// Four of these five runs exceed 20 m without unlocking the ×3 achievement. The next 25 m
		// run unlocks it.
		foreach (float distance in new[] { 25f, 25f, 5f, 25f, 25f })
		{
			daddy.submitDistance(distance);
		}
		Assert.False(unlocked("level_1_more_than_20_meters_x3"));
		daddy.submitDistance(25f);
		Assert.True(unlocked("level_1_more_than_20_meters_x3"));
		daddy.submitDistance(120f);
		Assert.True(unlocked("level_1_100_club") && !unlocked("level_1_300_club") && !unlocked("level_1_more_than_20_meters_x5"));
		// Only this real-time submission of 310 m unlocks the ×5 and 300 m achievements. The
		// earlier 120 m run unlocked the 100 m achievement alone.
		daddy.submitDistanceRealTime(310f);
		Assert.True(unlocked("level_1_more_than_20_meters_x5") && unlocked("level_1_300_club"));
		daddy.submitDistance(1f, true);
		Assert.Equal(7, PlayerPrefs.GetInt("level_1_falls"));
		// Ten forward falls and nine backward falls, so only the ten-forward achievement may
		// unlock.
		for (int i = 0; i < 10; i++)
		{
			daddy.submitFallForward();
			if (i < 9)
			{
				daddy.submitFallBackward();
			}
		}
		Assert.True(unlocked("level_1_10_falls_forward") && !unlocked("level_1_10_falls_backward"));
		daddy.submitFriendBeaten(4);
		Assert.False(unlocked("level_1_5_friend_beaten"));
		session.noErrors();
	}

	[Theory]
	[InlineData("f highscore_level_1 10.5|f highscore_level_1_previous 20.5", "", "record 10.50|previous 20.50|distance 30.00", "distance 10.00|distance 20.00")]
	[InlineData("f highscore_level_1 10.5|f highscore_level_1_previous 11.5", "", "record 10.50|distance 20.00", "previous|distance 10.00")]
	[InlineData("f highscore_level_1_previous 10.5", "", "previous 10.50", "record|distance 10.00")]
	[InlineData("f highscore_level_1 10.5|s daily_highscorelevel_1 TODAY-5", "", "record 10.50|daily-record 5.00", "previous")]
	[InlineData("f highscore_level_1 10.5|s daily_highscorelevel_1 TODAY-9", "", "record 10.50", "daily-record")]
	[InlineData("f highscore_level_1 10.5|s daily_highscorelevel_1 YESTERDAY-5", "", "record 10.50", "daily-record")]
	[InlineData("f highscore_level_1 10.5|f highscore_level_1_previous 30", "1080 3050", "record 10.50|friend 30.50", "friend 10.80|previous|distance 30.00")]
	public void scoreLines(string prefs, string friends, string shown, string hidden)
	{
		// Each friend value is repeated in both server lines, once for the friend list and once
		// for the board1 score.
		Session session = at("level_1", prefs, servers: friends.Split(' ', StringSplitOptions.RemoveEmptyEntries).SelectMany(score => new[] { "friend " + score + " " + score, "score " + board1 + " " + score + " " + score }).ToArray());
		string screen = session.show();
		Func<string, string> line = name => "line-" + name.Replace(" ", "(Clone)/text: ");
		foreach (string name in shown.Split('|'))
		{
			Assert.Contains(line(name) + " M", screen);
		}
		foreach (string name in hidden.Split('|'))
		{
			Assert.DoesNotContain(line(name), screen);
		}
		// Whatever daily record was stored, after start the key holds today's date followed by a
		// dash.
		Assert.StartsWith(day(0) + "-", PlayerPrefs.GetString("daily_highscorelevel_1"));
		session.noErrors();
	}

	[Theory]
	[InlineData(0)]
	[InlineData(2)]
	public void restartBelowTheRecordKeepsPreviousNotFall(int taps)
	{
		Session session = at("level_1", "f highscore_level_1 50");
		for (int i = 0; i < taps; i++)
		{
			session.run("tap", "wait 0.3");
		}
		float score = Score.script.getRawScore();
		Assert.True(Score.script.allowRestart());
		session.run("click icon-restart", "wait 1.5");
		Assert.Equal(2, PlayerPrefs.GetInt("attempt"));
		Assert.Equal(score > 0.1f ? score : 0f, PlayerPrefs.GetFloat("highscore_level_1_previous"));
		Assert.Equal(0, PlayerPrefs.GetInt("level_1_falls"));
		session.noErrors();
	}

	[Fact]
	public void restartDuringTheFallEndsTheRunOnce()
	{
		Session session = at("level_1", "f highscore_level_1 0.2");
		for (int taps = 0; taps < 60 && !Character.script.getHasDied(); taps++)
		{
			session.run("tap", "wait 0.25");
		}
		float score = Score.script.getRawScore();
		Assert.False(Character.script.getIsLyingStill());
		session.run("click icon-restart", "wait 1.5");
		Assert.Equal(score, PlayerPrefs.GetFloat("highscore_level_1"));
		Assert.Equal(1, PlayerPrefs.GetInt("level_1_falls"));
		Assert.Single(session.log, line => line.StartsWith("analytics: level-1:score"));
		Assert.True(session.logged("score " + Math.Round(score * 100f) + " submitted"));
		Assert.Contains("line-record(Clone)/text: " + meters(score) + " M", session.show());
		session.noErrors();
	}

	[Theory]
	[InlineData("Android", "i has_played_before 1|i gifts_regular 50", 50)]
	[InlineData("ProjectWest", "", 5)]
	public void noDropsAtFiftyPacksOrWithEverything(string platform, string prefs, int packs)
	{
		Session session = at("level_1", prefs, platform);
		walk(session, 150f);
		Assert.Equal(0, dropped(session));
		Assert.Equal(packs, GiftManager.getInstance().getNumberOfAvailableGifts());
		session.noErrors();
	}

	[Theory]
	[InlineData("TODAY-10", true, 10)]
	[InlineData("YESTERDAY-10", false, 1)]
	[InlineData("TODAY-9", false, 10)]
	public void videoAdsHaveADailyMaximum(string stored, bool max, int after)
	{
		Session session = at("level_1", "i has_played_before 1|s adsdailymax " + stored);
		AbstractVideoAd ads = VideoAdsManager.script.getSystem();
		Assert.Equal(max, ads.isDailyMax());
		fall(session);
		session.run("wait 1.5");
		Assert.Equal(!max, fallMessage().isMessageVisible());
		session.run("click fall-message", "wait 1");
		Assert.Equal(day(0) + "-" + after, PlayerPrefs.GetString("adsdailymax"));
		Assert.Equal(after == 10, ads.isDailyMax());
		Assert.Equal(max ? 0 : 5, GiftManager.getInstance().getNumberOfAvailableGifts());
		session.noErrors();
	}

	[Fact]
	public void datesWithDashesInTheDeviceCulture()
	{
		Session session = new Session(prefs: Session.newPrefs());
		CultureInfo.CurrentCulture = new CultureInfo("sv-SE");
		try
		{
			session.run("wait 4");
			fall(session);
			session.run("wait 1.5", "click fall-message", "wait 1");
			Assert.Equal(DateTime.Today.ToString("d") + "-1", PlayerPrefs.GetString("adsdailymax"));
			Assert.Equal(10, GiftManager.getInstance().getNumberOfAvailableGifts());
			Assert.InRange(float.Parse(PlayerPrefs.GetString("daily_highscorelevel_1").Split('-').Last()), 1f, Score.script.getRawScore() + 1f);
			session.noErrors();
		}
		finally
		{
			// Resets the culture to the invariant culture so later tests read and write numbers
			// and dates as before.
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		}
	}
}
