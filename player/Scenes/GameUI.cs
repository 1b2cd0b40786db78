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
		Panel<ObjectiveSummaryScreen>(ctx, "ObjectiveSummaryPanel");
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
		foreach (var name in new[] { "AxeBooster", "WhirlwindBooster", "LimestoneBooster", "MagicdustBooster" })
		{
			var b = Wire(Go<GameBoosterButton>(name, boosters.transform));
			b.gameObject.AddComponent<CountdownTimer>();
			buttons.Add(b);
		}
		var screen = Add<GameHudScreen>(hud, "limitsUIobj", limits, "boostersUIobj", boosters, "objectiveViewHandler", view,
			"boosterButtons", buttons, "baseParent", top.transform,
			"gameLimitLabel", Go<UILabel>("LimitCount", limits.transform), "gameLimitNameLabel", Label(limits.transform, "LimitName", "").gameObject);
		Wire(screen);
	}
}
