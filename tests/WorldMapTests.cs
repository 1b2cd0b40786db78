using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Xunit;

// The map stage, world map, HUD, dialogs and the popup chain; each from the real start, as a player
// whose saved progress (the SDK's progress store and PlayerPrefs) says levels 1..last-1 are done.
public class WorldMapTests
{
	const string ToMap = "wait 3\nclick PlayButton\nwait 8\n";

	// Seeds a player who has played: levels before `last` done with the given high scores (default 5000), `last` open.
	static Action<string> Player(int last, params (int level, int score)[] scores) => data =>
	{
		HostRun.Played(data, last, i => scores.Where(s => s.level == i).Select(s => s.score).DefaultIfEmpty(5000).First(), playCount: 1);
	};

	[Fact]
	public void MapIsBuiltInStagesBehindTheOverlay()
	{
		var o = HostRun.Run("wait 3\nclick PlayButton\nwait 1\nscreen\nwait 6\nscreen\n", Player(4));
		var during = HostRun.After(o, "screen", 0);
		Assert.Contains("screen LevelWorldMap", during);
		Assert.Contains("panel LoadingManager/Scaling/MiniLoader\n", during);
		Assert.True(o.IndexOf("WorldMapLoader INITIATE LOADING") < o.IndexOf("Loading COMPLETE"));
		Assert.True(o.IndexOf("Loading COMPLETE") < o.IndexOf("DelayStart currentLevel 4"));
		var after = HostRun.After(o, "screen");
		Assert.DoesNotContain("MiniLoader", after);
		Assert.Contains("panel WorldMapRoot/CloudRoot\n", after);
		Assert.DoesNotContain("Exception", o);
	}

	[Fact]
	public void UnlockedNodesOpenTheBriefingAndPlayLoadsTheLevel()
	{
		var o = HostRun.Run(ToMap + "click LevelBriefingScreenPanel/CloseButton\nscreen\nclick 1_5\nclick 1_3\nscreen\nclick LevelBriefingScreenPanel/PlayButton\nwait 4\nscreen\n", Player(4));
		var map = HostRun.After(o, "screen", 0);
		Assert.Contains("  button 1_4\n", map);
		Assert.DoesNotContain("button 1_5", map);
		Assert.Contains("  label \"19\"\n", map);
		Assert.Contains("sprite Background chapter1_background", map);
		Assert.Contains("1_5 doesn't take clicks", HostRun.After(o, "click 1_5"));
		Assert.Contains("panel UI Root/LevelBriefingScreenPanel\n  label \"Level 3\"", HostRun.After(o, "screen", 1));
		Assert.Contains("Event Funnel - Enter:3", o);
		Assert.Contains("screen GameScene", HostRun.After(o, "screen"));
	}

	[Fact]
	public void HudShowsGoldAndHeartsOpensPanelsAndDialogsClose()
	{
		var o = HostRun.Run(ToMap + "screen\nclick AddGoldButton\nscreen\nclick ConnectionLostPanel/CloseButton\nclick MailButton\nscreen\n"
			+ "click ConnectFbPanel/CloseButton\nclick AreaBombBooster\nscreen\nclick neutralButton\nscreen\n", Player(4));
		Assert.Contains("panel UI Root/LevelSelectHUDPanel\n  button AddLifeButton", HostRun.After(o, "screen", 0));
		Assert.Contains("  label \"0\"\n  label \"5\"\n", HostRun.After(o, "screen", 0));
		Assert.Contains("panel UI Root/ConnectionLostPanel", HostRun.After(o, "screen", 1));
		Assert.Contains("panel UI Root/ConnectFbPanel", HostRun.After(o, "screen", 2));
		Assert.Contains("panel UI Root/GenericDialogPanel\n  label \"Play level 29 to unlock.\"\n  button neutralButton", HostRun.After(o, "screen", 3));
		Assert.DoesNotContain("GenericDialogPanel", HostRun.After(o, "screen", 4));
	}

	// Nodes up to the last unlocked one take clicks, later ones don't; each node's stars come from its
	// high score against the level's score targets, which the game records in its star data.
	[Fact]
	public void LocksAndStarsFollowTheSavedProgress()
	{
		string stars = null;
		var o = HostRun.Run(ToMap + "screen\n", Player(6, (1, 60), (2, 1400), (3, 2400), (4, 100), (5, 0)), read: d => stars = File.ReadAllText(Path.Combine(d, "DataCenter", "DNCLevelStarData.json")));
		var map = HostRun.After(o, "screen");
		foreach (var n in Enumerable.Range(1, 6)) Assert.Contains("  button 1_" + n + "\n", map);
		foreach (var n in new[] { 7, 19, 20 }) Assert.DoesNotContain("button 1_" + n + "\n", map);
		foreach (var (level, count) in new[] { (1, 1), (2, 2), (3, 3), (4, 0), (5, 0), (6, 0) })
			Assert.Contains("{\"levelId\":" + level + ",\"count\":" + count + "}", stars);
	}

	// After the walk to the current node the first matching popup of the chain shows: the Facebook pitch on
	// its levels, the feedback panel at 11, else the briefing of the current level.
	[Fact]
	public void AfterTheWalkTheFirstMatchingPopupShows()
	{
		foreach (var (level, panel) in new[] { (8, "ConnectFbPanel\n"), (11, "FeedbackPanel\n"), (5, "LevelBriefingScreenPanel\n  label \"Level 5\"") })
		{
			var screen = HostRun.After(HostRun.Run(ToMap + "screen\n", Player(level)), "screen");
			Assert.Contains("panel UI Root/" + panel, screen);
			Assert.Equal(1, screen.Split("panel UI Root/").Length - 2);
		}
	}
}
