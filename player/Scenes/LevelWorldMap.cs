// LevelWorldMap: the scene's UI (its camera is "UICamera") with the level-select HUD, the level briefing and
// the panels they open, and the scene singletons the map code calls (LoadSemaphore, TutorialPrelevel,
// GravityLevelsPreview, NetworkChecker). The map itself comes from the prefabs in Prefabs/WorldMap.cs, which
// WorldMapLoader builds stage by stage once the scene is up. Panels other helpers fill (through ScenePart)
// are plain: their View component, wired fields, a close button.
using UnityEngine;

static class LevelWorldMapScene
{
	[Scene("LevelWorldMap")]
	static void Scene(SceneContext ctx)
	{
		var root = Build.UIRoot(ctx, true);
		ctx.UICamera.name = "UICamera";
		ctx.UICamera.tag = "MainCamera";
		ctx.Camera = ctx.UICamera;
		Build.Go<LoadSemaphore>("LoadSemaphore");
		Build.Go<GravityCore.GravityLevelsPreview>("GravityLevelsPreview");
		Build.Go<NetworkChecker>("NetworkChecker");
		Prelevel(root);
		Hud(ctx);
		Briefing(ctx);
		var soon = Build.Panel<ComingSoonScreen>(ctx, "ComingSoonPanel");
		Build.Label(soon.transform, "Message", "New levels are coming soon!");
		Build.Button(soon.transform, soon, "OnNeutralButtonClicked", "OkButton");
		foreach (var kv in new[] { ("HeartStorePanel", typeof(HeartStoreScreen)), ("GetMoreGoldPanel", typeof(GetMoreGoldScreen)), ("ShoppingPanel", typeof(ShopScreen)),
			("MailPanel", typeof(MailScreen)), ("HelpPanel", typeof(HelpScreen)), ("LanguagesPanel", typeof(LanguagesScreen)), ("DailyQuestPanel", typeof(QuestsScreen)),
			("ConnectFbPanel", typeof(ConnectFbScreen)), ("FbLogoutPanel", typeof(FBLogoutScreen)), ("1stTimeBuyerOfferPanel", typeof(FirstTimeBuyerScreen)),
			("GiveRewardPanel", typeof(GiveRewardScreen)), ("OutofHeartsPanel", typeof(OutOfHeartsScreen)), ("FeedbackPanel", typeof(FeedbackScreen)),
			("RateUsPanel", typeof(RateUsScreen)), ("SupportFriendPanel", typeof(SupportFriendScreen)) })
			Plain(ctx, kv.Item1, kv.Item2);
		BoosterUnlock(ctx);
		BootScenes.Dialogs(ctx);
		BootScenes.Overlay(ctx);
	}

	// The map's lessons (TutorialPrelevel) with their pointing hand; GameScene's briefing reads it too.
	public static TutorialPrelevel Prelevel(Transform root)
	{
		var tut = Build.Go<TutorialPrelevel>("TutorialPrelevel", root);
		var hand = Build.Go("Hand", tut.transform, false);
		Build.Add<UISprite>(hand, "mSpriteName", "tutorial_hand");
		return Build.Set(tut, "handObject", hand, "tutorialTimer", Build.Go<CountdownTimer>("TutorialTimer", tut.transform));
	}

	// A panel with its View, fields left for the caller to set before wiring the rest.
	static T View<T>(SceneContext ctx, string name, bool active) where T : View
	{
		var g = Build.Go(name, ctx.Views, active);
		Build.Add<UIPanel>(g);
		return Build.Add<T>(g);
	}

	// A panel with its View (fields wired) and a CloseButton that hides it.
	public static View Plain(SceneContext ctx, string name, System.Type view)
	{
		var g = Build.Go(name, ctx.Views, false);
		Build.Add<UIPanel>(g);
		var v = (View)g.AddComponent(view);
		Build.Wire(v);
		Build.Button(g.transform, v, "Hide", "CloseButton");
		return v;
	}

	// The level-select HUD (shown at start): gold, hearts with their timer, torches, mail and quest counts, the
	// store, shop (in TopCenterAnchor/ShopContainer, where the dragon-shop tutorial points), mail and quest
	// buttons, and the settings drawer (music, sound, help, languages, Facebook).
	static void Hud(SceneContext ctx)
	{
		var hud = View<LevelSelectHudScreen>(ctx, "LevelSelectHUDPanel", true);
		var t = hud.transform;
		UIButton B(string name, string method) => Build.Button(t, hud, method, name);
		var life = B("AddLifeButton", "OnAddLifeButtonClick");
		var settings = Build.Go<ToggleButton>("SettingsButton", t);
		Build.OnClick(settings.gameObject, hud, "OnSettingsButtonClick");
		Build.Set(settings, "onObject", Build.Go("Open", settings.transform), "offObject", Build.Go("Closed", settings.transform));
		var ext = Build.Go("ExtendedSettings", t);
		// The drawer slides out on the close event (isHide) and is put away once its animator reaches Exit.
		Build.Add<Animator>(ext).boolStates["isHide"] = "Exit";
		Build.Add<ShowSettings>(ext, "levelSelectHud", hud);
		var grid = Build.Go<UIGrid>("PopupIcons", t);
		UIButton G(string name, string method) => Build.Button(grid.transform, hud, method, name);
		var quest = G("QuestButton", "OnDailyQuestsClick");
		Build.Set(hud, "addLifeButton", life, "addLifeActiveButton", Build.Go("Active", life.transform), "addLifeDisabledButton", Build.Go("Full", life.transform),
			"addGoldButton", B("AddGoldButton", "OnAddGoldButtonClick"), "shopButton", Build.Button(Build.Go("ShopContainer", Build.Go("TopCenterAnchor", t).transform).transform, hud, "OnShopClick", "ShopButton"), "mailButton", B("MailButton", "OnMailClick"),
			"dailyQuestsButton", quest, "dailyQuestsNumber", Build.Label(quest.transform, "Count", ""), "questCompleteIndicator", Build.Go("Complete", quest.transform),
			"settingsButton", settings, "extendedSettings", ext,
			"musicToggle", Toggle(ext.transform, "Music"), "soundToggle", Toggle(ext.transform, "Sound"),
			"goldLabel", Build.Label(t, "Gold", ""), "heartCountLabel", Build.Label(t, "Hearts", ""), "torchCountLabel", Build.Label(t, "Torches", ""),
			"messageCountLabel", Build.Label(t.Find("MailButton"), "Count", ""),
			"heartTimerView", Build.Go<HeartTimerView>("HeartTimer", t, "timerLabel", Build.Label(t, "HeartTimerLabel", "")),
			"fbUIButton", Build.Button(ext.transform, hud, "OnFBConnectClick", "FacebookButton"),
			"likeUIButton", Build.Button(ext.transform, hud, "OnLikeFacebook", "LikeButton"),
			"popupIconGrid", grid, "bundleButton", G("BundleButton", "OnPromoBundleClick").gameObject,
			"moreAppsButton", G("MoreAppsButton", "OnMoreAppsClick").gameObject, "videoAdsButton", G("VideoAdsButton", "OnVideoAdsClick").gameObject);
		Build.Set(hud, "fbLogin", Build.Go<UISprite>("Connect", t.Find("ExtendedSettings/FacebookButton"), "mSpriteName", "fb_connect"),
			"fbLogout", Build.Go<UISprite>("Logout", t.Find("ExtendedSettings/FacebookButton"), "mSpriteName", "fb_logout"));
		var like = Build.Button(ext.transform, hud, "OnFBLinkClick", "FanPageButton");
		Build.Clip(like.gameObject, "LikePopupEnter", 0.3f);
		Build.Set(hud, "fbLikeAnim", like.GetComponent<Animation>());
		Build.Button(ext.transform, hud, "OnHelpClick", "HelpButton");
		Build.Button(ext.transform, hud, "OnLanguagesClick", "LanguagesButton");
		Build.Button(ext.transform, hud, "OnEmailFeedBackClick", "FeedbackButton");
		Build.Set(hud, "bundleButtonTweenPos", Build.Add<TweenPosition>(t.Find("PopupIcons/BundleButton").gameObject),
			"bundleButtonTweenColor", Build.Add<TweenColor>(t.Find("PopupIcons/BundleButton").gameObject));
		Build.Wire(hud);
	}

	// The pre-level booster unlocked in a lesson (level 29's whirlwind): its icon, name and texts; the check the
	// hand points at takes the free booster, OK goes back to the briefing.
	static void BoosterUnlock(SceneContext ctx)
	{
		var d = Build.Panel<UnlockBoosterDialog>(ctx, "BoosterUnlockPanel");
		Build.OnClick((GameObject)Build.Get(d, "checkButton"), d, "AssignFreeBooster");
		Build.Button(d.transform, d, "OnNeutralButtonClicked", "neutralButton");
	}

	static NewToggleButton Toggle(Transform parent, string name)
	{
		var tg = Build.Go<NewToggleButton>(name + "Toggle", parent);
		return Build.Set(tg, "onButton", Build.Button(tg.transform, tg, "OnToggleClicked", name + "On"), "offButton", Build.Button(tg.transform, tg, "OnToggleClicked", name + "Off"));
	}

	// The level briefing: the level's header, high score and stars, its objective icons, the pre-level
	// boosters, the friends pane and Play. GameScene's results open it too (Retry).
	public static void Briefing(SceneContext ctx)
	{
		var s = View<LevelObjectiveScreen>(ctx, "LevelBriefingScreenPanel", false);
		var t = s.transform;
		var header = Build.Label(t, "LevelLabel", "");
		var targets = Build.Go<TargetViewPopulator>("Objective", t);
		var icons = new UISprite[3];
		for (int i = 0; i < 3; i++) icons[i] = Build.Go<UISprite>("CollectIcon" + (i + 1), targets.transform);
		Build.Set(targets, "holdingGrid", Build.Add<UIGrid>(targets.gameObject), "singleViewIcon", Build.Go<UISprite>("ObjectiveIcon", targets.transform), "collectViewIcons", icons);
		var stars = new UISprite[3];
		for (int i = 0; i < 3; i++) stars[i] = Build.Go<UISprite>("Star" + (i + 1), t, "mSpriteName", "icon_star_empty");
		var boosters = new PreLevelBoosterButton[4];
		string[] names = { "AreaBomb", "LineBomb", "ColorBomb", "MoreMoves" };
		for (int i = 0; i < 4; i++)
		{
			var b = Build.Go<PreLevelBoosterButton>(names[i] + "Booster", t, "boosterType", (BoosterConstants.PreLevelBoosterType)i);
			Build.OnClick(b.gameObject, s, "On" + names[i] + "BoosterClicked");
			boosters[i] = Build.Wire(b);
			// The lock's opening, played when a lesson unlocks the booster.
			var lockBox = (GameObject)Build.Get(b, "lockContainer");
			var opening = Build.Clip(lockBox, "BoosterUnlock", 1f);
			lockBox.GetComponent<Animation>().clip = opening;
		}
		Build.Set(s, "levelLabel", Build.Add<LocalizedLabel>(header.gameObject), "targetViewPopulator", targets,
			"highScoreLabel", Build.Label(t, "HighScore", ""), "stars", stars, "preBoosterButtons", boosters,
			"playButton", Build.Button(t, s, "OnPlayButtonClicked", "PlayButton").gameObject,
			"facebookButton", Build.Button(t, s, "ConnectToFacebook", "FacebookButton"));
		Build.Button(t, s, "OnExitButtonClicked", "CloseButton");
		Build.Wire(s);
	}
}
