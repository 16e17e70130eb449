/*
 * Assembles the main game scene in one pass. build first creates the cameras and global
 * components, then managers that are handed objects from Costumes, Prefabs and Overlays, and
 * finally the score, end-of-game, attempt, hint, main UI and logo objects. sound, ads, score and
 * mainUI are helpers that build only from inside build. One confetti list is built once and
 * shared, by index, between FrontConfetti and Highscore. The static platform field must be set
 * before build runs, because build copies it into Settings.
 */
using System.Collections.Generic;
using UnityEngine;

static class Entry
{
	/// <summary>
	/// Serves both as a layer index for objects and as a bit position in the UI camera's culling
	/// mask.
	/// </summary>
	const int UI = Prefabs.UI;

	/// <summary>
	/// Read only once, inside build, when it is copied into Settings.currentPlatform.
	/// </summary>
	public static Settings.Platform platform = Settings.Platform.Android;

	public static void build()
	{
		// The returned main camera is not kept here.
		Scenes.mainCamera();
		GameObject ui = Build.make("camera-ui", null, UI);
		Camera cameraUI = ui.AddComponent<Camera>();
		cameraUI.orthographicSize = Scenes.cameraSize;
		cameraUI.depth = 1f;
		// Shifting 1 by the layer index gives a mask with only that bit set. For example, layer 5
		// gives 32, so this camera draws only objects on the UI layer. Depth 1 places it after
		// cameras with lower depth.
		cameraUI.cullingMask = 1 << UI;
		ui.AddComponent<CameraUI>();
		GameObject bg = Build.make("camera-bg");
		Camera cameraBg = bg.AddComponent<Camera>();
		// A culling mask of 0 means this camera draws no objects. Depth -1 makes it render before
		// the cameras above.
		cameraBg.cullingMask = 0;
		cameraBg.depth = -1f;
		bg.AddComponent<CameraBg>();

		Statics statics = Build.make("statics").AddComponent<Statics>();
		statics.shaderDefault = Shader.Find("Sprites/Default");
		statics.shaderCostumesLocked = Shader.Find("Custom/CostumeLocked");
		Settings settings = Build.make("settings").AddComponent<Settings>();
		settings.currentPlatform = platform;
		// OnValidate is called directly, after currentPlatform is assigned, so that anything it
		// derives sees the new platform value.
		settings.OnValidate();
		Build.make("analytics").AddComponent<Analytics>();
		Build.make("settings-performance").AddComponent<SettingsPerformance>();
		sound();

		GameObject transition = Build.make("manager-transition", null, UI);
		// The 6 by 1 sprite is turned 45 degrees about z.
		Build.sprite("square", transition.transform, 6f, 1f, UI).transform.localRotation = Quaternion.Euler(0f, 0f, 45f);
		transition.AddComponent<ManagerTransition>();
		Build.make("everyplay").AddComponent<EveryplaySetup>();

		AccessoryManager accessories = Build.make("accessory-manager").AddComponent<AccessoryManager>();
		// The costume lists are built here, so their accessory objects are created while the scene
		// is being assembled.
		accessories.prefabDaddyAccesories = Costumes.daddy();
		accessories.prefabHorseAccesories = Costumes.horse();
		Build.make("intro-flow-manager").AddComponent<IntroFlowManager>().flowItems = Prefabs.introFlow();
		// _overlays is assigned by name through reflection. Renaming that field in OverlayManager
		// makes Build.set throw.
		Build.set(Build.make("overlay-manager").AddComponent<OverlayManager>(), "_overlays", Overlays.all());
		Build.make("rate-message-opener").AddComponent<RateMessageOpener>().prefabRateMessageBox = Overlays.rateMessageBox();
		Build.make("pack-interval-rewarder").AddComponent<PackIntervalRewarder>();
		Build.make("pack-notification-sender").AddComponent<PackNotificationSender>();
		ads();

		// Entries are used by position: 0 and 1 are red, 2 and 3 are white, 4 and 5 are blue. The
		// list needs at least six items, or indexing throws ArgumentOutOfRangeException.
		List<GameObject> confetti = Prefabs.confetti();
		FrontConfetti front = Build.make("front-confetti", null, UI).AddComponent<FrontConfetti>();
		front.prefabConfetti1Red = confetti[0];
		front.prefabConfetti2Red = confetti[1];
		front.prefabConfetti1White = confetti[2];
		front.prefabConfetti2White = confetti[3];
		front.prefabConfetti1Blue = confetti[4];
		front.prefabConfetti2Blue = confetti[5];

		GiftDropManager drops = Build.make("gift-drop-manager").AddComponent<GiftDropManager>();
		drops.prefabGiftRegular = Prefabs.gift("gift-drop-regular", GiftDrop.GiftType.STANDARD);
		drops.prefabGiftGolden = Prefabs.gift("gift-drop-golden", GiftDrop.GiftType.GOLDEN);
		// No parent is given, so Build.at leaves the layer at 0. The object sits half a unit above
		// Scenes.groundTop.
		GroundGraphics graphics = Build.at("ground-graphics", null, 0f, Scenes.groundTop + 0.5f).AddComponent<GroundGraphics>();
		graphics.prefabObject1 = Prefabs.pooled<PoolItem>("ground-object-1", 0.5f);
		graphics.prefabObject2 = Prefabs.pooled<PoolItem>("ground-object-2", 0.7f);
		graphics.prefabObject3 = Prefabs.pooled<PoolItem>("ground-object-3", 0.9f);
		Build.make("dirt-manager").AddComponent<DirtManager>().prefabDirt = Prefabs.falling<Dirt>("dirt", 0.1f, Prefabs.DIRT);
		Build.make("dust-manager").AddComponent<DustManager>().prefabDust = Prefabs.pooled<Dust>("dust", 1f);
		GlamourManager glamour = Build.make("glamour-manager").AddComponent<GlamourManager>();
		glamour.prefabGlamour = Prefabs.pooled<Glamour>("glamour", 1f);
		glamour.prefabGlamour1 = Prefabs.pooled<Glamour>("glamour-1", 1f);
		// Only the gold text glamour is built on the UI layer; the other two use the default
		// layer.
		glamour.prefabGlamourGoldText = Prefabs.pooled<Glamour>("glamour-gold-text", 1f, UI);

		score();
		Highscore highscore = Build.make("highscore").AddComponent<Highscore>();
		// This text-record is created without a layer argument, so it stays on layer 0, while the
		// one built in score is on UI.
		Build.text("text-record", highscore.transform, string.Empty).transform.localPosition = new Vector3(0f, 2f, 0f);
		highscore.prefabConfetti1Red = confetti[0];
		highscore.prefabConfetti2Red = confetti[1];
		highscore.prefabConfetti1White = confetti[2];
		highscore.prefabConfetti2White = confetti[3];
		highscore.prefabConfetti1Blue = confetti[4];
		highscore.prefabConfetti2Blue = confetti[5];

		GameObject end = Build.make("game-end", null, UI);
		Build.sprite("square-red", end.transform, 6f, 1f, UI).transform.localRotation = Quaternion.Euler(0f, 0f, 45f);
		GameEnd gameEnd = end.AddComponent<GameEnd>();
		gameEnd.colorLose = new Color(0.85f, 0.25f, 0.25f, 1f);
		gameEnd.colorWin = new Color(0.95f, 0.8f, 0.3f, 1f);

		// Build.at gives an unparented object layer 0, so UI is set afterwards. The two texts pass
		// UI explicitly.
		GameObject attempts = Build.at("attempts", null, 0f, 2.5f);
		attempts.layer = UI;
		Build.text("text-title", attempts.transform, "DADDY LONG LEGS", UI);
		Build.text("text-attempt", attempts.transform, string.Empty, UI).transform.localPosition = new Vector3(0f, -1f, 0f);
		attempts.AddComponent<Attemps>();

		// The hint and its text are left on layer 0.
		GameObject hint = Build.sprite("start-hint", null, 1f, 1f);
		Build.text("text", hint.transform, "TAP TO WALK");
		hint.AddComponent<StartHint>();

		mainUI();

		// The logo is the last object created.
		Build.sprite("logo", null, 6f, 3f, UI).AddComponent<Logo>();
	}

	/// <summary>
	/// Creates one SoundEffects component and fills each clip field from Prefabs.sound.
	/// </summary>
	static void sound()
	{
		SoundEffects sound = Build.make("sound").AddComponent<SoundEffects>();
		sound.step1 = Prefabs.sound("step1", 0.3f);
		sound.step2 = Prefabs.sound("step2", 0.3f);
		sound.step3 = Prefabs.sound("step3", 0.3f);
		sound.step4 = Prefabs.sound("step4", 0.3f);
		sound.unwrap = Prefabs.sound("unwrap", 1f);
		sound.explosion = Prefabs.sound("explosion", 0.8f);
		sound.fall1 = Prefabs.sound("fall1", 1f);
		sound.jungleSounds1 = Prefabs.sound("jungle-sounds-1", 4f);
		sound.jungleSounds2 = Prefabs.sound("jungle-sounds-2", 4f);
		sound.transition = Prefabs.sound("transition", 0.5f);
		sound.transitionReversed = Prefabs.sound("transition-reversed", 0.5f);
		sound.click = Prefabs.sound("click", 0.2f);
		sound.clickNo = Prefabs.sound("click-no", 0.2f);
	}

	/// <summary>
	/// unity-ads is built and passed to Player.prefab before the VideoAdsManager, whose systems
	/// array holds the AbstractVideoAd component found on that object.
	/// </summary>
	static void ads()
	{
		GameObject unityAds = Build.make("unity-ads");
		unityAds.AddComponent<UnityAdsManager>().id = VideoAdsManager.UNITY_ADS;
		Player.prefab(unityAds);
		Build.make("video-ads-manager").AddComponent<VideoAdsManager>().systems = new AbstractVideoAd[] { unityAds.GetComponent<AbstractVideoAd>() };

		GameObject banners = Build.make("banner-ads");
		banners.AddComponent<ContinuousAdSystem>();
		Player.prefab(banners);
		GameObject interstitials = Build.make("interstitial-ads");
		interstitials.AddComponent<InterstitialSpawner>();
		interstitials.AddComponent<InterstitialBanners>();
		Player.prefab(interstitials);
		// systems is set through reflection with the banner and interstitial objects, in that
		// order.
		Build.set(Build.make("continuous-ads").AddComponent<ContinuousAds>(), "systems", new List<GameObject> { banners, interstitials });
	}

	/// <summary>
	/// The texts and icon sit under a container child rather than directly under score. The score
	/// text starts as "0.00 M".
	/// </summary>
	static void score()
	{
		GameObject go = Build.make("score", null, UI);
		Transform container = Build.make("container", go.transform, UI).transform;
		Build.text("text-score", container, "0.00 M", UI);
		Build.text("text-record", container, string.Empty, UI);
		Build.sprite("icon-star", container, 0.4f, 0.4f, UI);
		Score score = go.AddComponent<Score>();
		// Each line type gets its own object from Prefabs.line, typed by the generic argument.
		score.prefabLineRecord = Prefabs.line<LineRecord>("line-record");
		score.prefabLineDailyRecord = Prefabs.line<LineDailyRecord>("line-daily-record");
		score.prefabLineFriend = Prefabs.line<LineFriend>("line-friend");
		score.prefabLinePrevious = Prefabs.line<LinePrevious>("line-previous");
		score.prefabLineDistance = Prefabs.line<LineDistance>("line-distance");
	}

	/// <summary>
	/// Most buttons are first built with no parent and are reparented into container-right at the
	/// end. Setting transform.parent keeps the world position, and since everything here starts at
	/// the origin, each button keeps a zero local position.
	/// </summary>
	static void mainUI()
	{
		GameObject restart = button("icon-restart");
		restart.AddComponent<RotateButton>();
		GameObject walkIn = button("icon-walk-in");
		GameObject scoreMenu = button("icon-score");
		// The score menu's container sits at (-0.5, 1.5) under its icon. The highscore button sits
		// at the container's origin and the achievements button 1.3 units above it.
		Transform scoreContainer = Build.at("container", scoreMenu.transform, -0.5f, 1.5f).transform;
		button("icon-highscore", scoreContainer).transform.localPosition = new Vector3(0f, 0f, 0f);
		button("icon-achievements", scoreContainer).transform.localPosition = new Vector3(0f, 1.3f, 0f);
		scoreMenu.AddComponent<CollapseMenu>();
		GameObject plus = button("icon-plus");
		GameObject close = button("icon-close");
		GameObject replay = button("icon-replay");

		// The gift icon is built by hand instead of through button. Its 1.2 by 1.2 collider
		// matches the size of the other buttons, and it is not given a UIButtonEffect.
		GameObject gift = Build.make("icon-gift", null, UI);
		gift.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
		Build.sprite("icon", gift.transform, 1.2f, 1.2f, UI);
		Transform notification = Build.at("notification", gift.transform, 0.5f, 0.5f).transform;
		Build.text("text", notification, "0", UI);
		IconGift iconGift = gift.AddComponent<IconGift>();
		iconGift.colorRegular = new Color(0.4f, 0.7f, 1f, 1f);
		iconGift.colorGolden = new Color(1f, 0.85f, 0.3f, 1f);
		GameObject merchandise = button("icon-merchandise");

		GameObject root = Build.make("main-ui", null, UI);
		Transform right = Build.make("container-right", root.transform, UI).transform;
		Transform left = Build.make("container-left", root.transform, UI).transform;
		// Array order is restart, walk-in, score, plus, close, replay.
		foreach (GameObject go in new[] { restart, walkIn, scoreMenu, plus, close, replay })
		{
			go.transform.parent = right;
		}
		gift.transform.parent = left;
		merchandise.transform.parent = left;
		root.AddComponent<MainUI>();
	}

	/// <summary>
	/// Every main UI button is a 1.2 by 1.2 sprite on the UI layer with a collider and a
	/// UIButtonEffect.
	/// </summary>
	static GameObject button(string name, Transform parent = null)
	{
		GameObject go = Build.button(name, parent, 1.2f, 1.2f, UI);
		go.AddComponent<UIButtonEffect>();
		return go;
	}
}
