using System;
using Xunit;

// Boot, scene changes behind the loading overlay, data files; each from the real start.
public class BootTests
{
	const string Played = "{\"i\":{\"HAS_PLAYER_PLAYED_TUTORIAL_PREFS\":1},\"s\":{}}";

	[Fact]
	public void NewPlayerGoesToLevel1_PlayerWhoPlayedGetsTheMenu()
	{
		var o = HostRun.Run("wait 6\nscreen\n");
		Assert.Contains("ShowMainMenu - start", o);
		Assert.StartsWith("screen\nscreen GameScene", HostRun.After(o, "screen"));

		o = HostRun.Run("wait 3\nscreen\nclick PlayButton\nwait 4\nscreen\n", d => HostRun.PlayerPrefs(d, Played));
		var menu = HostRun.After(o, "screen", 0);
		Assert.Contains("screen MainMenuScene", menu);
		Assert.Contains("panel UI Root/MainMenuPanel\n  button PlayButton", menu);
		Assert.Contains("START WORLD MAP LOADING", o);
		Assert.Contains("screen LevelWorldMap", HostRun.After(o, "screen"));
	}

	[Fact]
	public void SceneChangeRunsBehindTheLoadingOverlay()
	{
		var o = HostRun.Run("wait 2.2\nscreen\nwait 4\nscreen\n");
		var during = HostRun.After(o, "screen", 0);
		Assert.Contains("screen MainMenuScene", during);
		Assert.Contains("panel LoadingManager/Scaling/MiniLoader\n  sprite Spinner loader\n  label \"", during);
		var after = HostRun.After(o, "screen");
		Assert.Contains("screen GameScene", after);
		Assert.DoesNotContain("MiniLoader", after);
	}

	[Fact]
	public void ConstantsAndLocalizationComeFromTheDataFiles()
	{
		var o = HostRun.Run("wait 2.2\nscreen\n");
		Assert.Contains("label \"Link three or more cubes of the same colour to clear them.\"", o);
		Assert.Contains("LEVEL DATA HOLDER INITIALIZE", o);
		Assert.Equal(6, GameConstants.Instance.Get<int>("BOMB_CUBECOUNT_AREA"));
		Assert.Equal("8,15,30,45", GameConstants.Instance.Get<string>("FB_CONNECT_LEVELS"));
		Assert.True(GameConstants.Instance.Get<bool>("CUBE_SNAPPING"));
		Assert.Throws<InvalidCastException>(() => GameConstants.Instance.Get<float>("BOMB_CUBECOUNT_AREA"));
	}
}
