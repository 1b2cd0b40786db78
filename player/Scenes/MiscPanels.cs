// The settings, language, rate-us, feedback, coming-soon and help panels of the world map (filled in on the
// plain panels LevelWorldMap.cs makes; the help panel in a level too), the debug build's cheat entry and
// CheatsPanel (map and level), the DataCubesPanel that F12 opens (DCTestScreen) and the DebugScreen readout.
using UnityEngine;
using static Build;

static class MiscPanels
{
	[ScenePart("LevelWorldMap")]
	static void Map(SceneContext ctx)
	{
		var v = ctx.Views;
		var lang = v.Find("LanguagesPanel").GetComponent<LanguagesScreen>();
		Label(lang.transform, "Title", "Choose your language");
		// names and calls are parallel arrays: index i pairs a button's text with its handler on
		// the LanguagesScreen, so both must keep the same order. The loop runs to names.Length, so
		// an extra call is ignored and a missing one throws.
		string[] names = { "English", "Portugues", "Russkiy", "Espanol", "Indonesia", "Turkce" };
		string[] calls = { "OnEnglishLanguageSelected", "OnTestLanguageSelected", "OnTest2LanguageSelected", "OnTest3LanguageSelected", "OnTest4LanguageSelected", "OnTest5LanguageSelected" };
		for (int i = 0; i < names.Length; i++) Label(Button(lang.transform, lang, calls[i], names[i]).transform, "Label", names[i]);

		// The HelpPanel is found under ctx.Views here. In a level it is made by
		// LevelWorldMapScene.Plain instead.
		Help(v.Find("HelpPanel"));

		// These panels are looked up by name, not created, so each must already exist under
		// ctx.Views and carry its screen component.
		var rate = v.Find("RateUsPanel").GetComponent<RateUsScreen>();
		Label(rate.transform, "Text", "Enjoying the game? Rate us!");
		Button(rate.transform, rate, "OnRateClick", "RateButton");
		Button(rate.transform, rate, "OnMaybeLaterClick", "LaterButton");

		var fb = v.Find("FeedbackPanel").GetComponent<FeedbackScreen>();
		var marks = new GameObject[5];
		// The feedback texts are in handler order. The button for index i calls
		// OnFeedback(i+1)Clicked and is named Feedback(i+1), so i = 0 gives "OnFeedback1Clicked"
		// on "Feedback1" with "It's too difficult".
		string[] texts = { "It's too difficult", "It's too easy", "The gameplay is confusing", "It's boring", "I love it" };
		for (int i = 0; i < 5; i++)
		{
			var b = Button(fb.transform, fb, "OnFeedback" + (i + 1) + "Clicked", "Feedback" + (i + 1));
			Label(b.transform, "Label", texts[i]);
			// Each button's "Submitted" child goes into marks at the same index, so
			// submitSprites[i] belongs to feedback i+1.
			marks[i] = Go("Submitted", b.transform, false);
		}
		Set(fb, "submitSprites", marks);
		var close = v.Find("FeedbackPanel/CloseButton").GetComponent<UIButton>();
		// Clearing first replaces whatever handlers the close button already had. Without it,
		// those would still run alongside OnCloseButtonClicked.
		close.onClick.Clear();
		close.onClick.Add(new EventDelegate(fb, "OnCloseButtonClicked"));

		var soon = v.Find("ComingSoonPanel").GetComponent<ComingSoonScreen>();
		Button(soon.transform, soon, "OnFacebookButtonClick", "FacebookButton");
		Button(soon.transform, soon, "OnFollowTwitterClick", "TwitterButton");
		// showMoreAppsButton is read from the screen rather than built here, so that object must
		// already be set on the ComingSoonScreen.
		OnClick(((GameObject)Get(soon, "showMoreAppsButton")), soon, "OnMoreAppsClick");

		// The cheat entry goes on the map's HUD panel. In a level, Game puts it on GameHUDPanel.
		Cheats(ctx, v.Find("LevelSelectHUDPanel"));
		DataCubes(ctx);
		var dbg = Go<DebugScreen>("DebugScreen");
		// Layer 5 is Unity's built-in UI layer.
		dbg.gameObject.layer = 5;
		Add<UIPanel>(dbg.gameObject);
		// The four readout labels start empty.
		Set(dbg, "buildNumberLabel", Label(dbg.transform, "Build", ""), "fpsLabel", Label(dbg.transform, "Fps", ""),
			"memoryLabel", Label(dbg.transform, "Memory", ""), "loadTimeLabel", Label(dbg.transform, "LoadTime", ""));
	}

	// In a level: the cheats, and the map's HelpPanel that the pause panel opens.
	[ScenePart("GameScene")]
	static void Game(SceneContext ctx)
	{
		Cheats(ctx, ctx.Views.Find("GameHUDPanel"));
		Help(LevelWorldMapScene.Plain(ctx, "HelpPanel", typeof(HelpScreen)).transform);
	}

	static void Help(Transform help) => Label(help, "Text", "Drag across three or more cubes of the same colour to clear them.");

	// The cheat entry (DebugCheatsButton hides it outside a debug build) and the panel it opens, in four tabs.
	static void Cheats(SceneContext ctx, Transform hud)
	{
		var entry = Go<DebugCheatsButton>("CheatsButton", hud);
		OnClick(entry.gameObject, entry, "OnCheatButtonClicked");
		// The panel is parented to ctx.Views, not to the HUD, so only the entry button sits on the
		// HUD.
		var g = Go("CheatsPanel", ctx.Views, false);
		Add<UIPanel>(g);
		var s = Add<CheatsScreen>(g);
		var tabs = new GameObject[4];
		// Row i of this jagged array fills tab i+1, which has 8, 6, 3 and 7 cheats in turn. Each
		// cheat button calls its method on the CheatsScreen.
		string[][] cheats = {
			new[] { "OnCompleteLevelClicked", "OnFailLevelClicked", "OnUnlockAllLevelsClicked", "OnLockAllLevelsClicked", "OnNextLevelClicked", "OnGoToBossClicked", "OnGoToChapterGateClicked", "OnJumpToLevelClicked" },
			new[] { "OnRefillHeartsClicked", "OnEmptyHeartsClicked", "OnForceReachLimit", "OnAddGoldButtonClicked", "AddMapPiece", "ClearDataCubes" },
			new[] { "OnAddToMainQuestClicked", "OnAddToSideQuest1Clicked", "OnAddToSideQuest2Clicked" },
			new[] { "SendExtraMove", "AskExtraMove", "OpenSupportFriend", "OpenFeedPosting", "OpenRewardAds", "OpenInterstitial", "OpenMoreApps" } };
		for (int i = 0; i < 4; i++)
		{
			// Tab button i calls OnTab(i+1)Clicked, so i = 2 gives "OnTab3Clicked" on "Tab3".
			Button(g.transform, s, "OnTab" + (i + 1) + "Clicked", "Tab" + (i + 1));
			tabs[i] = Go("TabView" + (i + 1), g.transform);
			foreach (var c in cheats[i]) Button(tabs[i].transform, s, c);
		}
		// The unlimited-shake toggle goes in the second tab, after its six cheats. Its label
		// starts at "Unli Shake OFF".
		var shake = Button(tabs[1].transform, s, "OnUnliShakeButtonClicked", "UnliShake");
		Label(shake.transform, "Label", "Unli Shake OFF");
		// The jump-level field sits in the first tab, and the quest counter in the third with "1"
		// as its starting value.
		Set(s, "tabViews", tabs, "unliShakeToggleButton", shake, "jumpLevelField", Go<UIInput>("JumpLevel", tabs[0].transform),
			"questCounterField", Go<UIInput>("QuestCounter", tabs[2].transform, "mValue", "1"));
		Button(g.transform, s, "OnExitButtonClicked", "ExitButton");
	}

	// F12's DataCubesPanel: the saved data modules in three tabs (boosters, extra moves, level stars).
	static void DataCubes(SceneContext ctx)
	{
		var g = Go("DataCubesPanel", ctx.Views, false);
		Add<UIPanel>(g);
		var s = Add<DCTestScreen>(g);
		var tabs = new GameObject[3];
		string[] opens = { "OpenBoosterTab", "OpenExtraMovesTab", "OpenLevelStarTab" };
		for (int i = 0; i < 3; i++) { Button(g.transform, s, opens[i], "Tab" + (i + 1)); tabs[i] = Go("TabView" + (i + 1), g.transform); }
		foreach (var name in new[] { "InGameBoosterDestroyObstacle", "PreLevelBoosterWhirlwind" })
		{
			// Names starting with "InGame" get boosterType 1, the others 0. So
			// InGameBoosterDestroyObstacle is 1 and PreLevelBoosterWhirlwind is 0, and both sit in
			// the first tab.
			var b = Go<DCBoosterView>(name, tabs[0].transform, "boosterType", name.StartsWith("InGame") ? 1 : 0);
			Set(b, "counter", Label(b.transform, "Count", ""));
			Button(b.transform, b, "OnAddBoosterClick", "Add");
			Button(b.transform, b, "OnDeductBoosterClick", "Deduct");
		}
		// i = 1 and i = 2 fill the second and third tabs. Each gets its own DCLevelDataView whose
		// level input starts at "1" and star input at "3".
		for (int i = 1; i < 3; i++)
		{
			var d = Go<DCLevelDataView>("LevelData", tabs[i].transform);
			Set(d, "levelInput", Go<UIInput>("Level", d.transform, "mValue", "1"), "dataCountLabel", Label(d.transform, "Count", ""),
				"starCountInput", Go<UIInput>("Stars", d.transform, "mValue", "3"));
			// The second tab gets the extra-move view, add and deduct calls; the third gets the
			// star view and set calls.
			string[] calls = i == 1 ? new[] { "ViewExtraMovesData", "OnAddExtraMovesClick", "OnDeductExtraMovesClick" } : new[] { "ViewLevelStarData", "OnSetLevelStarClick" };
			foreach (var c in calls) Button(d.transform, d, c);
		}
		Set(s, "tabs", tabs);
		// The close button calls Hide on the DCTestScreen.
		Button(g.transform, s, "Hide", "CloseButton");
	}
}
