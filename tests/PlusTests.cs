/*
 * Tests the settings ("plus") scene and the features whose presence depends on the platform. The
 * features are mute, gameplay recording, the remove-ads purchase, pack-reminder notifications,
 * social links, the rate prompt, the free-costume notice, the per-platform Settings flags and
 * local-push bookkeeping. plusMenu() opens the scene from a started session, and shown() reads
 * whether a child under plus-menu/content is active. levelStarts() counts level loads from the
 * session log, and restartUntilRateBox() restarts until a set number of loads is reached and
 * reports whether the rate box appeared. Notification counts are read from the Android
 * notification manager singleton, whose scheduled dictionary is keyed by the same ids as the push
 * handler's messages.
 */
using System.Linq;
using UnionAssets.FLE;
using UnityEngine;
using Xunit;

public class PlusTests
{
	/// <summary>
	/// Counts scheduled notifications, not delivered ones. Deleting a message through the push
	/// handler removes its entry here as well.
	/// </summary>
	static int scheduled
	{
		get { return SA_Singleton<AndroidNotificationManager>.instance.scheduled.Count; }
	}

	/// <summary>
	/// The plus menu loads as its own scene named "settings", and the assert fails early if the
	/// click did not switch to it.
	/// </summary>
	static Session plusMenu()
	{
		Session session = Session.started();
		session.run("click icon-plus", "wait 2");
		Assert.Equal("settings", Application.loadedLevelName);
		return session;
	}

	/// <summary>
	/// The path is relative to plus-menu/content, for example "icon-record/locked". The method
	/// reports activeSelf, so an active child under an inactive parent still counts as shown.
	/// </summary>
	static bool shown(string path)
	{
		return Player.find("plus-menu").transform.Find("content/" + path).gameObject.activeSelf;
	}

	/// <summary>
	/// Each load of level_1 writes exactly one "scene: level_1" log line, which includes the first
	/// start.
	/// </summary>
	static int levelStarts(Session session)
	{
		return session.log.Count(line => line == "scene: level_1");
	}

	/// <summary>
	/// Restarts until the level has loaded `starts` more times. Some clicks are refused while a
	/// restart is already running, so up to 3×starts clicks are allowed: for starts = 4 the cap is
	/// 12. The equality assert fails if the loop ran out before reaching the target.
	/// </summary>
	static bool restartUntilRateBox(Session session, int starts)
	{
		int target = levelStarts(session) + starts;
		for (int i = 0; i < 3 * starts && levelStarts(session) < target; i++)
		{
			session.run("click icon-restart", "wait 1.5");
		}
		Assert.Equal(target, levelStarts(session));
		return Player.find("rate-message-box(Clone)") != null;
	}

	[Fact]
	public void muteTogglesAndIsKept()
	{
		Session session = plusMenu();
		session.run("click icon-mute-1", "wait 0.5");
		Assert.True(SoundEffects.script.getIsMuted());
		Assert.Equal(0f, AudioListener.volume);
		Assert.True(shown("icon-mute-1/icon-mute-2"));
		Assert.False(shown("icon-mute-1/icon-mute-3"));
		// again() returns the restarted session, so the variable is replaced and later runs go to
		// the new instance.
		session = session.again();
		Assert.True(SoundEffects.script.getIsMuted());
		Assert.Equal(0f, AudioListener.volume);
		session.run("click icon-plus", "wait 2", "click icon-mute-1", "wait 0.5");
		Assert.False(SoundEffects.script.getIsMuted());
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(0, PlayerPrefs.GetInt("muted"));
		Assert.True(shown("icon-mute-1/icon-mute-3"));
		session.noErrors();
	}

	[Fact]
	public void recordToggles()
	{
		Session session = plusMenu();
		Assert.True(EveryplaySetup.script.isSupported());
		Assert.True(EveryplaySetup.script.isActive());
		Assert.False(shown("icon-record/locked"));
		session.run("click icon-record", "wait 0.5");
		Assert.False(EveryplaySetup.script.isActive());
		Assert.Equal(1, PlayerPrefs.GetInt("record-muted"));
		Assert.True(shown("icon-record/icon-mute-2"));
		session.run("click icon-record", "wait 0.5");
		Assert.True(EveryplaySetup.script.isActive());
		Assert.Equal(0, PlayerPrefs.GetInt("record-muted"));
		Assert.True(shown("icon-record/icon-mute-3"));
		session.noErrors();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void removeAds(bool paid)
	{
		Session session = plusMenu();
		Assert.Contains("remove-ads-text: TIRED OF BANNERS?", session.show());
		if (paid)
		{
			Billing.Store.SetPaid("no_ads");
		}
		// The paid flag is consumed in finally, before the asserts run, so a failing click cannot
		// leave no_ads paid for other tests. The purchase result is already recorded in the shop
		// and the prefs by then.
		try
		{
			session.run("click button-remove-ads", "wait 1");
		}
		finally
		{
			if (paid)
			{
				Billing.Store.Consume("no_ads");
			}
		}
		Assert.True(session.logged("billing: purchase no_ads " + (paid ? "paid" : "unpaid")));
		Assert.Equal(paid, Shop.getInstance().owns("no_ads"));
		Assert.Equal(paid, SaveDataManager.getInstance().getBoolean("purchase_no_ads"));
		Assert.Equal(!paid, ContinuousAds.script.isAdsEnabled());
		Assert.Contains("remove-ads-text: " + (paid ? "BANNERS REMOVED!" : "TIRED OF BANNERS?"), session.show());
		session.noErrors();
	}

	[Fact]
	public void reminderToggleSchedulesAndCancels()
	{
		Session session = plusMenu();
		Assert.True(shown("icon-pack-notifications/off"));
		session.run("click icon-pack-notifications", "wait 0.5");
		Assert.Equal(1, scheduled);
		Assert.Equal(86400, SA_Singleton<AndroidNotificationManager>.instance.scheduled.Values.Single().Time);
		Assert.Equal("yes", PlayerPrefs.GetString(PackNotificationSender.NOTIFICATION_REMINDERS_WANTED_KEY));
		Assert.True(shown("icon-pack-notifications/on"));
		session.run("click icon-pack-notifications", "wait 0.5");
		Assert.Equal(0, scheduled);
		Assert.Empty(LocalPushHandler.GetInstance().GetPushMessages());
		Assert.Equal("no", PlayerPrefs.GetString(PackNotificationSender.NOTIFICATION_REMINDERS_WANTED_KEY));
		Assert.True(shown("icon-pack-notifications/off"));
		session.noErrors();
	}

	[Theory]
	[InlineData("Windows", true)]
	[InlineData("Website", false)]
	public void plusMenuHidesWhatThePlatformLacks(string platform, bool removeAds)
	{
		Session session = Session.started(platform);
		session.run("click icon-plus", "wait 2");
		string screen = session.show();
		Assert.Equal(removeAds, screen.Contains("button-remove-ads"));
		Assert.Equal(removeAds, screen.Contains("remove-ads-text"));
		Assert.DoesNotContain("icon-pack-notifications", screen);
		Assert.Contains("icon-mute-1, icon-record", screen);
		session.noErrors();
	}

	[Fact]
	public void plusMenuLinksAndClose()
	{
		Session session = plusMenu();
		session.run("click icon-replays", "wait 0.5", "click icon-facebook", "wait 0.5", "click icon-twitter", "wait 0.5");
		Assert.True(session.logged("Everyplay: shows /feed/game"));
		Assert.True(session.logged("OpenURL: https://www.facebook.com/examplestudio"));
		Assert.True(session.logged("OpenURL: https://twitter.com/ExampleStudioGames"));
		session.run("click icon-close", "wait 2");
		Assert.Equal("level_1", Application.loadedLevelName);
		Assert.Contains("mode: full\n", session.show());
		session.noErrors();
	}

	[Theory]
	[InlineData("yes", 1)]
	[InlineData("no", 0)]
	public void reminderDialog(string answer, int notifications)
	{
		Session session = Session.started();
		session.run("click icon-gift", "wait 3", "click icon-close", "wait 3");
		Assert.Contains("overlay/text: WANT A REMINDER", session.show());
		session.run("click " + answer, "wait 1");
		Assert.Equal(answer, PlayerPrefs.GetString(PackNotificationSender.NOTIFICATION_REMINDERS_WANTED_KEY));
		Assert.Equal(notifications, scheduled);
		Assert.Null(Player.find("overlay-reminders(Clone)"));
		session.run("click icon-gift", "wait 3", "click icon-close", "wait 3");
		Assert.DoesNotContain("WANT A REMINDER", session.show());
		Assert.Contains("mode: full\n", session.show());
		session.noErrors();
	}

	[Fact]
	public void freeCostumesNoticeShowsOnceAndClosesOnTap()
	{
		Session session = Session.started("ProjectWest");
		string screen = session.show();
		Assert.Contains("overlay/text: ALL COSTUMES ARE FREE IN THIS VERSION!", screen);
		Assert.Contains("mode: full (hidden)\nbuttons: \n", screen);
		session.run("tap", "wait 1");
		Assert.Null(Player.find("overlay-free-costumes(Clone)"));
		Assert.Contains("mode: full\nbuttons: icon-restart", session.show());
		// The restart comes 10 seconds later, and levelStarts confirms the second load of level_1
		// happened.
		session.run("wait 10", "click icon-restart", "wait 3");
		Assert.Equal(2, levelStarts(session));
		Assert.DoesNotContain("ALL COSTUMES ARE FREE", session.show());
		session.noErrors();
	}

	[Theory]
	[InlineData("now", true)]
	[InlineData("later", false)]
	[InlineData("never", true)]
	public void rateBoxAnswers(string answer, bool kept)
	{
		Session session = Session.started();
		Assert.True(restartUntilRateBox(session, 4));
		Assert.Contains("rate-message-box(Clone)/text: ENJOYING DADDY LONG LEGS?", session.show());
		Assert.Contains("mode: full (hidden)", session.show());
		session.run("click info-rate-" + answer, "wait 0.5");
		Assert.Null(Player.find("rate-message-box(Clone)"));
		Assert.Contains("mode: full\n", session.show());
		Assert.Equal(answer == "now", session.logged("OpenURL: market://details?id=com.example.daddylonglegs"));
		Assert.Equal(kept ? answer : string.Empty, PlayerPrefs.GetString("settings-rate-answer"));
		Assert.True(session.logged("rate-our-app:" + answer));
		Assert.Equal(!kept, restartUntilRateBox(session, 5));
		session.noErrors();
	}

	[Theory]
	[InlineData("iOS", true, true, true, true, true, true, false, 1f, 1f)]
	[InlineData("Android", true, true, false, true, true, true, false, 1f, 1f)]
	[InlineData("Amazon", true, true, false, true, true, true, false, 1f, 1f)]
	[InlineData("ProjectWest", false, false, false, false, false, false, true, 1.5f, 4f)]
	[InlineData("Windows", true, true, false, true, true, false, false, 1f, 1f)]
	[InlineData("Website", false, false, false, false, false, false, false, 1f, 1f)]
	[InlineData("CustomDebugSettings", false, false, false, false, false, false, false, 1f, 1f)]
	public void platformPresets(string platform, bool banner, bool topAds, bool interstitial, bool iap, bool rate, bool push, bool allCostumes, float drop, float golden)
	{
		// The constructor is used here without Session.started; a 0.1 second wait is run before
		// Settings is read.
		Session session = new Session(platform);
		session.run("wait 0.1");
		// Enum.Parse throws if the string is not a member name of Settings.Platform, so each row's
		// name must match the enum exactly.
		Assert.True(Settings.isPlatform(System.Enum.Parse<Settings.Platform>(platform)));
		Assert.Equal(banner, Settings.USE_BANNER);
		Assert.Equal(topAds, Settings.USE_TOP_ADS);
		Assert.Equal(interstitial, Settings.USE_INTERSTITIAL_ADS);
		Assert.Equal(iap, Settings.USE_IAP);
		Assert.Equal(rate, Settings.USE_RATEOURAPP);
		Assert.Equal(push, Settings.USE_LOCAL_PUSH);
		Assert.False(Settings.SHOW_MERCHANDISE_BTN);
		Assert.Equal(allCostumes, Settings.ALL_COSTUMES_AVAILABLE);
		Assert.Equal(drop, Settings.DROP_RATE_SCALE);
		Assert.Equal(golden, Settings.GOLDEN_DROP_RATE_SCALE);
	}

	[Fact]
	public void localPushBookKeeping()
	{
		Session.started();
		AbstractLocalPushHandler handler = LocalPushHandler.GetInstance();
		Assert.Same(handler, LocalPushHandler.GetInstance());
		LocalPushMessage first = new LocalPushMessage { title = "a", message = "one", delayInSeconds = 10 };
		LocalPushMessage second = new LocalPushMessage { title = "b", message = "two", delayInSeconds = 20 };
		handler.Create(first);
		handler.Create(second);
		Assert.NotEqual(first.id, second.id);
		Assert.Equal(2, scheduled);
		Assert.Same(second, handler.GetPushMessageFromId(second.id));
		handler.DeleteById(first.id);
		Assert.Equal(new[] { second.id }, handler.GetPushMessages().Keys);
		Assert.Equal(new[] { second.id }, SA_Singleton<AndroidNotificationManager>.instance.scheduled.Keys);
		handler.Delete(second);
		Assert.Empty(handler.GetPushMessages());
		Assert.Equal(0, scheduled);
		Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => handler.DeleteById(first.id));
		handler.Create(first);
		handler.Create(second);
		handler.DeleteAll();
		Assert.Empty(handler.GetPushMessages());
		Assert.Equal(0, scheduled);
	}
}
