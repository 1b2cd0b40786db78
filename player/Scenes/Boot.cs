// The boot path's scenes: SplashScene (the splash and the persistent loaders), MainMenuScene, CleanupScene.
using UnityEngine;

static class BootScenes
{
	public const float SplashLength = 2f;

	// The splash's clip ends in the animation event that calls SplashScene.TransitionToMainMenuScene. The
	// objects that live across scenes (DontDestroyOnLoad in their Awake) start here.
	[Scene("SplashScene")]
	static void Splash(SceneContext ctx)
	{
		var root = Build.UIRoot(ctx, false);
		var splash = Build.Go<SplashScene>("SplashScene", root);
		Build.Go<UISprite>("Logo", splash.transform, "mSpriteName", "splash_logo");
		var clip = Build.Clip(splash.gameObject, "Splash", SplashLength, SplashLength, "TransitionToMainMenuScene");
		splash.GetComponent<Animation>().clip = clip;
		LoadingManager();
		var wml = Build.Go<WorldMapLoader>("WorldMapLoader");
		Build.Set(wml, "chapterParent", Build.Go("ChapterParent", wml.transform).transform, "barrierPool", Build.Go("BarrierPool", wml.transform).transform);
		var ch = Build.Go<ChapterHandler>("ChapterHandler");
		Build.Set(ch, "objectPool", Build.Go("ObjectPool", ch.transform).transform);
		Build.Go<SocialInitialization>("SocialInitialization");
		Build.Wire(Build.Go<AnalyticsManager>("AnalyticsManager"));
	}

	// The loading curtain: a UI panel (faded in and out by LoadingManager) holding the loader and the
	// loading bar with its tip and dots.
	static void LoadingManager()
	{
		var lm = Build.Go<LoadingManager>("LoadingManager");
		lm.gameObject.layer = 5;
		Build.Add<UIRoot>(lm.gameObject);
		var scaling = Build.Go<UIScaling>("Scaling", lm.transform);
		var mini = Build.Go<UIPanel>("MiniLoader", scaling.transform);
		var loader = Build.Go("Loader", mini.transform);
		Build.Go<UISprite>("Spinner", loader.transform, "mSpriteName", "loader");
		var promote = Build.Go("LoadingBar", mini.transform);
		var bar = Build.Go<LoadingBarScreen>("LoadingBarScreen", promote.transform);
		Build.Set(bar, "continueButton", Build.Button(bar.transform, lm, "OnContinueClicked", "ContinueButton"));
		Build.Wire(bar);
		Build.Set(lm, "dncLoader", loader, "crossPromoteRoot", promote, "miniloaderRoot", mini.gameObject, "loadingBarScreen", bar, "uiScaling", scaling);
	}

	[Scene("MainMenuScene")]
	static void MainMenu(SceneContext ctx)
	{
		var root = Build.UIRoot(ctx, true);
		var panel = Build.Go("MainMenuPanel", root);
		Build.Add<UIPanel>(panel);
		var menu = Build.Add<MainMenuScreen>(panel);
		Build.Button(panel.transform, menu, "OnPlayButtonClicked", "PlayButton");
		Build.Button(panel.transform, menu, "ExtendedSettingsToggle", "SettingsButton");
		var ext = Build.Go("ExtendedSettings", panel.transform);
		Build.Clip(ext, "settingBtns", 0.5f);
		Build.Button(ext.transform, menu, "OnFacebookLikeButtonClicked", "LikeButton");
		Build.Button(ext.transform, menu, "OnFeedbackButtonClicked", "FeedbackButton");
		Build.Set(menu, "extendedSettings", ext, "sfxToggleButton", Toggle(ext.transform, "Sound"), "bgmToggleButton", Toggle(ext.transform, "Music"),
			"connectButton", Build.Button(panel.transform, menu, "OnConnectToFbButtonClicked", "ConnectButton"),
			"logoutButton", Build.Button(panel.transform, menu, "OnDisconnectToFacebookClicked", "LogoutButton"),
			"uiScaling", Build.Add<UIScaling>(panel), "settingsAnimation", ext.GetComponent<Animation>());
		Build.Go<MainMenuScene>("MainMenuScene", null, "mainMenuPanel", panel);
		Dialogs(ctx);
		Overlay(ctx);
	}

	// A two-button toggle (<name>Toggle): the buttons <name>On and <name>Off both flip it.
	static NewToggleButton Toggle(Transform parent, string name)
	{
		var t = Build.Go<NewToggleButton>(name + "Toggle", parent);
		return Build.Set(t, "onButton", Build.Button(t.transform, t, "OnToggleClicked", name + "On"), "offButton", Build.Button(t.transform, t, "OnToggleClicked", name + "Off"));
	}

	// The dialogs every UI scene has: GenericDialogPanel and ConnectionLostPanel.
	public static void Dialogs(SceneContext ctx)
	{
		Build.Panel<GenericDialog>(ctx, "GenericDialogPanel");
		var lost = Build.Panel<NoConnectionScreen>(ctx, "ConnectionLostPanel");
		Build.Label(lost.transform, "Message", "No connection");
		Build.Button(lost.transform, lost, "OnCloseButtonClicked", "CloseButton");
		Build.OnClick(((UIButton)Build.Get(lost, "reconnectButton")).gameObject, lost, "OnReconnectClicked");
	}

	// The busy overlay (LoadingOverlay hides itself on Awake; Show/Hide turn it on and off).
	public static void Overlay(SceneContext ctx)
	{
		var o = Build.Go<LoadingOverlay>("LoadingOverlay", ctx.UIRoot);
		Build.Add<UIPanel>(o.gameObject);
		Build.Go<UISprite>("Spinner", o.transform, "mSpriteName", "loading_spinner");
	}

	// Empty: loaded before the world map so the previous scene is gone first.
	[Scene("CleanupScene")]
	static void Cleanup(SceneContext ctx) { }
}
