// Stands in for Soomla.Store (unity3d-store 1.x): the economy model the game declares (currency, currency
// packs and their market items) and StoreInventory, which keeps item balances for real in the
// store's own storage. Nothing reaches a market: prices from the market are never fetched, so
// MarketPriceAndCurrency stays empty.
using System;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class VirtualItem
	{
		public string Name;
		public string Description;
		public string ItemId;

		protected VirtualItem(string name, string description, string itemId)
		{
			Name = name;
			Description = description;
			ItemId = itemId;
		}
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public class VirtualCurrencyPack : VirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;
		public PurchaseType PurchaseType;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId)
		{
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
			PurchaseType = purchaseType;
		}
	}

	public class VirtualGood { }

	public class VirtualCategory { }

	public abstract class PurchaseType { }

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }
	}

	public class MarketItem
	{
		public string ProductId;
		public double Price;
		public string MarketPriceAndCurrency = string.Empty;

		public MarketItem(string productId, double price)
		{
			ProductId = productId;
			Price = price;
		}
	}

	public static class StoreInventory
	{
		private static readonly SdkStore store = new SdkStore("soomla");

		public static int GetItemBalance(string itemId) { return store.GetInt("balance." + itemId); }

		public static void GiveItem(string itemId, int amount)
		{
			if (amount > 0)
				store.Set("balance." + itemId, GetItemBalance(itemId) + amount);
		}

		public static void TakeItem(string itemId, int amount)
		{
			if (amount > 0)
				store.Set("balance." + itemId, Math.Max(0, GetItemBalance(itemId) - amount));
		}
	}
}
