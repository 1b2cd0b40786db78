// GameScene's UI: the HUD and the level's popups under the ViewHandler.
using UnityEngine;
using static Build;

static class GameUI
{
	public static void Build(SceneContext ctx)
	{
		UIRoot(ctx, true);
		var hud = Panel<GameHudScreen>(ctx, "GameHUDPanel", true);
		hud.gameObject.AddComponent<Animator>();
		foreach (var b in (System.Collections.Generic.List<GameBoosterButton>)Get(hud, "boosterButtons")) b.gameObject.AddComponent<CountdownTimer>();
		Panel<ObjectiveSummaryScreen>(ctx, "ObjectiveSummaryPanel");
		BootScenes.Dialogs(ctx);
	}
}
