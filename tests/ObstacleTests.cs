using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The rest of the obstacles from the real start: level 24 (mud over a box, a rope holding a box, a trap; one goal each) and
// level 26 (meat dropped every two moves); the tower (level 10); then the rules they rest on, in-process on the same levels.
public class ObstacleTests
{
	static string Level(int n) => "{\"i\":{\"useTestLevel\":1,\"LevelEditorTestLevel\":" + n + "},\"s\":{}}";

	[Fact]
	public void RopeMudAndTrapBreakAndCountAndMeatDropsFromAbove()
	{
		var o = HostRun.Run("wait 10\nscreen\ndrag -1.85 1.25 -1.75 0.25 -1.19 0.41 -1.22 -0.03\nwait 2\nscreen\n" +
			"drag -1.55 -3.11 -0.68 -3.06 0.03 -2.40 0.65 -2.07 0.55 -1.39\nwait 2\nscreen\ndrag 0.48 -3.23 1.04 -3.29 1.53 -3.50\nwait 30\nscreen\n",
			d => HostRun.PlayerPrefs(d, Level(24)));
		var s = Enumerable.Range(0, 4).Select(i => HostRun.After(o, "screen", i)).ToArray();
		string Left(string screen, string goal) => Regex.Match(screen, "cubeIcon " + goal + "\n  label \"(\\d+)\"").Groups[1].Value;
		Assert.Equal("111", Left(s[0], "obs_mud") + Left(s[0], "obs_rope") + Left(s[0], "obs_trap"));
		Assert.Contains("sprite blocker obs_mud_2 -0.20,-3.75", s[0]);
		// Four fire cubes beside the rope break it; the box it held stays where it hangs (nothing falls here).
		Assert.DoesNotContain("blocker obs_rope", s[1]);
		Assert.Equal("", Left(s[1], "obs_rope"));
		Assert.Contains("sprite blocker obs_box_wood_2 -2.95,0.30", s[1]);
		// Five waters wear the mud (the box under it takes nothing) and break the trap: the live cubes around it are caged.
		Assert.Contains("sprite blocker obs_mud_1 -0.20,-3.75", s[2]);
		Assert.Contains("sprite blocker obs_box_wood_2 -0.20,-3.75", s[2]);
		Assert.Equal(new[] { "1.53,-3.50", "0.48,-3.23", "1.04,-3.29", "1.03,-1.70" }, Regex.Matches(s[2], "obs_box_ice_1 (\\S+)").Select(m => m.Groups[1].Value));
		Assert.Equal("1", Left(s[2], "obs_mud"));
		// Chaining the caged cubes frees them and clears the mud: every goal is met, the level is won.
		Assert.Contains("EndGameHandler - Goals Achieved", o);
		Assert.DoesNotContain("obs_mud_", s[3]);
		Assert.Contains("panel UI Root/ResultsUIPanel", s[3]);
		Assert.DoesNotContain("Exception", o);

		// Level 26: one meat placed by the level, one dropped at the start and one after two moves, above the cubes;
		// idle, arrows point at them. None falls to the detector at the bottom, so the goal stays at 3.
		o = HostRun.Run("wait 10\nscreen\nwait 3\nscreen\ndrag -1.85 1.25 -1.75 0.25 -1.19 0.41 -1.22 -0.03\nwait 2\n" +
			"drag -1.55 -3.11 -0.68 -3.06 0.03 -2.40 0.65 -2.07 0.55 -1.39\nwait 2\nscreen\n", d => HostRun.PlayerPrefs(d, Level(26)));
		Assert.Equal(new[] { "-1.20,2.20", "0.81,3.55" }, Regex.Matches(HostRun.After(o, "screen", 0), "collectible_meat (\\S+)").Select(m => m.Groups[1].Value));
		Assert.Equal(2, Regex.Matches(HostRun.After(o, "screen", 1), "collectible_arrow").Count);
		var end = HostRun.After(o, "screen");
		Assert.Equal(3, Regex.Matches(end, "collectible_meat").Count);
		Assert.Equal("3", Left(end, "collectmeat"));
		Assert.DoesNotContain("Exception", o);
	}

	// Tower level 10 (lesson done): the opening scroll from the last area to the first; five waters break area 1's
	// two boxes, its divider goes and the board scrolls to area 2 (its boxes come up ten units); three links there win.
	[Fact]
	public void ClearingTheFirstAreasBlockersScrollsTheTowerToArea2()
	{
		var o = HostRun.Run("wait 14\ndrag -1 -1.2 -1 -2.2 0 -2.2 1 -2.2 1 -1.2\nwait 4\nscreen\ndrag 0 -0.2 0 -1.2 0 -2.2\nwait 1\n" +
			"drag -2 -0.2 -1 -0.2 -1 0.8\nwait 1\ndrag 1 -0.2 2 -0.2 2 0.8\nwait 1\n",
			d => HostRun.PlayerPrefs(d, "{\"i\":{\"useTestLevel\":1,\"LevelEditorTestLevel\":10,\"tutorialCompleted_10\":1},\"s\":{}}"));
		Assert.Contains("StartInitialMovement", HostRun.After(o, "wait 14"));
		Assert.Contains("area_divider_destroyed\nNextArea 2", HostRun.After(o, "wait 4"));
		var area2 = HostRun.After(o, "screen");
		Assert.Contains("sprite blocker obs_box_wood_2 -1.00,-1.20\nsprite blocker obs_box_wood_2 1.00,-1.20\n", area2);
		Assert.DoesNotContain("obs_divider", area2);
		Assert.Contains("EndGameHandler - Goals Achieved", o);
		Assert.DoesNotContain("Exception", o);
	}

	// A level in this process, from the real start; the log is collected. The event bus outlives scenes (the map
	// clears it before a level): observers left by other games in this process go, before and after.
	static void InLevel(int n, Action<StringBuilder> test)
	{
		EngineHost.Reset();
		EventBroadcaster.Instance.RemoveAllObservers();
		EngineHost.DataFolder = HostRun.NewData();
		HostRun.PlayerPrefs(EngineHost.DataFolder, Level(n));
		var log = new StringBuilder();
		EngineHost.Log = (t, s) => log.AppendLine(s);
		Host.RegisterAll();
		try
		{
			EngineHost.LoadFirstScene("SplashScene");
			EngineHost.Run(10);
			test(log);
		}
		finally { Directory.Delete(EngineHost.DataFolder, true); EngineHost.Reset(); EventBroadcaster.Instance.RemoveAllObservers(); }
	}

	[Fact]
	public void MudTakesTheHitsForItsBlockerAndCountsOnceAndAWholeTrapCagesNothingWhenTheLevelCloses() => InLevel(24, log =>
	{
		var handler = GamePlayManager.Instance.GetBlockerHandler();
		var mud = UnityEngine.Object.FindObjectOfType<GravityMud>();
		var box = (GravityBlocker)mud.mudifiedObject;
		Assert.False(box.enabled || box.collider2D.enabled);
		var near = UnityEngine.Object.FindObjectsOfType(typeof(GravityTile)).Cast<GravityTile>().OrderBy(t => (t.transform.position - mud.transform.position).magnitude).First();
		var chain = new List<GravityTouchElement> { near };
		handler.HitBlocker(chain);
		Assert.Equal(1, mud.HitPoints);
		handler.HitBlocker(chain);
		Assert.True(mud == null);
		Assert.True(box.enabled && box.collider2D.enabled && box.IsKinematic);
		Assert.Equal(2, box.HitPoints);
		var goal = GameRules.Instance.GetObjectives().GetObjective(ObjectiveType.DESTROY_BLOCKER);
		Assert.Equal(1, goal.GetBlockerCounters()[BlockerType.NONE].current);
		Assert.False(goal.Finished);
		// Uncovered, the box now takes the hit.
		handler.HitBlocker(chain);
		Assert.Equal(1, box.HitPoints);

		log.Clear();
		Application.LoadLevel("GameScene");
		EngineHost.Run(1);
		Assert.DoesNotContain("obs_box_ice", log.ToString());
		Assert.DoesNotContain("Exception", log.ToString());
	});

	[Fact]
	public void AMeatReachingTheDetectorCountsOnceAndNothingElseIsCollected() => InLevel(26, log =>
	{
		var meats = GamePlayManager.Instance.GetCollectibleHandler().GetCollectibles().ToList();
		var goal = GameRules.Instance.GetObjectives().GetObjective(ObjectiveType.COLLECT_OBJECTS);
		int Collected() => ((Dictionary<CollectibleType, CollectibleCounter>)goal.CreateObjectiveFormatting()[GravityObjective.OBJECTIVE_COUNTING_COLLECTIBLE_KEY])[CollectibleType.HAM].current;
		var bottom = GameObject.Find("CollectibleDetector").transform.position;
		// The test puts a meat and a cube where gravity would bring them.
		var cube = UnityEngine.Object.FindObjectOfType<GravityTile>();
		cube.transform.position = bottom;
		meats[0].transform.position = bottom;
		EngineHost.Frame();
		Assert.Equal(1, Collected());
		Assert.True(meats[0].Destroyed);
		meats[0].HitCollectibleDetector();
		EngineHost.Frame();
		Assert.Equal(1, Collected());
		Assert.False(cube.Destroyed || meats[1].Destroyed);
		Assert.Equal(new[] { meats[1] }, GamePlayManager.Instance.GetCollectibleHandler().GetCollectibles());
		Assert.DoesNotContain("Exception", log.ToString());
	});
}
