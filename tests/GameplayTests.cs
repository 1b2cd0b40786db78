using System;
using System.Linq;
using Xunit;

// Playing a level, from the real start (levels other than 1 through the game's level-editor
// test hook, PlayerPrefs useTestLevel/LevelEditorTestLevel).
public class GameplayTests
{
	static string Level(int n) => "{\"i\":{\"useTestLevel\":1,\"LevelEditorTestLevel\":" + n + "},\"s\":{}}";
	// Level 1 as a player who has done its tutorial (TutorialTests cover the tutorial).
	static void TutorialDone(string data) => HostRun.PlayerPrefs(data, "{\"i\":{\"tutorialCompleted_1\":1},\"s\":{}}");

	static int Cubes(string screen, string colour) => screen.Split('\n').Count(l => l.StartsWith("sprite body01 cube_" + colour + " "));

	[Fact]
	public void ChainOfThreeSameColourClearsScoresSpendsAMoveAndRefills()
	{
		var o = HostRun.Run("wait 10\nscreen\ndrag -1.55 -3.11 -0.68 -3.06\ndrag -0.68 -3.06 -1.03 -2.29 -0.59 -2.16\nscreen\n" +
			"drag -1.55 -3.11 -0.68 -3.06 0.03 -2.40\nscreen\nwait 1\nscreen\n", TutorialDone);
		var start = HostRun.After(o, "screen", 0);
		Assert.Contains("label \"15\"", start);
		Assert.Equal(26, start.Split('\n').Count(l => l.StartsWith("sprite body01 cube_")));
		// A chain of 2, and water-air-water, clear nothing and spend no move.
		var after = HostRun.After(o, "screen", 1);
		Assert.Contains("label \"15\"", after);
		Assert.Equal(Cubes(start, "water"), Cubes(after, "water"));
		Assert.Matches("CubeSad|CubeDisappointed", HostRun.After(o, "drag -1.55 -3.11 -0.68 -3.06"));
		// Three waters: cleared, a move spent, refilled 0.3 s later.
		Assert.Contains("CubeHPY", HostRun.After(o, "drag -1.55 -3.11 -0.68 -3.06 0.03 -2.40"));
		Assert.Contains("label \"14\"", HostRun.After(o, "screen", 2));
		var refilled = HostRun.After(o, "screen", 3);
		Assert.Equal(26, refilled.Split('\n').Count(l => l.StartsWith("sprite body01 cube_")));
		Assert.DoesNotContain("sprite body01 cube_water -1.55,-3.11", refilled);
		Assert.DoesNotContain("Exception", o);
	}

	[Fact]
	public void LongChainLeavesALineBombThatExplodesWhenTapped()
	{
		var o = HostRun.Run("wait 10\ndrag -0.06 0.10 -0.94 0.58 -1.75 0.25 -1.22 -0.03 -0.70 -0.79 -1.55 -1.27\nwait 1\nscreen\n" +
			"press -1.55 -1.27\nrelease\nwait 2\nscreen\n", d => HostRun.PlayerPrefs(d, Level(11)));
		var made = HostRun.After(o, "screen", 0);
		Assert.Contains("Created_LINE_BOMB", o);
		Assert.Contains("sprite bomb bomb_line -1.55,-1.27", made);
		Assert.Contains("label \"9\"", made);
		var after = HostRun.After(o, "screen", 1);
		Assert.Contains("Triggered_LINE_BOMB", o);
		Assert.DoesNotContain("bomb_line", after);
		Assert.Contains("label \"8\"", after);
	}

	[Fact]
	public void ChainBesideABlockerHitsItAndABrokenBlockerCountsForItsObjective()
	{
		var o = HostRun.Run("wait 10\nscreen\ndrag -1.55 -3.11 -0.68 -3.06 0.03 -2.40 0.65 -2.07 0.55 -1.39\nwait 2\nscreen\n", d => HostRun.PlayerPrefs(d, Level(15)));
		var start = HostRun.After(o, "screen", 0);
		Assert.Contains("sprite blocker obs_box_wood_2 -1.20,-1.20", start);
		Assert.Contains("sprite blocker obs_box_wood_1 1.20,-1.20", start);
		var after = HostRun.After(o, "screen", 1);
		// The box beside the chain had one hit point left: it breaks; the far one is untouched.
		Assert.DoesNotContain("1.20,-1.20\n", after.Replace("-1.20,-1.20\n", ""));
		Assert.Contains("sprite blocker obs_box_wood_2 -1.20,-1.20", after);
		Assert.Contains("cubes_collected", HostRun.After(o, "wait 2"));
		Assert.DoesNotContain("Goals Achieved", o);

		// Level 16: chaining the water cube held in an ice cage frees it and counts 1 of 2 impurities.
		o = HostRun.Run("wait 10\ndrag -1.39 -0.91 -2.39 -1.08 -1.60 -1.60 -1.87 -2.27\nwait 2\nscreen\n", d => HostRun.PlayerPrefs(d, Level(16)));
		Assert.Contains("destroy_impurity_sfx", o);
		after = HostRun.After(o, "screen");
		Assert.DoesNotContain("obs_box_ice_1 -1.60,-1.60", after);
		Assert.Contains("sprite blocker obs_box_ice_1 1.60,0.60", after);
		Assert.Contains("panel UI Root/GameHUDPanel\n  sprite cubeIcon obs_box_ice\n  label \"1\"", after);
	}

	[Fact]
	public void GoalsMetShowResultsSaveHighScoreAndUnlockTheNextLevel()
	{
		var o = HostRun.Run("wait 10\ndrag -1.85 1.25 -1.75 0.25 -0.94 0.58 -1.22 -0.03 -0.70 -0.79\nwait 10\nscreen\n", TutorialDone);
		Assert.Contains("EndGameHandler - Goals Achieved", o);
		Assert.Contains("Unlocking next level of LVL1", o);
		var results = HostRun.After(o, "screen");
		Assert.Contains("panel UI Root/ResultsUIPanel\n  label \"60\"", results);
		Assert.Contains("button continueButton", results);
	}

	[Fact]
	public void OutOfTimeOffersMoreThenDecliningFailsTheLevel()
	{
		var o = HostRun.Run("wait 32\nscreen\nclick closeButton\nwait 8\nscreen\n", d => HostRun.PlayerPrefs(d, Level(4)));
		var offer = HostRun.After(o, "screen", 0);
		Assert.Contains("panel UI Root/OutOfMovesPanel", offer);
		Assert.Contains("button closeButton", offer);
		Assert.Contains("OUTRO_OUT_OF_MOVES_STRING", o);
		Assert.Contains("102_LevelFailed [LevelNumber, 004]", o);
		var failed = HostRun.After(o, "screen");
		Assert.Contains("panel UI Root/ResultsUIPanel", failed);
		Assert.Contains("button retryButton", failed);

		// Buying with no gold (a new player has none) opens the gold store over the offer; no time is added.
		o = HostRun.Run("wait 32\nclick addButton\nwait 2\nscreen\n", d => HostRun.PlayerPrefs(d, Level(4)));
		var store = HostRun.After(o, "screen");
		Assert.Contains("panel UI Root/OutOfMovesPanel", store);
		Assert.Contains("panel UI Root/GetMoreGoldPanel", store);
		Assert.DoesNotContain("Exception", o);
	}
}
