using System.IO;
using System.Linq;
using LandaRen;
using UnityEngine;
using Xunit;

// Tutorials from the real start: level 1's tutorial, its skip, a map tutorial, the lessons beyond level 1 (a bomb
// lesson, a booster lesson, the dragon shop on the map); the step rules in-process.
public class TutorialTests
{
	const string Waters = "drag -1.55 -3.11 -0.68 -3.06 0.03 -2.40\n", Fires = "drag -1.85 1.25 -1.75 0.25 -0.94 0.58\n";

	static string Prefs(string data) => File.ReadAllText(Path.Combine(data, "PlayerPrefs.json"));

	static string Run(string script, string data) => HostRun.Run(script, data: data);

	static void Level(string data, int n) => HostRun.PlayerPrefs(data, "{\"i\":{\"useTestLevel\":1,\"LevelEditorTestLevel\":" + n + "},\"s\":{}}");

	[Fact]
	public void NewPlayerIsGuidedThroughLevel1ThenPlaysOnAndMeetsTheLevel2Preview()
	{
		var data = HostRun.NewData();
		try
		{
			var o = Run("wait 6\nscreen\n" + Fires + "screen\n" + Waters + "wait 0.5\nscreen\nwait 3\nscreen\n" + Fires +
				"wait 4\ndrag -1.19 0.41 -1.22 -0.03 -0.70 -0.79\nwait 10\nclick continueButton\nwait 10\nscreen\n" +
				"click 1_2\nclick LevelBriefingScreenPanel/PlayButton\nquit\n", data);
			var intro = HostRun.After(o, "screen", 0);
			Assert.Contains("label \"Drag across the glowing water cubes to link them.\"\n", intro);
			Assert.Contains("button SkipButton", intro);
			Assert.Matches("sprite (pointed|pressed)Hand tutorial_hand", intro);
			// Only the three tagged waters are lit (drawn by their animation); the rest are dimmed.
			Assert.Equal(3, intro.Split('\n').Count(l => l.StartsWith("sprite body01 cube_")));
			// Untagged cubes don't combine: no move spent.
			Assert.Contains("label \"15\"", HostRun.After(o, "screen", 1));
			var moves = HostRun.After(o, "screen", 2);
			Assert.Contains("label \"14\"", moves);
			Assert.Contains("Your moves are shown up here.", moves);
			Assert.Contains("label \"Link three or more cubes of one colour. Collect 5 fire cubes to win!\"", HostRun.After(o, "screen", 3));
			Assert.Contains("420_Tutorial [LevelNumber, 1],[Skipped, False]", o);
			Assert.Contains("EndGameHandler - Goals Achieved", o);
			var map = HostRun.After(o, "screen", 4);
			Assert.Contains("screen LevelWorldMap\npanel UI Root\n  sprite Hand tutorial_hand", map);
			Assert.Contains("sprite mascot tutorial_mascot", map);
			Assert.Contains("sprite L text_L", map);
			Assert.Contains("\"tutorialCompleted_1\": 1", Prefs(data));
			Assert.Contains("\"tutorialprelevelCompleted_2\": 1", Prefs(data));
		}
		finally { Directory.Delete(data, true); }
	}

	// Skip ends the tutorial at once and saves it; the board is then free; a restart doesn't show it again.
	[Fact]
	public void SkipEndsTheTutorialAndItIsNotShownAgain()
	{
		var data = HostRun.NewData();
		try
		{
			var o = Run("wait 6\nclick SkipButton\nwait 4\n" + Fires + "wait 3\nscreen\nquit\n", data);
			Assert.Contains("420_Tutorial [LevelNumber, 1],[Skipped, True]", o);
			Assert.Contains("CubeHPY", HostRun.After(o, Fires.Trim()));
			Assert.Contains("label \"14\"", HostRun.After(o, "screen"));
			Assert.Contains("\"tutorialCompleted_1\": 1", Prefs(data));
			o = Run("wait 10\nscreen\n" + Fires + "wait 1\nscreen\n", data);
			Assert.Contains("Tutorial completed for : 1", o);
			Assert.DoesNotContain("StartTutorial", o);
			Assert.DoesNotContain("TutorialPanel", HostRun.After(o, "screen", 0));
			Assert.Contains("label \"14\"", HostRun.After(o, "screen"));
		}
		finally { Directory.Delete(data, true); }
	}

	// The quest button tutorial at level 9: hand and mascot, the click moves it on, the mascot leaves and it is saved.
	[Fact]
	public void MapTutorialIsSavedUnderItsLevelAndNotShownAgain()
	{
		var data = HostRun.NewData();
		try
		{
			HostRun.Played(data, 9);
			const string ToMap = "wait 3\nclick PlayButton\nwait 8\nscreen\n";
			var o = Run(ToMap + "click QuestButton\nwait 1\nscreen\nwait 4\nscreen\nquit\n", data);
			var shown = HostRun.After(o, "screen", 0);
			Assert.Contains("panel UI Root\n  sprite Hand tutorial_hand", shown);
			Assert.Contains("sprite Q text_Q", shown);
			var next = HostRun.After(o, "screen", 1);
			Assert.Contains("panel UI Root/DailyQuestPanel", next);
			Assert.DoesNotContain("tutorial_hand", next);
			Assert.Contains("sprite W text_W", next);
			Assert.DoesNotContain("tutorial_mascot", HostRun.After(o, "screen", 2));
			Assert.Contains("\"tutorialprelevelCompleted_9\": 1", Prefs(data));
			o = Run(ToMap, data);
			Assert.DoesNotContain("LoadMascot", o);
			Assert.Contains("panel UI Root/LevelBriefingScreenPanel", HostRun.After(o, "screen"));
		}
		finally { Directory.Delete(data, true); }
	}

	// Level 2's bomb lesson: the hand on the six focused fires; linking them leaves an area bomb the hand moves onto;
	// tapping it ends the lesson, which is saved, and the level goes on.
	[Fact]
	public void Level2TeachesTheAreaBombAndIsSaved()
	{
		var data = HostRun.NewData();
		try
		{
			Level(data, 2);
			var o = Run("wait 6\nscreen\ndrag -2 -1.2 -1 -1.2 0 -1.2 1 -1.2 2 -1.2 2 -2.2\nwait 1\nscreen\npress 2 -2.2\nrelease\nwait 5\n" +
				"drag -2 0.8 -1 0.8 0 0.8\nwait 1\nscreen\nquit\n", data);
			var intro = HostRun.After(o, "screen", 0);
			Assert.Contains("label \"Link the six glowing fire cubes to make a bomb.\"", intro);
			Assert.Equal(6, intro.Split('\n').Count(l => l.StartsWith("sprite body01 cube_fire")));
			Assert.Matches("sprite (pointed|pressed)Hand \\S+ -2\\.00,", intro);
			var bomb = HostRun.After(o, "screen", 1);
			Assert.Contains("sprite bomb bomb_area 2.00,-2.20", bomb);
			Assert.Contains("label \"Tap the bomb to blow it up!\"", bomb);
			Assert.Matches("sprite (pointed|pressed)Hand \\S+ 2\\.0", bomb);
			Assert.Contains("420_Tutorial [LevelNumber, 2],[Skipped, False]", o);
			Assert.Contains("label \"18\"", HostRun.After(o, "screen", 2));
			Assert.Contains("\"tutorialCompleted_2\": 1", Prefs(data));
		}
		finally { Directory.Delete(data, true); }
	}

	// Level 5's goals lesson: the hand on the three focused fires; linking them stops the display's effects and puts
	// a hand over the goals with the score to reach; its clip's end ends the lesson, which is saved.
	[Fact]
	public void Level5PointsAtTheScoreGoalAndIsSaved()
	{
		var data = HostRun.NewData();
		try
		{
			Level(data, 5);
			var o = Run("wait 6\nscreen\ndrag -2 -3.2 -1 -3.2 0 -3.2\nwait 1\nscreen\nwait 5\nquit\n", data);
			var intro = HostRun.After(o, "screen", 0);
			Assert.Contains("label \"Link the glowing fire cubes.\"", intro);
			Assert.Equal(3, intro.Split('\n').Count(l => l.StartsWith("sprite body01 cube_fire")));
			Assert.Matches("sprite (pointed|pressed)Hand \\S+ -2\\.00,", intro);
			var goals = HostRun.After(o, "screen", 1);
			Assert.Contains("label \"Your goal is up here: score 1000 points to win.\"", goals);
			Assert.Contains("label \"19\"", goals);
			Assert.Contains("sprite hand tutorial_hand", goals);
			Assert.Contains("420_Tutorial [LevelNumber, 5],[Skipped, False]", o);
			Assert.Contains("\"tutorialCompleted_5\": 1", Prefs(data));
		}
		finally { Directory.Delete(data, true); }
	}

	// The axe's lesson takes the booster path: three free axes fly from the panel's mascot to the button (no skip),
	// the hand then on the button; clicking it points at the focused box, the axe chops it, the next group of cubes
	// lights up; linking them sends the hand back to the button; chopping the second box ends it.
	[Fact]
	public void Level13TeachesTheAxeThroughItsButton()
	{
		var data = HostRun.NewData();
		try
		{
			Level(data, 13);
			var o = Run("wait 10\nscreen\nclick DestroyObsBooster\nwait 1\nscreen\npress -1 -2.2\nrelease\nwait 2\nscreen\n" +
				"drag -2 0.8 -1 0.8 0 0.8\nwait 1\nclick DestroyObsBooster\npress 1 -2.2\nrelease\nwait 2\nscreen\nquit\n", data);
			var flown = HostRun.After(o, "screen", 0);
			Assert.Contains("button DestroyObsBooster\n  sprite DestroyObsBooster booster_Destroy\n  label \"3\"", flown);
			Assert.DoesNotContain("SkipButton", flown);
			Assert.Matches("sprite (pointed|pressed)Hand ", flown);
			Assert.Contains("label \"Tap the glowing box to chop it.\"", HostRun.After(o, "screen", 1));
			var chopped = HostRun.After(o, "screen", 2);
			Assert.DoesNotContain("obs_box_wood_2 -1.00,-2.20", chopped);
			Assert.Contains("label \"Now link the glowing water cubes.\"", chopped);
			var end = HostRun.After(o, "screen", 3);
			Assert.DoesNotContain("obs_box_wood", end);
			Assert.Contains("420_Tutorial [LevelNumber, 13],[Skipped, False]", o);
			Assert.Contains("\"tutorialCompleted_13\": 1", Prefs(data));
		}
		finally { Directory.Delete(data, true); }
	}

	// Level 6's shake lesson on its preset board: once charged, the shake button shakes the board's cubes.
	[Fact]
	public void Level6sShakeShakesThePresetCubes()
	{
		var data = HostRun.NewData();
		try
		{
			Level(data, 6);
			var o = Run("wait 10\ndrag -1 -1.2 0 -1.2 1 -1.2\nwait 18\nclick shakeButton\nwait 6\nquit\n", data);
			Assert.Contains("SFX CubeShake", HostRun.After(o, "click shakeButton"));
			Assert.DoesNotContain("no shake elements", o);
			Assert.Contains("420_Tutorial [LevelNumber, 6],[Skipped, False]", o);
		}
		finally { Directory.Delete(data, true); }
	}

	// Level 41's lesson moves the meat (kinematic) down onto the detector, which collects it: the goal goes to 1.
	[Fact]
	public void Level41sMeatIsCollectedOnTheDetector()
	{
		var data = HostRun.NewData();
		try
		{
			Level(data, 41);
			var o = Run("wait 6\ndrag -1 -3.2 0 -3.2 1 -3.2\nwait 6\nscreen\nquit\n", data);
			Assert.Contains("sprite cubeIcon collectmeat\n  label \"1\"", HostRun.After(o, "screen"));
			Assert.Contains("420_Tutorial [LevelNumber, 41],[Skipped, False]", o);
		}
		finally { Directory.Delete(data, true); }
	}

	// The map's dragon-shop lesson at 16: the mascot speaks, the hand is on the shop (TopCenterAnchor/ShopContainer);
	// opening the shop ends it and saves it.
	[Fact]
	public void TheMapPointsAtTheDragonShopOnLevel16()
	{
		var data = HostRun.NewData();
		try
		{
			HostRun.Played(data, 16);
			var o = Run("wait 3\nclick PlayButton\nwait 10\nscreen\nclick ShopButton\nwait 1\nscreen\nquit\n", data);
			var shown = HostRun.After(o, "screen", 0);
			Assert.Contains("panel UI Root\n  sprite Hand tutorial_hand", shown);
			Assert.Contains("sprite D text_D", shown);
			Assert.DoesNotContain("LevelBriefingScreenPanel", shown);
			Assert.Contains("panel UI Root/ShoppingPanel", HostRun.After(o, "screen", 1));
			Assert.Contains("\"tutorialprelevelCompleted_16\": 1", Prefs(data));
		}
		finally { Directory.Delete(data, true); }
	}

	// A step takes only the next expected event; a delay step ends by itself 5 s later (its timer posts DELAY_EVENT).
	[Fact]
	public void AStepTakesOnlyTheNextEventAndADelayStepEndsByItself()
	{
		EngineHost.Reset();
		Host.RegisterAll();
		TutorialHandler handler = null;
		DisplayElement display = null;
		EngineHost.Build(() =>
		{
			handler = new GameObject("TutorialHandler").AddComponent<TutorialHandler>();
			display = Build.Go<DisplayElement>("tutorialdisplay7", handler.transform, "level", 7,
				"requiredEvents", new[] { TutorialEvent.COMBINED_CUBES, TutorialEvent.DELAY_EVENT });
		});
		Build.Set(handler, "displayElement", display, "tutorialAvailable", true, "level", 7, "panel", TutorialPanel.Create());
		void Post(TutorialEvent e)
		{
			var p = new Parameters();
			p.PutExtra("event", (int)e);
			EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_EVENT, p);
		}
		Post(TutorialEvent.BOMB_CREATED_AREA);
		Post(TutorialEvent.DELAY_EVENT);
		Assert.True(display.IsExpectingEvent(TutorialEvent.COMBINED_CUBES));
		Assert.True(handler.AllowCubeCombination());
		Post(TutorialEvent.COMBINED_CUBES);
		Assert.False(handler.AllowCubeCombination());
		EngineHost.Run(4.5f);
		Assert.True(display.IsExpectingEvent(TutorialEvent.DELAY_EVENT));
		EngineHost.Run(1f);
		Assert.True(display.HasCompletedTutorials());
		EngineHost.Reset();
	}
}
