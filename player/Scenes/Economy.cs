// The economy's panels on the world map and in GameScene: the dragon shop with its info and bought
// panels, the gold store, the heart store and out-of-hearts panels with their hearts, the timed bundles and
// their list, the reward panels; in GameScene the gold store, the first-time buyer's offer, out of hearts and
// the gacha manager with its egg. Panels that the map or level builders left plain are filled here: their
// wired children are replaced.
using UnityEngine;
using static Build;

public static class Economy
{
	[ScenePart("LevelWorldMap")]
	static void Map(SceneContext ctx)
	{
		Shop(ctx);
		GoldStore(ctx);
		Hearts(ctx, Fill<HeartStoreScreen>(ctx, "HeartStorePanel"), "OnCloseButtonClicked");
		Hearts(ctx, Fill<OutOfHeartsScreen>(ctx, "OutofHeartsPanel"), "OnCloseButtonClick");
		Bundles(ctx);
		Reward(ctx);
	}

	// In a level: the gold store and the first-time buyer's offer (for boosters, moves, hearts and the pause
	// panel's gold) as on the map, and out of hearts.
	[ScenePart("GameScene")]
	static void Game(SceneContext ctx)
	{
		GoldStore(ctx);
		FirstTimeBuyer(ctx);
		Hearts(ctx, Fill<OutOfHeartsScreen>(ctx, "OutofHeartsPanel"), "OnCloseButtonClick");
		var gacha = Go<IxviMex.GachaManager>("GachaManager", null, "debugGacha", Debug.isDebugBuild);
		Go<IxviMex.GachaEgg>("GachaEgg", gacha.transform, "basePrice", 100, "increaseInterval", 5, "increasePercent", 0.5f);
	}

	// The panel of that name under the views, its children gone (a new inactive panel if there is none),
	// with its view T, and a CloseButton calling the view's method `close` when given.
	static T Fill<T>(SceneContext ctx, string name, string close = null) where T : View
	{
		var t = ctx.Views.Find(name);
		GameObject g = t != null ? t.gameObject : Go(name, ctx.Views, false);
		while (g.transform.childCount > 0) Object.DestroyImmediate(g.transform.GetChild(0).gameObject);
		Add<UIPanel>(g);
		var v = Add<T>(g);
		if (close != null) Button(g.transform, v, close, "CloseButton");
		return v;
	}

	static UILabel Text(Transform parent, string name, string text = "") => Label(parent, name, text);

	static LocalizedLabel Loc(Transform parent, string name) => Add<LocalizedLabel>(Label(parent, name, "").gameObject);

	static UISprite Sprite(Transform parent, string name, string sprite, bool active = true)
	{
		var s = Go<UISprite>(name, parent, "mSpriteName", sprite);
		s.gameObject.SetActive(active);
		return s;
	}

	// The dragon shop: three permanent upgrades and the four in-game boosters, each with its buy button
	// (price, gold or lock icon), an owned mark and an info button; the info panel and the bought panel.
	static void Shop(SceneContext ctx)
	{
		var s = Fill<ShopScreen>(ctx, "ShoppingPanel", "OnCloseButtonClick");
		var scroll = Go<UIScrollView>("ScrollView", s.transform);
		ShopViewContainer Item(string name, string buy, string info)
		{
			var v = Go<ShopViewContainer>(name, scroll.transform);
			var b = Button(v.transform, s, buy, name + "Button");
			b.gameObject.AddComponent<TweenScale>();
			var owned = Go("Owned", v.transform, false);
			Text(owned.transform, "Label", "Owned");
			Button(v.transform, s, info, "InfoButton");
			return Set(v, "unpurchasedButton", b.gameObject, "purchasedButton", owned, "priceLabel", Text(b.transform, "Price"),
				"goldIcon", Sprite(b.transform, "GoldIcon", "icon_gold"), "lockIcon", Sprite(b.transform, "LockIcon", "icon_lock", false),
				"priceDescLabel", Text(v.transform, "Desc"));
		}
		Set(s, "itemShop", scroll.gameObject, "scrollView", scroll,
			"permanentBoosterViews", new[] { Item("PlusMaxHeart", "OnPlusMaxHeartClick", "OnPlusMaxHeartInfoClick"),
				Item("LongerConnectRange", "OnLongerConnectRangeClick", "OnLongerConnectRangeInfoClick"),
				Item("FasterHeartCooldown", "OnFasterHeartCooldownClick", "OnFasterHeartCooldownInfoClick") },
			"ingameBoosterViews", new[] { Item("Axe", "OnAxeClick", "OnBoosterAxeInfoClick"), Item("Whirlwind", "OnAreaBombClick", "OnBoosterWhirlwindInfoClick"),
				Item("Limestone", "OnLineBombCLick", "OnBoosterLimestoneInfoClick"), Item("MagicDust", "OnColorBombClick", "OnBoosterMagicDustInfoClick") });

		var info = Fill<ShopInfoScreen>(ctx, "ShopInfoPanel", "OnCloseButtonClick");
		var t = info.transform;
		var gold = Go("PlayerGold", t);
		var buy = Button(t, info, "OnBuyButtonClick", "BuyButton");
		Set(info, "boosterSpriteIcon", Go<UISprite>("Icon", t), "boosterTitle", Loc(t, "Title"), "boosterDescription", Loc(t, "Description"),
			"goldAmountContainer", gold, "playerGoldAmountLabel", Text(gold.transform, "Gold"), "purchaseButtonObject", buy.gameObject,
			"goldPriceLabel", Text(buy.transform, "Price"));

		var bought = Fill<ShopItemBoughtScreen>(ctx, "ShopItemBoughtPanel", "OnCloseButtonClick");
		Set(bought, "boosterBoughtLabel", Loc(bought.transform, "Label"), "boosterIcon", Go<UISprite>("Icon", bought.transform));
	}

	// The gold store: five packs, each with its gold, price, bonus label, ribbons and buy button.
	static void GoldStore(SceneContext ctx)
	{
		var s = Fill<GetMoreGoldScreen>(ctx, "GetMoreGoldPanel", "OnCloseButtonClick");
		var grid = Go<UIGrid>("Grid", s.transform);
		var packs = new GoldContainerView[5];
		for (int i = 0; i < 5; i++)
		{
			var p = packs[i] = Wire(Go<GoldContainerView>("GoldPack" + i, grid.transform));
			((Component)Get(p, "buyButton")).gameObject.AddComponent<TweenScale>();
		}
		Set(s, "uiGrid", grid, "goldContainerListView", packs, "currentGoldLabel", Text(s.transform, "Gold"));
	}

	// Heart store and out of hearts: the refill timer, the price of a full refill and its buy button, the
	// Facebook and ask-friends buttons, the video button, and the hearts (5, or 8 with the upgrade).
	static void Hearts(SceneContext ctx, View s, string close)
	{
		var t = s.transform;
		Button(t, s, close, "CloseButton");
		var buy = Button(t, s, "OnBuyLifeButtonClick", "BuyLifeButton");
		var ads = Go<AdsButton>("WatchAdsButton", t);
		OnClick(ads.gameObject, s, "OnWatchAdsButtonClick");
		var hearts = Go<HeartCountView>("Hearts", t);
		UISprite[] Row(string name, int n)
		{
			var row = new UISprite[n];
			for (int i = 0; i < n; i++) { row[i] = Sprite(hearts.transform, name + i, "icon_HeartEmpty"); row[i].gameObject.AddComponent<Animation>(); }
			return row;
		}
		Set(hearts, "defaultLifeSprites", Row("Heart", 5), "premiumLifeSprites", Row("MaxHeart", 8));
		Set(s, "lifeTimerLabel", Text(t, "Timer"), "goldAmountLabel", Text(buy.transform, "Price"), "buyLifeButton", buy,
			"askFriendButton", Button(t, s, "OnAskFriendButtonClick", "AskFriendButton"), "connectFBButton", Button(t, s, "OnConnectToFacebook", "ConnectButton"),
			"adsButton", ads, "goldIconSprite", Sprite(t, "FbGoldIcon", "icon_gold").gameObject);
	}

	// The four 24-hour bundles (timer, prices, buy button), the first-time buyer's five gold offers, and
	// the bundle list that opens each.
	public static void Bundles(SceneContext ctx)
	{
		var sp = Fill<StarterPackageScreen>(ctx, "StarterPackagePanel", "OnCloseButtonClick");
		Set(sp, "timeLabel", Text(sp.transform, "Timer"), "buttonLabel", Loc(Button(sp.transform, sp, "OnPurchaseClick", "BuyButton").transform, "Label"),
			"iconPriceLabel", Text(sp.transform, "Price"), "originalPriceLabel", Loc(sp.transform, "OriginalPrice"));
		var mh = Fill<MaxHeartBundleScreen>(ctx, "GoldPlusMaxHeartPanel", "OnCloseButtonClick");
		Set(mh, "timeLabel", Text(mh.transform, "Timer"), "buttonLabel", Loc(Button(mh.transform, mh, "OnPurchaseClick", "BuyButton").transform, "Label"),
			"originalPriceLabel", Loc(mh.transform, "OriginalPrice"), "discountLabel", Text(mh.transform, "Discount"));
		var lr = Fill<LongRunBundleScreen>(ctx, "LongRunBundlePanel", "OnCloseButtonClick");
		Set(lr, "timeLabel", Text(lr.transform, "Timer"), "priceLabel", Loc(Button(lr.transform, lr, "OnPurchaseClick", "BuyButton").transform, "Label"),
			"originalPriceLabel", Loc(lr.transform, "OriginalPrice"));
		FirstTimeBuyer(ctx);

		var list = Fill<BundleContainerScreen>(ctx, "BundleWindowPanel", "OnCloseClick");
		var grid = Go<UIGrid>("Grid", list.transform);
		GameObject Entry(string name, string open, string title)
		{
			var b = Button(grid.transform, list, open, name);
			Set(Add<BundleView>(b.gameObject), "title", title, "description", "",
				"bundleIcon", Go<UITexture>("Icon", b.transform), "bundleTitle", Text(b.transform, "Title"), "bundleDescription", Text(b.transform, "Description"));
			return b.gameObject;
		}
		Set(list, "grid", grid, "bundlelist", new[] { Entry("StarterPackage", "OpenStarterPackage", "Starter Package"),
			Entry("FirstTimeOffer", "OpenFirstTimeOffer", "First Time Buyer"), Entry("MaxHeartBundle", "OpenMaxHeartBundle", "Gold + Max Hearts"),
			Entry("LongRunBundle", "OpenLongRunBundle", "Long Run") });
	}

	// The first-time buyer's five gold offers with their timer.
	static void FirstTimeBuyer(SceneContext ctx)
	{
		var ft = Fill<FirstTimeBuyerScreen>(ctx, "1stTimeBuyerOfferPanel", "OnCloseButtonClick");
		var offers = new BundleGoldContainerView[5];
		for (int i = 0; i < 5; i++)
		{
			var o = offers[i] = Go<BundleGoldContainerView>("GoldOffer" + i, ft.transform);
			Set(o, "firstTimeBuyerScreen", ft, "priceLabel", Text(Button(o.transform, o, "OnBuyButtonClicked", "BuyButton" + i).transform, "Price"));
		}
		Set(ft, "timeLabel", Text(ft.transform, "Timer"), "goldContainerView", offers);
	}

	// The reward panel: its enter clip (the particles start 2.14 s in), the title, and one particle
	// burst per kind of reward that flies to the target and grants the reward on arrival. The free-gold
	// popup before it.
	public static void Reward(SceneContext ctx)
	{
		var s = Fill<GiveRewardScreen>(ctx, "GiveRewardPanel");
		var target = Go("Target", s.transform);
		target.transform.localPosition = new Vector3(0, 1, 0);
		var clip = Clip(s.gameObject, "GiveGoldEnter", 2.5f);
		s.GetComponent<Animation>().clip = clip;
		Set(s, "animation", s.GetComponent<Animation>(), "rewardLabel", Loc(s.transform, "Title"), "targetSpawnPoint", Go("Spawn", s.transform).transform);
		foreach (var f in new[] { "gold", "heart", "torch", "inGameAxe", "inGameWhirlwind", "inGameLimestone", "inGameMagicdust", "preWhirlwind", "preLimestone", "preMagicdust" })
		{
			var p = EngineHost.Template(() => Go<ParticleSystem>(f + "Particles").gameObject);
			Add<ParticleAttractor>(p, "startSize", 1f, "endSize", 0.5f, "startDelay", 0.1f, "attractTimeDelay", 0.3f, "attractSpeed", 10f,
				"particleAttractInterval", 0.05f, "particleDestroyDelay", 0.5f, "targetAttractor", target.transform);
			SetField(s, f + "ParticlePrefab", p);
		}
		var popup = Fill<GoldRewardScreen>(ctx, "GoldRewardPopupPanel");
		Set(popup, "goldTitleLabel", Text(popup.transform, "Title", "Gold Reward"), "goldPrizeLabel", Text(popup.transform, "Prize"));
		Wire(popup);
		Button(popup.transform, popup, "OnNeutralButtonClicked", "neutralButton");
	}
}
