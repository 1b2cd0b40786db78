// Stands in for the publisher SDK's gold store: a local wallet over the Soomla stand-in's StoreInventory
// (gold given is kept, spending checks the balance), the currency packs of GoldStore.StoreAssets, the
// reward table (StreamingAssets/rewards.json, each reward once per level) and the server gold sync
// (nothing to sync offline). Buying for real money answers CANCELED on a later frame; only a test may
// set TestMarketAnswer to make the market answer otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Soomla.Store;
using UnityEngine;

public enum PurchaseStatus { SUCCESS, ERROR, CANCELED }

public interface IGoldItem
{
	int CurrencyAmount { get; }
}

public class PurchaseResult
{
	public PurchaseStatus status;
	public IGoldItem goldItem;
}

public class GoldStore
{
	public delegate void BuyFinishDelegate(PurchaseResult result);
	public delegate void MarketVerifiedDelegate(int amount, string transactionId, string productId, double price);

	public static IStoreAssets StoreAssets;

	// The market's answer to a real-money purchase. Unpaid by default; set only by a test.
	public static PurchaseStatus TestMarketAnswer = PurchaseStatus.CANCELED;

	public RewardManager RewardManager { get; private set; }
	public GoldSyncController GoldSyncController { get; private set; }

	internal GoldStore()
	{
		RewardManager = new RewardManager(this);
		GoldSyncController = new GoldSyncController();
	}

	private static string Currency
	{
		get
		{
			VirtualCurrency c = StoreAssets == null ? null : (StoreAssets.GetCurrencies() ?? new VirtualCurrency[0]).FirstOrDefault();
			return c != null ? c.ItemId : "currency_gold";
		}
	}

	public int GetGoldLeft() { return StoreInventory.GetItemBalance(Currency); }

	public void GiveGold(int amount) { StoreInventory.GiveItem(Currency, amount); }

	public bool SpendGold(int amount)
	{
		if (amount < 0 || amount > GetGoldLeft())
			return false;
		StoreInventory.TakeItem(Currency, amount);
		return true;
	}

	public List<VirtualCurrencyPack> GetVirtualCurrencyPacks()
	{
		return StoreAssets == null ? new List<VirtualCurrencyPack>() : new List<VirtualCurrencyPack>(StoreAssets.GetCurrencyPacks() ?? new VirtualCurrencyPack[0]);
	}

	public MarketItem GetMarketItemForProductId(string productId)
	{
		return GetVirtualCurrencyPacks().Select(p => p.PurchaseType is PurchaseWithMarket ? ((PurchaseWithMarket)p.PurchaseType).MarketItem : null)
			.FirstOrDefault(m => m != null && m.ProductId == productId);
	}

	public void BuyItem(string itemId, BuyFinishDelegate onFinished, MarketVerifiedDelegate onVerified)
	{
		VirtualCurrencyPack pack = GetVirtualCurrencyPacks().Find(p => p.ItemId == itemId);
		MarketItem market = pack != null && pack.PurchaseType is PurchaseWithMarket ? ((PurchaseWithMarket)pack.PurchaseType).MarketItem : null;
		PurchaseStatus answer = TestMarketAnswer;
		int amount = pack != null ? pack.CurrencyAmount : 0;
		Debug.Log("GoldStore: purchase of " + itemId + " answered " + answer);
		SdkRunner.Later(() =>
		{
			if (answer == PurchaseStatus.SUCCESS && pack != null)
				StoreInventory.GiveItem(pack.CurrencyItemId, amount);
			if (onFinished != null)
				onFinished(new PurchaseResult { status = answer, goldItem = new GoldItem(amount) });
			if (answer == PurchaseStatus.SUCCESS && onVerified != null)
				SdkRunner.Later(() => onVerified(amount, "test." + DateTime.UtcNow.Ticks, market != null ? market.ProductId : itemId, market != null ? market.Price : 0));
		});
	}

	private class GoldItem : IGoldItem
	{
		public int CurrencyAmount { get; private set; }
		public GoldItem(int amount) { CurrencyAmount = amount; }
	}
}

public class RewardManager
{
	private class Reward
	{
		public string id;
		public int levelId;
		public int gold;
	}

	private const string REDEEMED = "rewardsRedeemed";
	private readonly GoldStore store;
	private List<Reward> table;

	internal RewardManager(GoldStore store) { this.store = store; }

	private List<Reward> Table
	{
		get
		{
			if (table == null)
			{
				string path = Path.Combine(Application.streamingAssetsPath ?? string.Empty, "rewards.json");
				table = File.Exists(path) ? JsonConvert.DeserializeObject<List<Reward>>(File.ReadAllText(path)) : null;
				table = table ?? new List<Reward>();
			}
			return table;
		}
	}

	private static List<string> Redeemed { get { return SdkData.Store.GetObject<List<string>>(REDEEMED) ?? new List<string>(); } }

	private Reward Find(string rewardId, int levelId)
	{
		Reward r = Table.FirstOrDefault(t => t.id == rewardId && (t.levelId == levelId || t.levelId == 0));
		return r != null && !Redeemed.Contains(rewardId + ":" + levelId) ? r : null;
	}

	public bool IsRewardAvailable(string rewardId, int levelId = 0) { return Find(rewardId, levelId) != null; }

	// Grants the reward's gold once and answers the amount granted (0 when not available).
	public int RedeemReward(string rewardId, int levelId = 0)
	{
		Reward r = Find(rewardId, levelId);
		if (r == null)
			return 0;
		List<string> redeemed = Redeemed;
		redeemed.Add(rewardId + ":" + levelId);
		SdkData.Store.Set(REDEEMED, redeemed);
		store.GiveGold(r.gold);
		return r.gold;
	}
}

public class GoldSyncController
{
	public void reportAddGold(int amount, string reason) { }
	public void reportSpendGoldByAmount(int amount, string reason) { }
}

// Gold-for-item purchases: answered at once from the local wallet.
public static class PurchasingHelper
{
	public static void BuyInGameBooster(string[] itemNames, int goldPrice, Action<bool> callback) { Pay(goldPrice, "InGameBooster", callback); }

	public static void BuyPermanentBooster(string itemName, int goldPrice, Action<bool> callback) { Pay(goldPrice, "PermanentBooster", callback); }

	public static void BuyHeart(int count, int unitPrice, Action<bool> callback) { Pay(count * unitPrice, "Heart", callback); }

	private static void Pay(int price, string reason, Action<bool> callback)
	{
		GoldStore store = PPLSDK.GoldStore;
		bool paid = store.SpendGold(price);
		if (paid)
			store.GoldSyncController.reportSpendGoldByAmount(price, reason);
		if (callback != null)
			callback(paid);
	}
}
