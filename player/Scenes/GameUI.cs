// GameScene's UI: the HUD (objectives tray, moves or time, boosters, shake) and the level's popups under the
// ViewHandler.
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
		var outOfMoves = Panel<OutOfMovesScreen>(ctx, "OutOfMovesPanel");
		var add = ((UIEventTrigger)Get(outOfMoves, "addButton")).gameObject;
		add.AddComponent<BoxCollider>();
		add.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(outOfMoves, "OnBuyButtonClicked"));
		var hearts = Panel<HeartAnimScreen>(ctx, "HeartAnimPanel");
		foreach (var c in new[] { "defaultHeartContainer", "maxHeartContainer" })
			for (int i = 0; i < 5; i++)
			{
				var heart = Go<Animator>("Heart" + i, ((GameObject)Get(hearts, c)).transform);
				heart.enabled = false;
				Go<UISprite>("Full", heart.transform, "mSpriteName", "heart");
			}
		var gold = Go("GetMoreGoldPanel", ctx.Views, false);
		Add<UIPanel>(gold);
		var grid = Go<UIGrid>("Grid", gold.transform);
		var packs = new List<GoldContainerView>();
		for (int i = 0; i < 5; i++) packs.Add(Wire(Go<GoldContainerView>("GoldPack" + i, grid.transform)));
		foreach (var p in packs) ((Component)Get(p, "buyButton")).gameObject.AddComponent<TweenScale>();
		Wire(Add<GetMoreGoldScreen>(gold, "uiGrid", grid, "goldContainerListView", packs));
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
		var limits = Go("LeftPartContainer", Go("TopRightAnchor", hud.transform).transform);
		var boosters = Go("NewBoosterContainer", Go("BottomCenterAnchor", hud.transform).transform);
		var buttons = new List<GameBoosterButton>();
		foreach (var name in new[] { "DestroyObsBooster", "AreaBombBooster", "LineBombBooster", "ColorBombBooster" })
		{
			var b = Go<GameBoosterButton>(name, boosters.transform);
			b.gameObject.AddComponent<BoxCollider>();
			b.gameObject.AddComponent<UIButton>();
			// The amount and the price each sit in a container of their own, which the button shows or hides, under
			// the part an unlocked button shows; the unlock level under the part a locked one shows.
			var unlocked = Go("unlockContainer", b.transform);
			var locked = Go("lockContainer", b.transform);
			Set(b, "unlockContainer", unlocked, "amountLabel", Go<UILabel>("amountLabel", Go("Amount", unlocked.transform).transform),
				"goldAmountLabel", Go<UILabel>("goldAmountLabel", Go("Price", unlocked.transform).transform),
				"lockContainer", locked, "lockNumLabel", Go<UILabel>("lockNumLabel", locked.transform));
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
}
