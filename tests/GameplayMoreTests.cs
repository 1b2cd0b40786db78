using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

// Boss, retry, hints/shuffle/shake, boosters, pause and leave; each from the real start (levels
// through the game's level-editor hook, or through the map as a player whose saved progress reaches `last`).
public class GameplayMoreTests
{
	static string Level(int n) => "{\"i\":{\"useTestLevel\":1,\"LevelEditorTestLevel\":" + n + "},\"s\":{}}";

	// Levels 1..last (and the gate before 21) unlocked, the bundles of earlier levels (first-time buyer 21, starter 30)
	// already shown, so the map's popup chain gets to the briefing; gold earned is credited through the SDK wallet the game pays into.
	static Action<string> Player(int last, int gold = 0) => data =>
	{
		HostRun.Played(data, last, _ => 500, saves: new Dictionary<string, string> { ["rewardsRedeemed"] = JsonConvert.SerializeObject(new[] { "starterPackageBundle:0", "firstTimeGoldOffer:0" }) });
		EngineHost.Reset();
		EngineHost.DataFolder = data;
		PPLSDK.GoldStore.GiveGold(gold);
	};

	static string Gold(string data) => File.ReadAllText(Path.Combine(data, "soomla.json"));

	static string Section(string screen, string panel) => Regex.Match(screen, "panel " + Regex.Escape(panel) + "\n(  .*\n)*").Value;

	[Fact]
	public void BossAttacksEverySecondTurnAndTheObjectiveFollowsItsHitPoints()
	{
		var o = HostRun.Run("wait 10\nscreen\n" +
			"drag -2 -1.4 -1 -1.4 0 -1.4\nwait 3\ndrag -3 1.4 -2 1.4 -1 1.4\nwait 3\ndrag 0 1.4 1 1.4 2 1.4\nwait 3\n" +
			"drag 2 -1.4 1 -1.4 1 -0.6\nwait 3\nscreen\ndrag -3 0.4 -2 0.4 -1 0.4\nwait 3\ndrag 3 1.4 3 0.4 3 -0.6\nwait 3\n" +
			"drag -2.5 -3.2 -2.5 -2.2 -1.5 -2.2\nwait 30\nscreen\n",
			d => HostRun.PlayerPrefs(d, "{\"i\":{\"useTestLevel\":1,\"LevelEditorTestLevel\":20,\"tutorialCompleted_20\":1},\"s\":{}}"));
		var start = HostRun.After(o, "screen", 0);
		Assert.Contains("sprite blocker boss_1 0.17,-2.63", start);
		// Level 20 unlocks the axe only (whirlwind 22, limestone 25, magic dust 28): the others show locked.
		Assert.Contains("button DestroyObsBooster", start);
		Assert.Contains("button AreaBombBooster\n  sprite AreaBombBooster booster_Area\n  label \"22\"", start);
		// Hits left / hits: 3/3, then one hit per chain beside the boss, down to 0.
		var bar = Regex.Matches(o, "SetProgressBar value: ([0-9.]+)").Select(m => m.Groups[1].Value).Distinct().ToArray();
		Assert.Equal(new[] { "1", "0.6666667", "0.33333334", "0" }, bar);
		// Turns 2, 4 and 6: a box dropped, a cube locked in ice, another box.
		Assert.Equal(3, Regex.Matches(o, "SFX boss_attack").Count);
		Assert.Contains("CreateBossBlocker()", o);
		Assert.Contains("sprite blocker obs_box_ice_1 2.08,-1.12", HostRun.After(o, "screen", 1));
		Assert.Contains("EndGameHandler - Goals Achieved", o);
		Assert.Contains("panel UI Root/ResultsUIPanel", HostRun.After(o, "screen"));
		Assert.DoesNotContain("Exception", o);
		Assert.DoesNotContain("wrong argument type", o);
	}

	[Fact]
	public void IdleHintShuffleWithoutChainsAndShakeOnceCharged()
	{
		// The hint shows once after the first delay and timer (not every frame).
		var o = HostRun.Run("wait 20\n", d => HostRun.PlayerPrefs(d, Level(11)));
		Assert.Single(Regex.Matches(o, "SFX dragon_hint"));

		// The shuffle board (level 101): nine cubes, fires and waters in a checkerboard, no chain of three: the board is
		// redropped in rows, where three waters now touch and clear.
		o = HostRun.Run("wait 10\nscreen\nwait 10\nscreen\ndrag -0.8 -3.6 0 -3.6 0.8 -3.6\nwait 1\nscreen\n", d => HostRun.PlayerPrefs(d, Level(101)));
		Assert.DoesNotContain("SFX shuffle", HostRun.After(o, "screen", 0));
		var after = HostRun.After(o, "screen", 1);
		Assert.Contains("SFX shuffle", HostRun.After(o, "wait 10"));
		Assert.Contains("sprite shuffle_texteffect", after);
		Assert.All(Regex.Matches(after, "sprite body01 cube_\\w+ (\\S+)").Select(m => m.Groups[1].Value), p => Assert.Matches(",-(3|2)\\.60$", p));
		Assert.Contains("CubeHPY", HostRun.After(o, "drag -0.8 -3.6 0 -3.6 0.8 -3.6"));
		Assert.Contains("label \"19\"", HostRun.After(o, "screen"));

		// Level 11: the shake button does nothing until 30 cleared cubes charge it.
		o = HostRun.Run("wait 10\nclick shakeButton\n" +
			"drag -0.68 -3.06 -1.03 -2.29 -0.59 -2.16 -0.30 -1.40 0.55 -1.39 1.20 -2.30 1.04 -3.29 1.53 -3.50\nwait 2\n" +
			"drag 0.03 -2.40 -0.52 -2.07 -0.26 -1.00 -0.06 0.10 0.71 -0.21 -0.39 -0.35 -1.22 -0.03 -1.75 0.25\nwait 2\n" +
			"drag 1.69 -0.25 1.73 -0.42 1.37 -0.96 0.39 -0.37 0.01 0.69 -0.65 0.24 -1.07 -0.53 -0.60 -1.09\nwait 2\n" +
			"drag -1.55 -3.11 -2.21 -2.17 -1.55 -1.27 -0.70 -0.79 -1.42 -0.61 -1.19 0.41 -1.85 1.25 -0.94 0.58\nwait 2\n" +
			"drag 1.58 -2.82 1.99 -1.90 2.19 -1.26 1.44 -0.78 0.71 -0.21 1.22 0.11 1.43 0.70 2.37 0.78\nwait 2\nclick shakeButton\n", d => HostRun.PlayerPrefs(d, Level(11)));
		Assert.Single(Regex.Matches(o, "SFX CubeShake"));
		Assert.Contains("SFX CubeShake", o.Substring(o.LastIndexOf("> click shakeButton")));
		Assert.DoesNotContain("Exception", o);
	}

	[Fact]
	public void PreLevelAndInGameBoostersArePaidWithEarnedGold()
	{
		string wallet = null;
		var o = HostRun.Run("wait 3\nclick PlayButton\nwait 8\nclick AreaBombBooster\nscreen\nclick ActivateButton\n" +
			"click LevelBriefingScreenPanel/PlayButton\nwait 10\nscreen\n" +
			"click AreaBombBooster\npress 1.69 -0.25\nrelease\nwait 2\nclick DestroyObsBooster\npress 1.20 -1.20\nrelease\nwait 2\n" +
			"click LineBombBooster\npress -0.65 0.24\nrelease\nwait 2\nscreen\nclick ColorBombBooster\npress 0.71 -0.21\nrelease\nwait 2\nscreen\n",
			Player(36, 40), read: d => wallet = Gold(d));
		Assert.Contains("panel UI Root/BoosterInfoPanel\n  label \"Whirlwind\"", HostRun.After(o, "screen", 0));
		// The activated whirlwind is paid at the level's start: two cubes become area bombs.
		var start = HostRun.After(o, "screen", 1);
		Assert.Contains("Creating bomb with: PreLevelBoosterWhirlwind, 2", o);
		Assert.Equal(2, Regex.Matches(start, "sprite bomb bomb_area").Count);
		Assert.Contains("button ColorBombBooster", start);
		// Whirlwind, axe and limestone: 10 gold each; the axe breaks a stone box outright.
		var used = HostRun.After(o, "screen", 2);
		Assert.Contains("sprite bomb bomb_area 1.69,-0.25", used);
		Assert.DoesNotContain("obs_box_stone_3 1.20,-1.20", used);
		Assert.Contains("sprite bomb bomb_cross -0.65,0.24", used);
		// The gold is spent: magic dust opens the gold store and makes no bomb.
		var broke = HostRun.After(o, "screen");
		Assert.Contains("panel UI Root/GetMoreGoldPanel", broke);
		Assert.DoesNotContain("bomb_color", broke);
		Assert.Contains("\"balance.currency_gold\":\"0\"", wallet);
		Assert.DoesNotContain("Exception", o);
	}

	[Fact]
	public void RetryOpensTheBriefingWhosePlayRestartsTheLevelForAHeart()
	{
		const string fail = "wait 3\nclick PlayButton\nwait 8\nclick LevelBriefingScreenPanel/PlayButton\nwait 40\nclick closeButton\nwait 8\nclick retryButton\nscreen\n";
		string sdk = null;
		var o = HostRun.Run(fail + "click LevelBriefingScreenPanel/PlayButton\nwait 6\nscreen\nquit\n", Player(4), read: d => sdk = File.ReadAllText(Path.Combine(d, "pplsdk.json")));
		Assert.Contains("panel UI Root/LevelBriefingScreenPanel\n  label \"Level 4\"", HostRun.After(o, "screen", 0));
		var again = HostRun.After(o, "screen");
		Assert.Contains("panel UI Root/GameHUDPanel", again);
		Assert.DoesNotContain("ResultsUIPanel", again);
		Assert.Equal(2, Regex.Matches(o, "Event Funnel - Ready:4").Count);
		// A heart for the failed try and one for the retry.
		Assert.Contains("\"hearts\":\"3\"", sdk);
		Assert.DoesNotContain("Exception", o);

		// With no heart left, Retry opens the out-of-hearts panel instead.
		o = HostRun.Run(fail, d => HostRun.Played(d, 4, saves: new Dictionary<string, string> { ["hearts"] = "1" }));
		var none = HostRun.After(o, "screen");
		Assert.Contains("panel UI Root/OutofHeartsPanel", none);
		Assert.DoesNotContain("LevelBriefingScreenPanel", none);
	}

	[Fact]
	public void AnOwnedBoosterShowsItsCountAndIsUsedFromItsButton()
	{
		string saved = null;
		var o = HostRun.Run("wait 10\nscreen\nclick DestroyObsBooster\npress 1.20 -1.20\nrelease\nwait 2\nscreen\nclick AreaBombBooster\nscreen\nquit\n", d =>
		{
			HostRun.PlayerPrefs(d, Level(15));
			Directory.CreateDirectory(Path.Combine(d, "DataCenter"));
			File.WriteAllText(Path.Combine(d, "DataCenter", "DNCBoosterData.json"),
				"{\"inGameBoosterList\":[{\"name\":\"InGameBoosterDestroyObstacle\",\"count\":2}],\"preGameBoosterList\":[]}");
		}, read: d => saved = File.ReadAllText(Path.Combine(d, "DataCenter", "DNCBoosterData.json")));
		Assert.Contains("button DestroyObsBooster\n  sprite DestroyObsBooster booster_Destroy\n  label \"2\"", HostRun.After(o, "screen", 0));
		// One of the two axes breaks the box, with no gold (none is owned) and no move.
		var used = HostRun.After(o, "screen", 1);
		Assert.Contains("button DestroyObsBooster\n  sprite DestroyObsBooster booster_Destroy\n  label \"1\"", used);
		Assert.DoesNotContain("obs_box_wood_1 1.20,-1.20", used);
		Assert.DoesNotContain("GetMoreGoldPanel", used);
		Assert.Contains("label \"20\"", used);
		Assert.Contains("\"count\":1", saved);
		// A locked booster shows the level that unlocks it and, tapped, its hint.
		var hint = HostRun.After(o, "screen");
		Assert.Contains("button AreaBombBooster\n  sprite AreaBombBooster booster_Area\n  label \"22\"", hint);
		Assert.Contains("panel UI Root/SpecialHintPanel\n  sprite boosterIcon booster_Area", hint);
		Assert.DoesNotContain("Exception", o);
	}

	[Fact]
	public void PauseFreezesTimeAndLeavingCostsAHeartOnlyAfterAMove()
	{
		const string play = "wait 3\nclick PlayButton\nwait 8\nclick LevelBriefingScreenPanel/PlayButton\nwait 8\n";
		var o = HostRun.Run(play + "click PauseButton\nwait 5\nscreen\nclick ResumeButton\nscreen\nclick PauseButton\nclick adventureMap\nscreen\n" +
			"click positiveButton\nwait 6\nscreen\n", Player(4));
		var paused = HostRun.After(o, "screen", 0);
		Assert.Contains("panel UI Root/PausePanel", paused);
		Assert.DoesNotContain("GameHUDPanel", paused);
		Assert.Contains("label \"16\"", Section(HostRun.After(o, "screen", 1), "UI Root/GameHUDPanel"));
		Assert.Contains("label \"Leave the level? You have not made a move yet so you keep your heart.\"", HostRun.After(o, "screen", 2));
		var map = HostRun.After(o, "screen");
		Assert.Contains("screen LevelWorldMap", map);
		Assert.Contains("label \"5\"", Section(map, "UI Root/LevelSelectHUDPanel"));

		// Continue closes the dialog; opened again, it still acts.
		o = HostRun.Run(play + "drag -1.55 -3.11 -0.68 -3.06 0.03 -2.40\nclick PauseButton\nclick adventureMap\nclick ContinueButton\nclick PauseButton\nclick adventureMap\nscreen\n" +
			"click GiveUpButton\nwait 8\nscreen\n", Player(4));
		Assert.Contains("panel UI Root/LeaveLevelPanel", HostRun.After(o, "screen", 0));
		map = HostRun.After(o, "screen");
		Assert.Contains("screen LevelWorldMap", map);
		Assert.Contains("label \"4\"", Section(map, "UI Root/LevelSelectHUDPanel"));
		Assert.DoesNotContain("Exception", o);
	}

	// The app coming back (or Unity's first unpause call) without a pause before it leaves the level running.
	[Fact]
	public void AResumeWithoutAPauseOpensNoPauseMenu()
	{
		var o = HostRun.Run("wait 10\nresume\nwait 1\nscreen\n", d => HostRun.PlayerPrefs(d, "{\"i\":{\"tutorialCompleted_1\":1},\"s\":{}}"));
		var screen = HostRun.After(o, "screen");
		Assert.Contains("panel UI Root/GameHUDPanel", screen);
		Assert.DoesNotContain("PausePanel", screen);
	}
}

// The booster payment rule the boosters rest on, in-process on the game's own tracker: a free booster is spent
// first, then one is bought for its gold price; without the gold nothing is taken.
public class BoosterPaymentRuleTests
{
	[Fact]
	public void FreeBoosterFirstThenGoldThenNothingWithoutGold()
	{
		EngineHost.Reset();
		EngineHost.DataFolder = HostRun.NewData();
		var store = PPLSDK.GoldStore;
		store.GiveGold(15);
		var tracker = new GravityBoosterTracker(BoosterConstants.MainGameBoosterType.WHIRLWIND);
		PlayerInventory.AssignFreeBooster(tracker.BoosterKeyName);
		EngineHost.Build(() => tracker.UseBooster());
		Assert.Equal(15, store.GetGoldLeft());
		Assert.Equal(0, PlayerInventory.GetFreeBooster(tracker.BoosterKeyName));
		EngineHost.Build(() => tracker.UseBooster());
		Assert.Equal(5, store.GetGoldLeft());
		EngineHost.Build(() => tracker.UseBooster());
		Assert.Equal(5, store.GetGoldLeft());
		Directory.Delete(EngineHost.DataFolder, true);
	}
}
