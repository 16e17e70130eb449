/*
 * Starts the game on fresh prefs and checks the first launch: level_1 opens with five gift packs,
 * one of them golden, and has_played_before is set. It then stores a last level and restarts on
 * the same prefs, expecting that level to open with the packs still there.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void firstStartOpensLevelOneWithFivePacksThenTheLastLevel()
	{
		Session session = Session.started();
		string screen = session.show();
		Assert.Equal("level_1", Application.loadedLevelName);
		Assert.Contains("mode: full", screen);
		Assert.Contains("notification/text: 5", screen);
		Assert.Contains("icon-gift", screen);
		Assert.Equal(1, GiftManager.getInstance().GetAvailableGiftsGolden());
		Assert.Equal(5, GiftManager.getInstance().getNumberOfAvailableGifts());
		Assert.Equal(1, PlayerPrefs.GetInt("has_played_before"));
		session.noErrors();
		// again() reuses this session's prefs file, so this value is what the restarted game
		// reads.
		PlayerPrefs.SetString("settings-last-level", "level_2");
		session = session.again();
		Assert.Equal("level_2", Application.loadedLevelName);
		Assert.Contains("notification/text: 5", session.show());
		Assert.Equal(5, GiftManager.getInstance().getNumberOfAvailableGifts());
		session.noErrors();
	}
}
