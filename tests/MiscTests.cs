/*
 * Drives notifications, settings, saved data, analytics and debug cheats through host runs, then
 * tests the rules behind them in-process. Host tests pass script text to HostRun.Run and pick
 * sections out of its output with HostRun.After, seeding or reading the data folder through
 * callbacks. In-process tests reset EngineHost, point it at a new data folder where they need
 * storage, and call the game's classes directly.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Notifications, settings, saved player data, analytics, debug cheats: each from the real
// start, then the rules they rest on (notification times, the data modules' merge rule, a reset).
public class MiscTests
{
	/// <summary>
	/// Reaches the map from the start by clicking PlayButton, with waits for the screens to load.
	/// </summary>
	const string Map = "wait 3\nclick PlayButton\nwait 7\n";
	/// <summary>
	/// The five-cube drag that meets level 1's goals, then ten seconds for the results screen.
	/// </summary>
	const string Win1 = "wait 10\ndrag -1.85 1.25 -1.75 0.25 -0.94 0.58 -1.22 -0.03 -0.70 -0.79\nwait 10\n";

	// A player who has played, levels 1..n-1 done and n open.
	static void Played(string d, int n) => HostRun.Played(d, n, _ => 100);

	/// <summary>
	/// Only valid while the folder exists, so runs on a folder owned by Run must call it from the
	/// read callback.
	/// </summary>
	static string Prefs(string d) => File.ReadAllText(Path.Combine(d, "PlayerPrefs.json"));

	// Level 1 as a player who has done its tutorial (TutorialTests cover the tutorial).
	static void TutorialDone(string d) => HostRun.PlayerPrefs(d, "{\"i\":{\"tutorialCompleted_1\":1},\"s\":{}}");

	[Fact]
	public void PauseSchedulesNotificationsAndResumeCancelsThem()
	{
		// The six-second wait lets the start finish before the app is paused.
		var o = HostRun.Run("wait 6\npause\nresume\n", TutorialDone);
		var paused = HostRun.After(o, "pause");
		Assert.Contains("in 3600 s: C'mon, we're just getting warmed up!", paused);
		Assert.Contains(" s: Your Hearts are Refilled!", paused);
		Assert.Contains("in 86400 s: Things are heating up!", paused);
		// Three subtitles are checked by text, but five notifications are scheduled in all.
		Assert.Contains("notifications: 5 scheduled", paused);
		Assert.Contains("notifications: 0 scheduled", HostRun.After(o, "resume"));
	}

	[Fact]
	public void NotificationTimesFollowTheStoredRetentionBundleAndFriendKeys()
	{
		EngineHost.Reset();
		// A new folder keeps PersistentStorage from seeing keys left by earlier tests.
		EngineHost.DataFolder = HostRun.NewData();
		// Clears the list, so the dictionary below holds only what StartNotification schedules.
		EtceteraAndroid.cancelAllNotifications();
		// A retention value of 3600 seconds gives the notification one hour out.
		PersistentStorage.SetString("FIRST_HOUR_RETENTION_KEY_STRING", "3600");
		// The start time is written with the invariant culture so that parsing does not depend on
		// the machine's locale.
		PersistentStorage.SetString("STARTER_PACKAGE_BUNDLE_KEY_STRING", DateTime.UtcNow.AddHours(-5).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
		PersistentStorage.SetString("MAX_HEART_BUNDLE_KEY_STRING", "EXPIRED");
		// The level and the friend's name, separated by a comma, both appear in the subtitle.
		PersistentStorage.SetString("beat_friend_highscore", "7,Ann");
		EngineHost.Build(() => new DNCNotification().StartNotification());
		// Keys by subtitle and measures the hours left until each notification fires; a repeated
		// subtitle would make ToDictionary throw.
		var n = EtceteraAndroid.scheduledNotifications.ToDictionary(x => x.subtitle, x => (x.fireTimeUtc - DateTime.UtcNow).TotalHours);
		Assert.Equal(1, n["C'mon, we're just getting warmed up!"], 1);
		// A bundle started 5 hours ago warns one hour before its 24 hours end; an expired one doesn't.
		Assert.Equal(18, n["Starter Package 1 Hour left for Promo Bundle! Get it before it's gone!"], 1);
		Assert.DoesNotContain(n.Keys, k => k.StartsWith("MaxHeart"));
		Assert.Equal(12, n["Dragon's Dare: Beat Ann's score in Level 7"], 1);
		// Rounded to whole hours: one, seven and fourteen days.
		Assert.Equal(new[] { 24.0, 168, 336 }, new[] { "Things are heating up! It's Dragon time!", "Dragon's playtime! Let's go!", "Hey, come back! The Dragons need you!" }.Select(k => Math.Round(n[k])));
		// Six in all: retention, starter bundle, friend score and the three repeating reminders.
		Assert.Equal(6, n.Count);
	}

	[Fact]
	public void SoundAndLanguageTakeEffectAndAreKeptAcrossARestart()
	{
		// The test creates the folder itself, so Run keeps it and the second run is a restart;
		// finally removes it.
		var d = HostRun.NewData();
		try
		{
			Played(d, 4);
			// Turns sound off, picks Spanish, then clicks map node 1_3 so the screen shows level
			// 3's label in the new language.
			var o = HostRun.Run(Map + "click LevelBriefingScreenPanel/CloseButton\nclick SettingsButton\nclick SoundOn\nclick LanguagesButton\nscreen\nclick Espanol\nclick 1_3\nscreen\n", data: d);
			Assert.Contains("panel UI Root/LanguagesPanel\n  button CloseButton\n  label \"Choose your language\"", o);
			// The click on LanguagesButton already plays muted, so the SoundOn click took effect
			// at once.
			Assert.Contains("SFX button (muted)", HostRun.After(o, "click LanguagesButton"));
			var s = HostRun.After(o, "screen");
			Assert.Contains("button SoundOff", s);
			Assert.Contains("label \"Nivel 3\"", s);
			// The restart still shows Spanish labels and muted sound, and PlayerPrefs holds the
			// sound setting as 0.
			o = HostRun.Run(Map + "screen\n", data: d);
			Assert.Contains("label \"Nivel 4\"", o);
			Assert.Contains("SFX mainPopUp_in (muted)", o);
			Assert.Contains("\"SOUND_TOGGLE_KEY\": 0", Prefs(d));
		}
		finally { Directory.Delete(d, true); }
	}

	[Fact]
	public void RateUsFeedbackComingSoonAndHelpDoWhatTheCodeDoes()
	{
		// The prefs are captured in read, because Run deletes its own folder when it returns.
		string prefs = null;
		var o = HostRun.Run(Map + "screen\nclick RateButton\nscreen\n", d => Played(d, 14), read: d => prefs = Prefs(d));
		Assert.Contains("panel UI Root/RateUsPanel", HostRun.After(o, "screen", 0));
		var rated = HostRun.After(o, "click RateButton");
		Assert.Contains("Application.OpenURL: market://details?id=YOUR_PACKAGE_ID", rated);
		// Rating is logged with the player's current level, 14.
		Assert.Contains("Analytics: 415_RateUs [LevelNumber, 14],[IsRated, True]", rated);
		Assert.Contains("label \"Level 14\"", HostRun.After(o, "screen"));
		Assert.Contains("\"PREFS_HAS_RATED\": 1", prefs);
		Assert.Contains("\"PREFS_RATE_APPEARING_LEVEL\": 25", prefs);

		// A second player, at level 11, sends feedback, follows the coming-soon link, then opens
		// Help from Settings.
		o = HostRun.Run(Map + "screen\nclick Feedback5\nclick TransitionButton\nclick ComingSoonPanel/FacebookButton\nclick OkButton\nclick SettingsButton\nclick HelpButton\nscreen\n", d => Played(d, 11), read: d => prefs = Prefs(d));
		Assert.Contains("panel UI Root/FeedbackPanel\n  button CloseButton\n  button Feedback1\n  label \"It's too difficult\"", HostRun.After(o, "screen", 0));
		Assert.Contains("Analytics: 417_FunFactorFeedback [Feedback, I love it]", o);
		// Sending feedback also sets a saved flag.
		Assert.Contains("\"SENT_FEEDBACK\": 1", prefs);
		Assert.Contains("Application.OpenURL: http://publisher.example/DragonCubes_Facebook", o);
		Assert.Contains("Analytics: 406_ViewHowToPlay", o);
		Assert.Contains("panel UI Root/HelpPanel", HostRun.After(o, "screen"));
	}

	[Fact]
	public void StarsAndBoostersAreSavedOnChangeAndThereAfterARestart()
	{
		var d = HostRun.NewData();
		try
		{
			TutorialDone(d);
			// Wins level 1 for one star, then adds the obstacle booster twice; both changes are
			// already in the DataCenter files when the run ends.
			HostRun.Run(Win1 + "click continueButton\nwait 8\nkey F12\nclick InGameBoosterDestroyObstacle/Add\nclick InGameBoosterDestroyObstacle/Add\n", data: d);
			var saved = Path.Combine(d, "DataCenter");
			Assert.Contains("\"levelId\":1,\"count\":1", File.ReadAllText(Path.Combine(saved, "DNCLevelStarData.json")));
			Assert.Contains("{\"name\":\"InGameBoosterDestroyObstacle\",\"count\":2}", File.ReadAllText(Path.Combine(saved, "DNCBoosterData.json")));
			// After a restart the data panel reads the saved star count back from disk.
			var o = HostRun.Run(Map + "key F12\nwait 0.1\nscreen\nclick Tab3\nclick ViewLevelStarData\nscreen\n", data: d);
			Assert.Contains("panel UI Root/DataCubesPanel\n  button Tab1\n  label \"2\"", HostRun.After(o, "screen", 0));
			Assert.Contains("label \"1\"\n  button ViewLevelStarData", HostRun.After(o, "screen"));
		}
		finally { Directory.Delete(d, true); }
	}

	[Fact]
	public void DataModulesMergeByKeepingTheHigherCountOfEachSide()
	{
		// Both sides hold level 2 (1 and 2 stars); levels 1 and 5 are on one side only.
		var local = new DNCLevelStarData { levelStarList = new List<LevelStarInventoryData> { new LevelStarInventoryData(1, 3), new LevelStarInventoryData(2, 1) }, totalStarEarned = 4 };
		var remote = new DNCLevelStarData { levelStarList = new List<LevelStarInventoryData> { new LevelStarInventoryData(2, 2), new LevelStarInventoryData(5, 1) }, totalStarEarned = 3 };
		var stars = new DNCLevelStarDataMerger().Merge(local, remote);
		// Level 2 keeps the higher count, 2, and the one-sided levels survive.
		Assert.Equal(new[] { (1, 3), (2, 2), (5, 1) }, stars.levelStarList.Select(x => (x.levelId, x.count)).OrderBy(x => x));
		// The totals 4 and 3 also merge to the higher, 4.
		Assert.Equal(4, stars.totalStarEarned);

		var boosters = new DNCBoosterDataMerger().Merge(
			new DNCBoosterData { inGameBoosterList = new List<BoosterInventoryData> { new BoosterInventoryData("bomb", 3) }, preGameBoosterList = new List<BoosterInventoryData>() },
			new DNCBoosterData { inGameBoosterList = new List<BoosterInventoryData> { new BoosterInventoryData("bomb", 1), new BoosterInventoryData("swap", 2) }, preGameBoosterList = new List<BoosterInventoryData> { new BoosterInventoryData("moves", 1) } });
		// The bomb keeps 3 over 1, and swap, found only in the remote list, is added.
		Assert.Equal(new[] { ("bomb", 3), ("swap", 2) }, boosters.inGameBoosterList.Select(x => (x.name, x.count)).OrderBy(x => x));
		// The pre-game list is merged the same way: an empty local list takes the remote entry.
		Assert.Equal("moves", Assert.Single(boosters.preGameBoosterList).name);

		var items = new DNCItemInventoryDataMerger().Merge(new DNCItemInventoryData { torchCount = 3 }, new DNCItemInventoryData { torchCount = 1, extraHeartCount = 2 });
		// The torch keeps 3 over 1; the extra hearts take the remote 2 over the local default.
		Assert.Equal((3, 2), (items.torchCount, items.extraHeartCount));
		var moves = new DNCExtraMovesData { extraMoveList = new List<ExtraMoveInventoryData> { new ExtraMoveInventoryData(4, 2) } };
		// With a null remote, the local object itself is returned.
		Assert.Same(moves, new DNCExtraMovesDataMerger().Merge(moves, null));
	}

	[Fact]
	public void AResetLeavesAWorkingEmptyProfile()
	{
		EngineHost.Reset();
		EngineHost.DataFolder = HostRun.NewData();
		var data = DNCPlayerDataHandler.Instance;
		data.SetStarToLevel(1, 2);
		// The star set just before must be gone after the reset.
		data.ResetPlayerData();
		Assert.Equal(0, data.GetLevelStar(1));
		data.AddBoosterData("bomb", 1, DNCPlayerDataHandler.BoosterType.InGameBooster);
		data.AddExtraMoveToLevel(3, 1);
		// After the reset, new boosters and extra moves are stored and read back.
		Assert.Equal(1, data.GetBoosterCount("bomb", DNCPlayerDataHandler.BoosterType.InGameBooster));
		Assert.Equal(1, data.GetExtraMoveCount(3));
		// The saved star file is rewritten with an empty list.
		Assert.Contains("\"levelStarList\":[]", File.ReadAllText(Path.Combine(EngineHost.DataFolder, "DataCenter", "DNCLevelStarData.json")));
	}

	[Fact]
	public void LevelAndEconomyEventsReachTheAnalyticsStandIns()
	{
		// Level 4 runs out of time after about 32 seconds, and addButton with no gold opens the
		// gold shop.
		var o = HostRun.Run("wait 32\nclick addButton\n", d => HostRun.PlayerPrefs(d, "{\"i\":{\"useTestLevel\":1,\"LevelEditorTestLevel\":4},\"s\":{}}"));
		Assert.Contains("AppsFlyer: app launch", o);
		Assert.Contains("Analytics: PlayLevel [LevelNumber, 004]", o);
		Assert.Contains("Analytics: 202_ViewGoldShop [FromScreen, LevelCompleteScreen]", HostRun.After(o, "click addButton"));
		o = HostRun.Run(Win1, TutorialDone);
		// Winning level 1 logs the score, one move out of 15 and one star.
		Assert.Contains("Analytics: 101_LevelSuccess [LevelNumber, 001],[LevelType, Collect_Cubes_Objective],[Score, 60],[MovesUsed, 1],[MoveConstraint, 15],[StarAchieved, 1]", o);
	}

	[Fact]
	public void CheatEntryShowsOnlyInADebugBuildAndItsCheatsAct()
	{
		// Without GAME_DEBUG, the first screen has no cheat entry.
		Assert.DoesNotContain("CheatsButton", HostRun.After(HostRun.Run("wait 10\nscreen\n"), "screen"));
		// In debug mode the complete-level cheat ends the level through the forced-complete outro.
		var o = HostRun.Run("wait 10\nclick CheatsButton\nclick OnCompleteLevelClicked\nwait 10\nscreen\n", debug: true);
		Assert.Contains("ShowOutro message : OUTRO_FORCECOMPLETE_STRING", o);
		Assert.Contains("panel UI Root/ResultsUIPanel", HostRun.After(o, "screen"));

		string prefs = null;
		o = HostRun.Run(Map + "click LevelBriefingScreenPanel/CloseButton\nclick CheatsButton\nclick OnUnlockAllLevelsClicked\nwait 8\nscreen\nclick CheatsButton\nclick OnLockAllLevelsClicked\nwait 8\nscreen\n",
			d => Played(d, 4), debug: true, read: d => prefs = Prefs(d));
		// Unlocking reaches the last node of chapter 5.
		Assert.Contains("button 5_100", HostRun.After(o, "screen", 0));
		var locked = HostRun.After(o, "screen");
		// The newline keeps 1_10 to 1_19 from matching.
		Assert.Contains("button 1_1\n", locked);
		// No 1_2 prefix means every node after the first is locked.
		Assert.DoesNotContain("button 1_2", locked);
		// The reset keeps the sound settings: a player who never turned them off still has them on.
		Assert.Contains("\"SOUND_TOGGLE_KEY\": 1", prefs);
		Assert.Contains("\"MUSIC_TOGGLE_KEY\": 1", prefs);
	}
}
