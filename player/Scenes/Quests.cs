// The quests of the world map: DailyQuestPanel (filled in on the plain panel LevelWorldMap.cs makes)
// with its three slots, main quest first (MainQuest, SideQuest1, SideQuest2: title, description, progress
// label and bar, objective and reward icons, DetailsBtn, RedeemBtn, SkipBtn on side quests), the quest's
// story popup DailyQuestPopupPanel and the skip popup DailyQuestSkipPanel; the HUD quest button's complete mark.
using UnityEngine;
using static Build;

static class QuestPanels
{
	[ScenePart("LevelWorldMap")]
	static void Map(SceneContext ctx)
	{
		Add<UISprite>(ctx.Views.Find("LevelSelectHUDPanel/PopupIcons/QuestButton/Complete").gameObject, "mSpriteName", "quest_complete");
		var g = ctx.Views.Find("DailyQuestPanel").gameObject;
		while (g.transform.childCount > 0) Object.DestroyImmediate(g.transform.GetChild(0).gameObject);
		var s = g.GetComponent<QuestsScreen>();
		var grid = Go<UIGrid>("Grid", g.transform);
		Set(s, "grid", grid, "questContainerList", new[] { Slot(grid.transform, "MainQuest", false), Slot(grid.transform, "SideQuest1", true), Slot(grid.transform, "SideQuest2", true) });
		Button(g.transform, s, "OnCloseButtonClicked", "CloseButton");

		var d = Panel(ctx, "DailyQuestPopupPanel", out QuestDetailsScreen details);
		Set(details, "questTitleLabel", Loc(d, "Title"), "questDialogLabel", Loc(d, "Dialog"), "questMascotIcon", Go<UISprite>("Mascot", d),
			"rewardIcon", Go<UISprite>("RewardIcon", d), "rewardValueLabel", Label(d, "RewardValue", ""));
		Button(d, details, "OnOkClicked", "OkButton");

		var k = Panel(ctx, "DailyQuestSkipPanel", out DailyQuestsSkipScreen skip);
		Label(k, "Text", "Skip this quest for gold?");
		Set(skip, "costLabel", Label(k, "Cost", ""));
		Button(k, skip, "OnOKClicked", "OkButton");
		Button(k, skip, "OnCancelClicked", "CancelButton");
	}

	static Transform Panel<T>(SceneContext ctx, string name, out T view) where T : View
	{
		var g = Go(name, ctx.Views, false);
		Add<UIPanel>(g);
		view = Add<T>(g);
		return g.transform;
	}

	static LocalizedLabel Loc(Transform parent, string name) => Add<LocalizedLabel>(Label(parent, name, "").gameObject);

	static QuestUIContainer Slot(Transform parent, string name, bool side)
	{
		var c = Go<QuestUIContainer>(name, parent);
		var t = c.transform;
		var bar = Go<UIProgressBar>("ProgressBar", t);
		bar.foregroundWidget = Go<UISprite>("Fill", bar.transform, "mSpriteName", "quest_bar");
		Set(c, "questTitleLabel", Loc(t, "Title"), "descLabel", Loc(t, "Description"), "progressLabel", Label(t, "Progress", ""), "progressBar", bar,
			"objectiveIcon", Go<UISprite>("ObjectiveIcon", t), "rewardIcon", Go<UISprite>("RewardIcon", t), "rewardvalueLabel", Label(t, "RewardValue", ""),
			"questDetailButton", Button(t, c, "OnDetailsClicked", "DetailsBtn"), "redeemButton", Button(t, c, "OnRedeemClicked", "RedeemBtn"));
		if (side) Button(t, c, "OnCancelQuestClicked", "SkipBtn");
		return c;
	}
}
