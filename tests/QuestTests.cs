/*
 * Drives the game through HostRun scripts from a fresh data folder seeded as a player at level 11,
 * opens the quest panel on the map, and checks its text, the saved quest progress and the gold
 * balance. Helpers cut the quest panel out of a screen dump and read gold from soomla.json and
 * quest state from PlayerPrefs.json. The first two tests run twice on one data folder to check
 * that quest state survives a restart, and they delete the folder in finally.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

// Quests on the world map, from the real start as a player at level 11 (levels 1-10 done, so the quest
// button shows), with the quest definitions of StreamingAssets/GCData/QuestsData.
public class QuestTests
{
	const string ToMap = "wait 3\nclick PlayButton\nwait 8\n";
	const string Quests = "click QuestButton\nscreen\n";
	// Level 11 from the map, won in its 10 moves: the first chain (7 fire cubes) leaves a line bomb.
	const string Chain = "click 1_11\nclick LevelBriefingScreenPanel/PlayButton\nwait 10\ndrag -0.06 0.10 -0.94 0.58 -1.75 0.25 -1.22 -0.03 -0.70 -0.79 -1.55 -1.27\nwait 1\n";
	/// <summary>
	/// Between drags, each press and release taps a point of the chain just made; the last wait 10
	/// gives the level time to end.
	/// </summary>
	const string Win = Chain + "press -1.55 -1.27\nrelease\nwait 1\ndrag 1.53 -3.50 2.04 -2.48 1.20 -2.30 1.04 -3.29 0.48 -3.23 0.00 -3.26 -0.68 -3.06 -1.03 -2.29 -0.59 -2.16\nwait 1\n"
		+ "press -1.03 -2.29\nrelease\nwait 1\ndrag 0.65 -2.07 0.03 -2.40 0.62 -3.31 0.21 -2.56 -0.52 -2.07 -1.55 -2.35 -1.55 -3.11 -0.79 -3.39\nwait 1\npress -0.79 -3.39\nrelease\nwait 1\n"
		+ "drag 0.65 -2.07 0.60 -1.27 0.71 -0.21 1.26 0.12 0.74 -0.11 0.80 0.83 -0.06 0.94\nwait 1\npress -0.06 0.94\nrelease\nwait 1\n"
		+ "drag -0.69 -2.33 0.26 -2.32 0.65 -2.34 0.25 -1.61 -0.47 -1.15\nwait 1\ndrag 2.32 -1.98 2.24 -2.01 1.97 -1.53 2.22 -2.36 2.05 -1.37 1.68 -1.64\nwait 10\n";

	static Action<string> Player(object prefs = null) => data =>
	{
		// Trimming the braces turns the serialized object into bare members, e.g. new { a = "x" }
		// gives "a":"x" and no object gives an empty string.
		HostRun.Played(data, 11, playCount: 1, prefs: JsonConvert.SerializeObject(prefs ?? new { }).Trim('{', '}'));
	};

	/// <summary>
	/// Keeps the text from the DailyQuestPanel header up to the next panel line, so other panels
	/// don't disturb comparisons; if that panel is absent, IndexOf gives -1 and Substring throws.
	/// </summary>
	static string Panel(string screen) => screen.Substring(screen.IndexOf("panel UI Root/DailyQuestPanel")).Split("\npanel ")[0];

	static int Gold(string data) => (int)JObject.Parse(File.ReadAllText(Path.Combine(data, "soomla.json")))["balance.currency_gold"];

	/// <summary>
	/// Values under "s" are stored as JSON strings, so the chosen value is parsed a second time.
	/// </summary>
	static JObject Prefs(string data, string key) => JObject.Parse((string)JObject.Parse(File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")))["s"][key]);

	[Fact]
	public void QuestsAdvanceByPlayAreClaimedAndSkippedAndSurviveARestart()
	{
		var data = HostRun.NewData();
		try
		{
			// Screens in order: 0 the first quest list, 1 a skip tried without gold, 2 the quests
			// after the won level, 3 the redeem, 4 and 5 the lists after the redeem and after the
			// second skip.
			var o = HostRun.Run(ToMap + "click FeedbackPanel/CloseButton\n" + Quests + "click SideQuest1/SkipBtn\nclick DailyQuestSkipPanel/OkButton\nscreen\n"
				+ "click GetMoreGoldPanel/CloseButton\nclick CancelButton\nclick DailyQuestPanel/CloseButton\n" + Win + "click continueButton\nwait 8\n"
				+ "click LevelBriefingScreenPanel/CloseButton\n" + Quests + "click SideQuest2/RedeemBtn\nscreen\nwait 5\n"
				+ Quests + "click SideQuest1/SkipBtn\nclick DailyQuestSkipPanel/OkButton\nclick DailyQuestPanel/CloseButton\n" + Quests + "quit\n", Player(), data: data);
			var start = Panel(HostRun.After(o, "screen", 0));
			Assert.Contains("label \"A new road\"\n  label \"Win 3 new levels\"\n  label \"0 / 3\"", start);
			Assert.Contains("label \"Fire hunt\"\n  label \"Collect 50 fire dragons\"\n  label \"0 / 50\"", start);
			Assert.Contains("label \"Line them up\"\n  label \"Make 1 line bomb\"\n  label \"0 / 1\"", start);
			var poor = HostRun.After(o, "screen", 1);
			Assert.Contains("panel UI Root/DailyQuestSkipPanel\n  label \"Skip this quest for gold?\"\n  label \"10\"", poor);
			// Either store offer may open when the gold is short.
			Assert.Matches("panel UI Root/(GetMoreGoldPanel|1stTimeBuyerOfferPanel)", poor);

			var played = HostRun.After(o, "screen", 2);
			Assert.Contains("sprite Complete quest_complete", played);
			// One of three levels won; the win collected 40 of the 50 fire dragons.
			Assert.Contains("label \"1 / 3\"\n", played);
			Assert.Contains("label \"40 / 50\"\n", played);
			Assert.Contains("label \"1 / 1\"\n  sprite ObjectiveIcon quest_bomb\n  sprite RewardIcon icon_GoldStore_1\n  label \"20\"\n  button RedeemBtn", played);
			var paid = HostRun.After(o, "screen", 3);
			Assert.Contains("panel UI Root/GiveRewardPanel\n  label \"Gold Reward\"", paid);
			// The redeemed quest has left the list.
			Assert.DoesNotContain("Line them up", HostRun.After(o, "screen", 4));
			Assert.Contains("[Result, Skipped]", o);
			var before = HostRun.After(o, "screen", 5);

			// A second run on the same folder, with no seeding, stands in for the restart.
			var again = HostRun.Run(ToMap + "click LevelBriefingScreenPanel/CloseButton\n" + Quests, data: data);
			Assert.Equal(Panel(before), Panel(HostRun.After(again, "screen")));
			// The map's gold label must equal the balance saved in soomla.json.
			Assert.Contains("button MailButton\n  label \"" + Gold(data) + "\"\n", HostRun.After(again, "screen"));
		}
		finally { Directory.Delete(data, true); }
	}

	// The main quest is paid once: claiming marks it claimed (saved), the next main quest of the chapter
	// (its prerequisite now met) takes its slot, and a restart keeps it so; a skip then costs its gold.
	[Fact]
	public void AClaimedMainQuestStaysClaimedAndTheNextOneFollows()
	{
		var data = HostRun.NewData();
		try
		{
			// MAIN_QUEST_0000 is seeded as active and at 3 of 3, with its reward not yet claimed.
			var seed = Player(new { activequests = "{\"MAIN_QUEST_0000\":{}}", mainquestprogress = "{\"MAIN_QUEST_0000\":{\"CounterProgress\":3,\"RewardClaimed\":\"false\"}}" });
			var o = HostRun.Run(ToMap + "click FeedbackPanel/CloseButton\n" + Quests + "click MainQuest/RedeemBtn\nwait 5\n" + Quests
				+ "click SideQuest1/SkipBtn\nclick DailyQuestSkipPanel/OkButton\nquit\n", seed, data: data);
			Assert.Contains("label \"3 / 3\"\n  sprite ObjectiveIcon quest_levels\n  sprite RewardIcon icon_GoldStore_1\n  label \"30\"\n  button RedeemBtn", HostRun.After(o, "screen", 0));
			var after = HostRun.After(o, "screen", 1);
			Assert.Contains("panel UI Root/DailyQuestPanel\n  label \"Star catcher\"", after);
			Assert.DoesNotContain("RedeemBtn", after);
			Assert.Equal("true", (string)Prefs(data, "mainquestprogress")["MAIN_QUEST_0000"]["RewardClaimed"]);
			// 20 is the claimed reward of 30 less a 10-gold skip, the price the first test's skip
			// panel shows.
			Assert.Equal(20, Gold(data));

			var again = HostRun.After(HostRun.Run(ToMap + "click FeedbackPanel/CloseButton\n" + Quests, data: data), "screen");
			Assert.Contains("panel UI Root/DailyQuestPanel\n  label \"Star catcher\"", again);
			Assert.DoesNotContain("A new road", again);
			Assert.Contains("button MailButton\n  label \"20\"\n", again);
		}
		finally { Directory.Delete(data, true); }
	}

	// A failed level still counts the fire dragons collected and the bomb made, but not a level won.
	[Fact]
	public void AFailedLevelCountsWhatWasDoneButNoLevelWon()
	{
		JObject main = null, side = null;
		// The read callback takes both progress records after the run; the level is failed through
		// the cheats panel after the first chain.
		HostRun.Run(ToMap + "click FeedbackPanel/CloseButton\n" + Chain + "click CheatsButton\nclick OnFailLevelClicked\nwait 10\nquit\n", Player(), debug: true,
			read: d => { main = Prefs(d, "mainquestprogress"); side = Prefs(d, "sidequestprogress"); });
		// A failed level adds no win to the main quest.
		Assert.Equal(0, (int)main["MAIN_QUEST_0000"]["CounterProgress"]);
		// Seven, the fire cubes in the first chain, and one line bomb.
		Assert.Equal(7, (int)side["SIDE_QUEST_0000"]["CounterPairs"]["0"]["CounterProgress"]);
		Assert.Equal(1, (int)side["SIDE_QUEST_0001"]["CounterPairs"]["0"]["CounterProgress"]);
	}
}
