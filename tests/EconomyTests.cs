using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

// The economy from the real start on the map or in a level; the rules they rest on in-process. Gold a test gives
// goes into the SDK's wallet through its own API, as the game does when gold is earned.
public class EconomyTests
{
	const string ToMap = "wait 3\nclick PlayButton\nwait 8\n";

	// A player who has played the levels before `last` (saved progress), with SDK saves added as key/values
	// (hearts, heartsSince, rewardsRedeemed) and PlayerPrefs strings; gold goes into the wallet.
	static Action<string> Player(int last, int gold = 0, string prefs = "", params (string, string)[] sdk) => data =>
	{
		HostRun.Played(data, last, prefs: prefs, saves: sdk.ToDictionary(s => s.Item1, s => s.Item2));
		if (gold > 0) Wallet(data, w => w.GiveGold(gold));
	};

	static void Wallet(string data, Action<GoldStore> act)
	{
		EngineHost.Reset();
		EngineHost.DataFolder = data;
		act(PPLSDK.GoldStore);
		EngineHost.Reset();
	}

	static string Panel(string screen, string name)
	{
		int i = screen.IndexOf("panel UI Root/" + name + "\n");
		Assert.True(i >= 0, "no panel " + name + " in:\n" + screen);
		int end = screen.IndexOf("\npanel ", i + 1);
		return screen.Substring(i, (end < 0 ? screen.Length : end) - i);
	}

	[Fact]
	public void GoldEarnedBuysInTheShopAndTheGoldStoreStopsOffline()
	{
		string data = HostRun.NewData(), boosters = null, o;
		try
		{
			// At level 17 with ten gold earned, the gold buy an axe; the longer connect range (120) sends to the gold store.
			Player(17, gold: 10)(data);
			o = HostRun.Run(ToMap + "click LevelBriefingScreenPanel/CloseButton\nclick ShopButton\nscreen\nclick AxeButton\nclick BuyButton\nscreen\n"
				+ "click LongerConnectRangeButton\nwait 1\nscreen\nquit\n", data: data, read: d => boosters = File.ReadAllText(Path.Combine(d, "DataCenter", "DNCBoosterData.json")));
			var shop = Panel(HostRun.After(o, "screen", 0), "ShoppingPanel");
			Assert.Contains("button AxeButton\n  label \"10\"\n  sprite GoldIcon icon_gold", shop);
			Assert.Contains("button WhirlwindButton\n  label \"10\"\n  sprite LockIcon icon_lock", shop);
			Assert.Contains("label \"0\"\n  label \"5\"", Panel(HostRun.After(o, "screen", 1), "LevelSelectHUDPanel"));
			Assert.Contains("{\"name\":\"InGameBoosterDestroyObstacle\",\"count\":1}", boosters);
			Assert.Contains("label \"Please check your internet connection.\"", Panel(HostRun.After(o, "screen", 2), "GenericDialogPanel"));
			Assert.DoesNotContain("Exception", o);

			// An upgrade: the slots go to 8 and fill, the bought panel shows, the shop marks it owned.
			Wallet(data, w => w.GiveGold(60));
			o = HostRun.Run(ToMap + "click LevelBriefingScreenPanel/CloseButton\nclick ShopButton\nclick PlusMaxHeartButton\nclick BuyButton\nscreen\nclick ShopItemBoughtPanel/CloseButton\nscreen\n", data: data);
			var bought = HostRun.After(o, "screen", 0);
			Assert.Contains("label \"0\"\n  label \"8\"", bought);
			Assert.Contains("label \"You can now hold 8 hearts!\"", Panel(bought, "ShopItemBoughtPanel"));
			Assert.Contains("button CloseButton\n  label \"Owned\"", Panel(HostRun.After(o, "screen", 1), "ShoppingPanel"));
		}
		finally { Directory.Delete(data, true); }

		// The gold store lists the packs with their prices; buying one first checks the connection: offline.
		o = HostRun.Run("wait 32\nclick addButton\nwait 2\nscreen\nclick GoldPack0/buyButton\nwait 1\nscreen\n", d => HostRun.PlayerPrefs(d, "{\"i\":{\"useTestLevel\":1,\"LevelEditorTestLevel\":4},\"s\":{}}"));
		Assert.Contains("label \"60% more gold\"\n  label \"+1200\"\n  label \"$99.99\"\n  button buyButton", Panel(HostRun.After(o, "screen", 0), "GetMoreGoldPanel"));
		Assert.Contains("label \"Please check your internet connection.\"", Panel(HostRun.After(o, "screen", 1), "GenericDialogPanel"));
		Assert.DoesNotContain("GoldStore: purchase", o);

		// Online (a local server answers the connection check) the HUD's gold button opens the store and a pack's
		// purchase reaches it; it answers unpaid: the busy overlay shown meanwhile goes, no dialog, no gold.
		o = HostRun.Run(ToMap + "click LevelBriefingScreenPanel/CloseButton\nclick AddGoldButton\nwait 3\nclick GoldPack0/buyButton\nscreen\nwait 3\nscreen\n", Player(17), online: true);
		Assert.Contains("panel UI Root/LoadingOverlay", HostRun.After(o, "screen", 0));
		Assert.Contains("GoldStore: purchase of gold_1200 answered CANCELED", o);
		Assert.Contains("DNCCheck-OnBuyFinishedCallback: CANCELED", o);
		var unpaid = HostRun.After(o, "screen");
		Assert.Contains("label \"$1.99\"\n  button buyButton\n  label \"0\"", Panel(unpaid, "GetMoreGoldPanel"));
		Assert.DoesNotContain("LoadingOverlay", unpaid);
		Assert.DoesNotContain("GenericDialogPanel", unpaid);
	}

	[Fact]
	public void BundlesShowAtTheirLevelsWithTheirCountdownAndExpire()
	{
		// Level 21: the first-time buyer's offer with its five gold offers and 24 hours to go; buying checks the connection.
		var o = HostRun.Run("wait 3\nclick PlayButton\nwait 25\nscreen\nclick BuyButton0\nwait 1\nscreen\nclick neutralButton\nscreen\n", Player(21));
		var offer = Panel(HostRun.After(o, "screen", 0), "1stTimeBuyerOfferPanel");
		Assert.Contains("button BuyButton0\n  label \"$99.99\"", offer);
		Assert.Matches("label \"23:59:5[0-9]\"", offer);
		Assert.Contains("Please check your internet connection.", HostRun.After(o, "screen", 1));
		Assert.DoesNotContain("1stTimeBuyerOfferPanel", HostRun.After(o, "screen", 2));
		Assert.Contains("button BundleButton", HostRun.After(o, "screen", 2));

		// Level 31: the starter package's tutorial leaves only the bundle button, which opens it.
		o = HostRun.Run(ToMap + "click BundleButton\nscreen\n", Player(31));
		Assert.Contains("Should show level 30 starter package!", o);
		Assert.Contains("label \"Buy for only $0.99\"", Panel(HostRun.After(o, "screen"), "StarterPackagePanel"));
		// Online its purchase reaches the store, which answers unpaid: the offer stays, its overlay goes.
		o = HostRun.Run(ToMap + "click BundleButton\nwait 3\nclick StarterPackagePanel/BuyButton\nwait 3\nscreen\n", Player(31), online: true);
		Assert.Contains("GoldStore: purchase of bundle_starterpackage answered CANCELED", o);
		Assert.Contains("button BuyButton\n  label \"Buy for only $0.99\"", Panel(HostRun.After(o, "screen"), "StarterPackagePanel"));
		Assert.DoesNotContain("LoadingOverlay", HostRun.After(o, "screen"));

		// Level 38 after the earlier offers: gold and max hearts; an offer started 25 hours ago has expired.
		var redeemed = ("rewardsRedeemed", "[\"starterPackageBundle:0\",\"firstTimeGoldOffer:0\"]");
		o = HostRun.Run(ToMap + "wait 2\nscreen\n", Player(38, 0, "", redeemed));
		Assert.Contains("label \"Normal price $99.95\"\n  label \"$79.96\"", Panel(HostRun.After(o, "screen"), "GoldPlusMaxHeartPanel"));
		var started = "\"MAX_HEART_BUNDLE_KEY_STRING\":\"" + DateTime.UtcNow.AddHours(-25) + "\"";
		string prefs = null;
		o = HostRun.Run(ToMap + "wait 2\nscreen\nclick neutralButton\nscreen\nquit\n", Player(38, 0, started, redeemed), read: d => prefs = File.ReadAllText(Path.Combine(d, "PlayerPrefs.json")));
		Assert.Contains("label \"This offer has expired.\"", HostRun.After(o, "screen", 0));
		Assert.Contains("label \"00:00:00\"", Panel(HostRun.After(o, "screen", 0), "GoldPlusMaxHeartPanel"));
		Assert.DoesNotContain("GoldPlusMaxHeartPanel", HostRun.After(o, "screen", 1));
		Assert.Contains("\"MAX_HEART_BUNDLE_KEY_STRING\": \"EXPIRED\"", prefs);
	}

	// Online, level 21: a first-time buyer's pack reaches the store (its promo packs are in the store's assets),
	// which answers unpaid: the busy overlay goes, no gold, the offer stays.
	[Fact]
	public void FirstTimeBuyersOnlinePurchaseIsAnsweredUnpaid()
	{
		var o = HostRun.Run("wait 3\nclick PlayButton\nwait 25\nclick BuyButton0\nwait 3\nscreen\n", Player(21), online: true);
		Assert.Contains("GoldStore: purchase of gold_2100 answered CANCELED", o);
		Assert.DoesNotContain("Exception", o);
		var unpaid = HostRun.After(o, "screen");
		Assert.Contains("button BuyButton0\n  label \"$99.99\"", Panel(unpaid, "1stTimeBuyerOfferPanel"));
		Assert.DoesNotContain("LoadingOverlay", unpaid);
		Assert.Contains("button MailButton\n  label \"0\"", Panel(unpaid, "LevelSelectHUDPanel"));
	}

	[Fact]
	public void ALostLevelCostsAHeartWhichGoldRefillsAndNoHeartsNoPlay()
	{
		string data = HostRun.NewData(), o;
		try
		{
			o = HostRun.Run(ToMap + "click LevelBriefingScreenPanel/PlayButton\nwait 36\nclick closeButton\nwait 8\nclick exitLevelButton\nwait 12\nscreen\n"
				+ "click AddLifeButton\nscreen\nclick BuyLifeButton\nwait 1\nscreen\nquit\n", Player(4), data: data);
			// The refill runs on the wall clock and the game shows seconds + 1 (29:60 in the first second).
			Assert.Matches("label \"0\"\n  label \"4\"\n  label \"0\"\n  label \"29:(5[0-9]|60)\"", HostRun.After(o, "screen", 0));
			var store = Panel(HostRun.After(o, "screen", 1), "HeartStorePanel");
			Assert.Contains("button BuyLifeButton\n  label \"2\"\n  sprite Heart0 icon_Heart", store);
			Assert.Contains("sprite Heart3 icon_Heart\n  sprite Heart4 icon_HeartEmpty", store);
			Assert.Contains("Please check your internet connection.", HostRun.After(o, "screen", 2));

			// With the gold for it the refill buys the missing heart.
			Wallet(data, w => w.GiveGold(5));
			o = HostRun.Run(ToMap + "click LevelBriefingScreenPanel/CloseButton\nclick AddLifeButton\nclick BuyLifeButton\nscreen\n", data: data);
			Assert.Contains("label \"3\"\n  label \"5\"\n  label \"0\"\n  label \"FULL\"", HostRun.After(o, "screen"));
		}
		finally { Directory.Delete(data, true); }

		// Hearts come back one per 30 minutes up to five; with none, Play opens the out-of-hearts panel.
		var since = ("heartsSince", DateTime.UtcNow.AddMinutes(-61).Ticks.ToString());
		Assert.Contains("label \"0\"\n  label \"4\"", HostRun.After(HostRun.Run(ToMap + "screen\n", Player(4, 0, "", ("hearts", "2"), since)), "screen"));
		Assert.Contains("label \"0\"\n  label \"5\"\n  label \"0\"\n  label \"FULL\"", HostRun.After(HostRun.Run(ToMap + "screen\n", Player(4, 0, "", ("hearts", "4"), since)), "screen"));
		// Extra hearts kept above the five slots (gifts when full) stay when the hearts are shown.
		string items = null;
		o = HostRun.Run(ToMap + "click LevelBriefingScreenPanel/CloseButton\nclick AddLifeButton\nscreen\nquit\n", d =>
		{
			Player(17, 0, "", ("hearts", "4"), ("heartsSince", DateTime.UtcNow.Ticks.ToString()))(d);
			Directory.CreateDirectory(Path.Combine(d, "DataCenter"));
			File.WriteAllText(Path.Combine(d, "DataCenter", "DNCItemInventoryData.json"), "{\"torchCount\":0,\"extraHeartCount\":2}");
		}, read: d => items = File.ReadAllText(Path.Combine(d, "DataCenter", "DNCItemInventoryData.json")));
		Assert.Contains("label \"6\"", Panel(HostRun.After(o, "screen"), "LevelSelectHUDPanel"));
		Assert.Contains("sprite Heart4 icon_Heart\n", Panel(HostRun.After(o, "screen"), "HeartStorePanel"));
		Assert.Contains("\"extraHeartCount\":2", items);
		var none = HostRun.Run(ToMap + "click LevelBriefingScreenPanel/PlayButton\nwait 1\nscreen\n", Player(4, 0, "", ("hearts", "0"), ("heartsSince", DateTime.UtcNow.Ticks.ToString())));
		var panel = Panel(HostRun.After(none, "screen"), "OutofHeartsPanel");
		Assert.Contains("button BuyLifeButton\n  label \"10\"\n  sprite Heart0 icon_HeartEmpty", panel);
		Assert.DoesNotContain("screen GameScene", HostRun.After(none, "screen"));
	}

	[Fact]
	public void NoVideoIsEverOfferedForFreeGoldOrHearts()
	{
		var o = HostRun.Run(ToMap + "click LevelBriefingScreenPanel/CloseButton\nclick AddLifeButton\nscreen\n", Player(17, 0, "", ("hearts", "4"), ("heartsSince", DateTime.UtcNow.Ticks.ToString())));
		Assert.Contains("DNCCheck-FreeGold:True", o);
		var screen = HostRun.After(o, "screen");
		Assert.Contains("panel UI Root/HeartStorePanel", screen);
		Assert.DoesNotContain("VideoAdsButton", screen);
		Assert.DoesNotContain("WatchAdsButton", screen);
	}

	[Fact]
	public void GachaChargesFromCubesFiresAndHatchesEggsInADebugBuild()
	{
		const string level11 = "{\"i\":{\"useTestLevel\":1,\"LevelEditorTestLevel\":11},\"s\":{}}";
		var o = HostRun.Run("wait 10\nkey G\nscreen\ndrag -0.06 0.10 -0.94 0.58 -1.75 0.25 -1.22 -0.03 -0.70 -0.79 -1.55 -1.27\nwait 2\nscreen\nclick FIREDRAGON\nwait 1\nscreen\n",
			d => HostRun.PlayerPrefs(d, level11));
		Assert.Contains("starting GachaMgrIdle", o);
		Assert.Contains("gui TextArea \"GACHA DEBUGGING\"\ngui TextArea \"firedragon 0/5  \"\ngui TextArea \"waterdragon 0/3  \"\ngui TextArea \"airdragon NA  \"", HostRun.After(o, "screen", 0));
		Assert.Contains("gui Button \"FIREDRAGON\"", HostRun.After(o, "screen", 1));
		Assert.Contains("Created_AREA_BOMB", HostRun.After(o, "click FIREDRAGON"));
		Assert.Contains("gui TextArea \"firedragon 0/5  \"", HostRun.After(o, "screen", 2));

		o = HostRun.Run("wait 10\nkey E\nscreen\nclick BUY GACHA DRAGON\nkey I\nclick FIREDRAGON\nkey G\nscreen\nclick LEVEL UP for : 200\nwait 0.1\nscreen\n", d => HostRun.PlayerPrefs(d, level11), debug: true);
		Assert.Contains("gui TextArea \"EGG INFO: \\n counter: 0\\nprice: 100\"\ngui Button \"BUY GACHA DRAGON\"", HostRun.After(o, "screen", 0));
		Assert.Contains("Egg Counter: 1\\nfiredragon : 1\\nwaterdragon : 0", HostRun.After(o, "screen", 1));
		Assert.Contains("gui TextArea \"(EGG) waterdragon\"", HostRun.After(o, "screen", 1));
		Assert.Contains("capability: AREA_BOMB\"\ngui Button \"LEVEL UP for : 200\"", HostRun.After(o, "screen", 1));
		Assert.Contains("firedragon : 2", HostRun.After(o, "screen", 2));
	}

	// A bundle runs 24 hours from the time stored under its key; "EXPIRED" ends it, and so does a bought one.
	[Fact]
	public void BundleRunsTwentyFourHoursAndAnUnpaidPurchaseKeepsIt()
	{
		Fresh();
		const string key = "MAX_HEART_BUNDLE_KEY_STRING";
		PromoBundle Start(double hoursAgo)
		{
			PlayerPrefs.SetString(key, DateTime.UtcNow.AddHours(-hoursAgo).ToString());
			var b = new PromoBundle();
			b.Initialize(key, 24, "bundle_maxheart", "19.99");
			b.UpdateTime();
			return b;
		}
		Assert.False(Start(23).IsPromoBundleExpired);
		Assert.StartsWith("00:59:", Start(23).UpdateTime());
		Assert.True(Start(25).IsPromoBundleExpired);
		Assert.True(Bundle.CheckIfBundleAvailable(key));
		PlayerPrefs.SetString(key, "EXPIRED");
		var ended = new PromoBundle();
		ended.Initialize(key, 24);
		Assert.False(ended.IsTimeActive);
		Assert.False(Bundle.CheckIfBundleAvailable(key));
		Assert.False(Bundle.CheckIfBundleAvailable("LONG_RUN_NEVER_STARTED"));

		var bundle = Start(1);
		bool paid = false;
		bundle.BuyItem("bundle_maxheart", () => paid = true);
		Assert.True(bundle.IsPurchasingWindowExist);
		EngineHost.Run(0.1f);
		Assert.False(paid);
		Assert.False(bundle.IsPurchasingWindowExist);
		Assert.True(Bundle.CheckIfBundleAvailable(key));
		// Only a test makes the market answer paid: the bundle's contents are granted and the offer ends.
		GoldStore.TestMarketAnswer = PurchaseStatus.SUCCESS;
		bundle.BuyItem("bundle_maxheart", () => paid = true);
		EngineHost.Run(0.1f);
		Assert.True(paid);
		Assert.False(Bundle.CheckIfBundleAvailable(key));
	}

	// A paid gold pack: the SDK credits it and the game records the buyer and the total bought, which ends
	// the first-time buyer's condition at 210; unpaid, nothing changes.
	[Fact]
	public void GoldPackPaidRecordsTheBuyerUnpaidChangesNothing()
	{
		Fresh();
		var profile = ProfileDataSystem.Instance;
		profile.BuyItem(50);
		EngineHost.Run(0.1f);
		Assert.Equal(0, profile.GetGoldCount());
		Assert.False(PersistentStorage.Exists(ProfileDataSystem.PLAYER_GOLD_BUYER_KEY));
		GoldStore.TestMarketAnswer = PurchaseStatus.SUCCESS;
		profile.BuyItem(50);
		EngineHost.Run(0.1f);
		profile.BuyItem(210);
		EngineHost.Run(0.1f);
		Assert.Equal(260, profile.GetGoldCount());
		Assert.True(PersistentStorage.Exists(ProfileDataSystem.PLAYER_GOLD_BUYER_KEY));
		Assert.False(Bundle.FirstTimeBuyerExtraConditionMet());
		Assert.True(profile.HasEnoughGold(260));
		Assert.False(profile.HasEnoughGold(261));
	}

	// An empty engine with a fresh data folder and the store's assets, as the game's start hands them over.
	static void Fresh()
	{
		EngineHost.Reset();
		EngineHost.DataFolder = Path.Combine(Path.GetTempPath(), "game-test-economy");
		if (Directory.Exists(EngineHost.DataFolder)) Directory.Delete(EngineHost.DataFolder, true);
		GoldStore.StoreAssets = StoreAssetsData.GetInstance();
		EngineHost.Build(() => new GameObject("UI Root").AddComponent<ViewHandler>());
	}

	// The reward panel credits gold at once, then plays its burst and closes (running its exit action);
	// a second reward in the same scene completes too.
	[Fact]
	public void RewardPanelCreditsGoldAndClosesEachTime()
	{
		Fresh();
		EngineHost.Build(() => Economy.Reward(new SceneContext { Views = ViewHandler.Instance.transform }));
		int exits = 0;
		foreach (int gold in new[] { 8, 5 })
		{
			ViewHandler.Instance.Show("GiveRewardPanel");
			var panel = (GiveRewardScreen)ViewHandler.Instance.FindActiveView("GiveRewardPanel");
			panel.SetExitAction(() => exits++);
			panel.Setup(gold, GoldReason.QUEST_REWARD);
			EngineHost.Run(4);
			Assert.False(panel.gameObject.activeSelf);
		}
		Assert.Equal(13, PPLSDK.GoldStore.GetGoldLeft());
		Assert.Equal(2, exits);
	}

	// The bundle list (opened online or from a bundle's notification, neither of which happens here) shows
	// the live bundles and opens each.
	[Fact]
	public void BundleListShowsTheLiveBundlesAndOpensEach()
	{
		Fresh();
		EngineHost.Build(() => Economy.Bundles(new SceneContext { Views = ViewHandler.Instance.transform }));
		PlayerPrefs.SetString("STARTER_PACKAGE_BUNDLE_KEY_STRING", DateTime.UtcNow.ToString());
		PlayerPrefs.SetString("MAX_HEART_BUNDLE_KEY_STRING", "EXPIRED");
		PlayerPrefs.SetString("REDUCE_COOLDOWN_BUNDLE_KEY_STRING", DateTime.UtcNow.ToString());
		ViewHandler.Instance.Show("BundleWindowPanel");
		var list = ViewHandler.Instance.transform.Find("BundleWindowPanel/Grid");
		Assert.Equal(new[] { "StarterPackage", "LongRunBundle" }, list.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
		Assert.True(UICamera.HostClick(list.Find("LongRunBundle").gameObject));
		Assert.Equal("LongRunBundlePanel", ViewHandler.Instance.GetActiveView().name);
	}
}
