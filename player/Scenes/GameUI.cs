// GameScene's UI: the HUD (objectives tray, score and star bar, moves or time, boosters, shake) and the level's
// popups under the ViewHandler.
using System.Collections.Generic;
using UnityEngine;
using static Build;

static class GameUI
{
	public static void Build(SceneContext ctx)
	{
		UIRoot(ctx, true);
		Hud(ctx);
		var summary = Panel<ObjectiveSummaryScreen>(ctx, "ObjectiveSummaryPanel");
		var results = Panel<ResultsUIScreen>(ctx, "ResultsUIPanel");
		OnClick(((UIButton)Get(results, "continueButton")).gameObject, results, "OnQuitButtonClicked");
		OnClick(((UIButton)Get(results, "retryButton")).gameObject, results, "OnPlayAgainButtonClicked");
		OnClick(((UIButton)Get(results, "exitLevelButton")).gameObject, results, "OnQuitButtonClicked");
		OnClick(((UIButton)Get(results, "facebookButton")).gameObject, results, "ConnectToFacebook");
		// Retry opens the level's briefing as the map builds it (with the singletons it reads); its Play restarts the level.
		LevelWorldMapScene.Prelevel(ctx.UIRoot);
		Go<GravityCore.GravityLevelsPreview>("GravityLevelsPreview");
		LevelWorldMapScene.Briefing(ctx);
		var outOfMoves = Panel<OutOfMovesScreen>(ctx, "OutOfMovesPanel");
		var add = ((UIEventTrigger)Get(outOfMoves, "addButton")).gameObject;
		add.AddComponent<BoxCollider>();
		add.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(outOfMoves, "OnBuyButtonClicked"));
		// A locked booster's hint: its icon and the level that unlocks it, for 2.5 s.
		Panel<SpecialHintPanel>(ctx, "SpecialHintPanel");
		var hearts = Panel<HeartAnimScreen>(ctx, "HeartAnimPanel");
		foreach (var c in new[] { "defaultHeartContainer", "maxHeartContainer" })
			for (int i = 0; i < 5; i++)
			{
				var heart = Go<Animator>("Heart" + i, ((GameObject)Get(hearts, c)).transform);
				heart.enabled = false;
				Go<UISprite>("Full", heart.transform, "mSpriteName", "heart");
			}
		BootScenes.Dialogs(ctx);
	}

	static void Hud(SceneContext ctx)
	{
		var hud = Go("GameHUDPanel", ctx.Views);
		Add<UIPanel>(hud);
		hud.AddComponent<Animator>();
		var top = Go("TopCenterAnchor", hud.transform);
		var objectives = Go("ObjectivesContainer", top.transform);
		var collect = Go<UIGrid>("CollectContainer", objectives.transform);
		var subviews = new List<UIObjectiveSubView>();
		for (int i = 0; i < 3; i++) subviews.Add(Wire(Go<UIObjectiveSubView>("Goal" + i, collect.transform)));
		foreach (var sv in subviews) Set((UISprite)Get(sv, "cubeIcon"), "mSpriteName", "");
		var target = Wire(Go<UIObjectiveSubView>("TargetScore", objectives.transform));
		var view = Wire(Add<ObjectiveViewHandler>(objectives, "collectCubeGrid", collect, "collectCubeListView", subviews, "targetObjectiveView", target));
		Score(top.transform);
		var limits = Go("LeftPartContainer", Go("TopRightAnchor", hud.transform).transform);
		var boosters = Go("NewBoosterContainer", Go("BottomCenterAnchor", hud.transform).transform);
		var buttons = new List<GameBoosterButton>();
		string[] names = { "DestroyObsBooster", "AreaBombBooster", "LineBombBooster", "ColorBombBooster" };
		string[] icons = { "booster_Destroy", "booster_Area", "booster_Line", "booster_Color" };
		for (int i = 0; i < names.Length; i++)
		{
			var b = Go<GameBoosterButton>(names[i], boosters.transform);
			Add<UISprite>(b.gameObject, "mSpriteName", icons[i]);
			b.gameObject.AddComponent<BoxCollider>();
			b.gameObject.AddComponent<UIButton>();
			// The count and the gold price each in its own container (UpdateAmount and Lock switch the labels'
			// parents), both in the unlocked view; the level that unlocks it in the locked one.
			var unlock = Go("unlockContainer", b.transform);
			var locked = Go("lockContainer", b.transform);
			Set(b, "unlockContainer", unlock, "lockContainer", locked, "lockNumLabel", Label(locked.transform, "lockNumLabel", ""),
				"amountLabel", Label(Go("AmountContainer", unlock.transform).transform, "amountLabel", ""),
				"goldAmountLabel", Label(Go("GoldContainer", unlock.transform).transform, "goldAmountLabel", ""));
			Wire(b);
			b.gameObject.AddComponent<CountdownTimer>();
			((UISprite)Get(b, "whiteOverlay")).gameObject.AddComponent<TweenAlpha>();
			buttons.Add(b);
		}
		var screen = Add<GameHudScreen>(hud, "limitsUIobj", limits, "boostersUIobj", boosters, "objectiveViewHandler", view,
			"boosterButtons", buttons, "baseParent", top.transform,
			"gameLimitLabel", Go<UILabel>("LimitCount", limits.transform), "gameLimitNameLabel", Label(limits.transform, "LimitName", "").gameObject);
		Wire(screen);
	}

	// The running score and the star bar (UIGameScore: the label and three star sprites that fill by the level's
	// star scores), and the star that flies from the board to its slot as each star score is passed (UIScoreStar,
	// ScoreStarTween: shown after the event, its rays at arrival, then fading out).
	static void Score(Transform top)
	{
		var bar = Go("ScoreContainer", top);
		var slots = new UISprite[3];
		var stars = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			slots[i] = Go<UISprite>("Star" + (i + 1), bar.transform, "mSpriteName", "hud_star");
			var star = stars[i] = Go("ScoreStar" + (i + 1), slots[i].transform, false);
			var spin = Add<TweenRotation>(star, "to", new Vector3(0, 0, -360), "duration", 0.5f, "style", UITweener.Style.Loop);
			var fade = Add<TweenAlpha>(star, "from", 1f, "to", 0f, "duration", 1f);
			spin.enabled = fade.enabled = false;
			var tween = Add<ScoreStarTween>(star, "uiSprite", Add<UISprite>(star, "mSpriteName", "hud_star_gold"),
				"raySprite", Go<UISprite>("Rays", star.transform, "mSpriteName", "hud_star_rays"), "speed", 600f);
			fade.onFinished.Add(new EventDelegate(tween, "OnDestroyZeroAlpha"));
		}
		Add<UIGameScore>(bar, "scoreLabel", Label(bar.transform, "ScoreLabel", "0"), "starSpriteList", slots, "unfilledColor", Color.gray, "filledColor", Color.white);
		Add<UIScoreStar>(bar, "scoreStar", stars);
	}
}
