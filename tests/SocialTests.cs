using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

// Chapter gates and social, from the real start on the map; the rules they rest on. Never logged in:
// the social paths end at the connectivity check (offline) or the failed login (online).
public class SocialTests
{
	const string ToMap = "wait 3\nclick PlayButton\nwait 10\n";

	// A player who has played the nodes before `last`, with earned gold in the SDK's wallet and torches saved.
	static Action<string> Player(int last, int gold = 0, int torches = 0) => data =>
	{
		HostRun.Played(data, last);
		Directory.CreateDirectory(Path.Combine(data, "DataCenter"));
		File.WriteAllText(Path.Combine(data, "DataCenter", "DNCItemInventoryData.json"), "{\"torchCount\":" + torches + ",\"extraHeartCount\":0}");
		if (gold == 0) return;
		EngineHost.Reset();
		EngineHost.DataFolder = data;
		PPLSDK.GoldStore.GiveGold(gold);
		EngineHost.Reset();
	};

	static string Panel(string screen, string name)
	{
		int i = screen.IndexOf("panel " + name + "\n");
		Assert.True(i >= 0, "no panel " + name + " in:\n" + screen);
		int end = screen.IndexOf("\npanel ", i + 1);
		return screen.Substring(i, (end < 0 ? screen.Length : end) - i);
	}

	static int Flames(string screen) => screen.Split('\n').Count(l => l.StartsWith("  sprite Flame"));

	[Fact]
	public void TheGateAsksForTorchesAndEarnedGoldBuysTheMissingOnes()
	{
		string torches = null;
		var o = HostRun.Run(ToMap + "screen\nclick BuyTorchesButton\nscreen\nclick BuyAllTorchPanel/BuyButton\nwait 30\nscreen\n", Player(10001, gold: 10),
			read: d => torches = File.ReadAllText(Path.Combine(d, "DataCenter", "DNCItemInventoryData.json")));
		Assert.Contains("panel UI Root/NewChapterGatePanel\n  label \"10\"\n  label \"0 torches\"\n  label \"20\"\n", HostRun.After(o, "screen", 0));
		Assert.Contains("panel UI Root/BuyAllTorchPanel\n  label \"10\"\n  label \"10\"\n  button BuyButton", HostRun.After(o, "screen", 1));
		Assert.Contains("Analytics: 410_GateUnlocked [UnlockMethod, PurchasedTorch]", o);
		var map = HostRun.After(o, "screen");
		Assert.Contains("  button 2_21\n", map);
		Assert.Contains("  label \"0\"\n  label \"5\"", Panel(map, "UI Root/LevelSelectHUDPanel"));
		Assert.Equal(3, Flames(map));
		Assert.Contains("\"torchCount\":0", torches);
		Assert.DoesNotContain("Exception", o);
	}

	// Part of the limit gathered: the price is half a gold per missing torch, rounded up, and the gate's
	// flames light a third each; without the gold the store opens; friends need a login, videos never come.
	[Fact]
	public void MissingTorchesSetThePriceAndTheFlamesAndTheOtherWaysStop()
	{
		var o = HostRun.Run(ToMap + "screen\nclick BuyTorchesButton\nclick BuyAllTorchPanel/BuyButton\nscreen\nclick GetMoreGoldPanel/CloseButton\n"
			+ "click BuyAllTorchPanel/CloseButton\nclick FacebookButton\nscreen\nclick ConnectFbPanel/CloseButton\nclick VideoButton\nclick positiveButton\nscreen\n",
			Player(10001, torches: 13));
		var gate = HostRun.After(o, "screen", 0);
		Assert.Contains("panel UI Root/NewChapterGatePanel\n  label \"4\"\n  label \"13 torches\"\n  label \"20\"\n", gate);
		Assert.Equal(1, Flames(gate));
		Assert.Contains("panel UI Root/GetMoreGoldPanel", HostRun.After(o, "screen", 1));
		Assert.Contains("panel UI Root/ConnectFbPanel\n  sprite goldIconSprite icon_gold", HostRun.After(o, "screen", 2));
		Assert.Contains("label \"No video is available right now. Please try again later.\"", HostRun.After(o, "screen", 3));
		Assert.DoesNotContain("Unlocking next level", o);
	}

	// With the torches met the opened-gate panel shows; closed and opened again from the node it still opens
	// the gate, spending a chapter's torches. A gate already passed shows as open and spends nothing.
	[Fact]
	public void TorchesMetOpenTheGateOnceAndAPassedGateStaysOpen()
	{
		string data = HostRun.NewData(), torches = null;
		try
		{
			var o = HostRun.Run(ToMap + "screen\nclick NewChapterGateCompletedPanel/CloseButton\nclick 1_10001\nclick OpenGateButton\nwait 30\n"
				+ "click 1stTimeBuyerOfferPanel/CloseButton\nclick LevelBriefingScreenPanel/CloseButton\nclick 1_10001\nscreen\nquit\n", Player(10001, torches: 23), data: data,
				read: d => torches = File.ReadAllText(Path.Combine(d, "DataCenter", "DNCItemInventoryData.json")));
			var first = HostRun.After(o, "screen", 0);
			Assert.Contains("panel UI Root/NewChapterGateCompletedPanel\n  button OpenGateButton\n  label \"Open the gate\"\n  label \"23 torches\"\n  label \"20\"\n", first);
			Assert.Equal(3, Flames(first));
			Assert.Contains("panel UI Root/NewChapterGateCompletedPanel\n  label \"This gate is open.\"\n  label \"3 torches\"\n  label \"20\"\n  button CloseButton\n", HostRun.After(o, "screen"));
			Assert.Contains("\"torchCount\":3", torches);
			Assert.Contains("DelayStart currentLevel 21", o);
		}
		finally { Directory.Delete(data, true); }
	}

	[Fact]
	public void OnlineTheLoginIsTriedAndFailsAndThePanelsStayNotLoggedIn()
	{
		var o = HostRun.Run("wait 3\nclick ConnectButton\nwait 1\nscreen\nclick PlayButton\nwait 12\nscreen\nclick ConnectFbPanel/ConnectButton\nwait 1\nscreen\n"
			+ "click ConnectFbPanel/CloseButton\nscreen\nclick LevelBriefingScreenPanel/FacebookButton\nwait 1\nclick LevelBriefingScreenPanel/CloseButton\nclick MailButton\nscreen\n",
			Player(8), online: true);
		Assert.Contains("Analytics: 314_FBLoginFailed [FromScreen, MainMenuScreen]\nFailed Login from MainMenu!", o);
		Assert.Contains("  button ConnectButton\nend screen", HostRun.After(o, "screen", 0));
		Assert.Contains("panel UI Root/ConnectFbPanel\n  sprite goldIconSprite icon_gold", HostRun.After(o, "screen", 1));
		Assert.Contains("Analytics: 314_FBLoginFailed [FromScreen, FbConnectScreen]", o);
		Assert.Contains("panel UI Root/ConnectFbPanel", HostRun.After(o, "screen", 2));
		Assert.Contains("  button FacebookButton\n  button CloseButton\n  label \"YOU\"\n  label \"0\"\n  sprite GoldIcon icon_gold", Panel(HostRun.After(o, "screen", 3), "UI Root/LevelBriefingScreenPanel"));
		Assert.Contains("Analytics: 314_FBLoginFailed [FromScreen, LevelBriefingScreen]\nWarning: Failed to login successfully via Facebook!", o);
		Assert.Contains("panel UI Root/ConnectFbPanel", HostRun.After(o, "screen"));
		Assert.DoesNotContain("ConnectionLostPanel", o);
		Assert.DoesNotContain("Exception", o);
	}

	// Offline the connectivity check stops every login before it is tried: the no-connection panel.
	[Fact]
	public void OfflineTheConnectionCheckStopsTheLogin()
	{
		var o = HostRun.Run("wait 3\nclick ConnectButton\nwait 1\nscreen\nclick ConnectionLostPanel/CloseButton\nclick PlayButton\nwait 12\n"
			+ "click ConnectFbPanel/ConnectButton\nwait 1\nscreen\n", Player(8));
		Assert.Contains("panel UI Root/ConnectionLostPanel", HostRun.After(o, "screen", 0));
		Assert.Contains("panel UI Root/ConnectionLostPanel", HostRun.After(o, "screen", 1));
		Assert.DoesNotContain("314_FBLoginFailed", o);
	}

	// The first-login analytics event goes once; the gate search (lotto) waits 6 hours plus 2 a piece owned,
	// and a few seconds in the tutorial.
	[Fact]
	public void FirstLoginEventOnceAndTheSearchTime()
	{
		EngineHost.Reset();
		EngineHost.DataFolder = Path.Combine(Path.GetTempPath(), "game-test-social");
		if (Directory.Exists(EngineHost.DataFolder)) Directory.Delete(EngineHost.DataFolder, true);
		var log = new List<string>();
		EngineHost.Log = (t, s) => log.Add(s);
		try
		{
			var analytics = new PELRODORAnalytics();
			analytics.FacebookLogin(PELRODORAnalytics.FbLoginScreen.MainMenuScreen);
			analytics.FacebookLogin(PELRODORAnalytics.FbLoginScreen.MainMenuScreen);
			Assert.Single(log, l => l.StartsWith("Analytics: 307_FBLoginFirst"));
			Assert.Equal(2, log.Count(l => l.StartsWith("Analytics: 308_FBLogin")));

			LevelDataManager.Init(() => new List<LevelData> { new LevelData { id = 1 }, new LevelData { id = 10001, targetNumber = { 3 } } });
			UserProgressHandler.GetInstance().Initialize(LevelDataManager.adventureData, LevelDataManager.levelDataPack);
			var search = new DragonLottoGenerator(10001);
			Assert.Equal(6, search.WaitingTimeInHour());
			UserProgressHandler.GetInstance().Controller.BuyMapPiece(10001, 1, false);
			Assert.Equal(8, search.WaitingTimeInHour());
			search.SetTutorial(true);
			Assert.True(search.WaitingTimeInHour() < 0.01);
		}
		finally { LevelDataManager.Init(() => null); EngineHost.Reset(); }
	}
}
