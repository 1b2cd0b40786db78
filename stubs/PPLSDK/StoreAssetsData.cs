// Stands in for the publisher SDK's store assets (the economy the SDK hands to GoldStore.StoreAssets): the
// gold currency, the regular gold packs (as the game's DCStoreAssets declares them) and the first-time
// buyer's promo packs (product ids hard.currency.promo.*, 1.75 times the gold of their regular tier).
using Soomla.Store;

public class StoreAssetsData : IStoreAssets
{
	private static StoreAssetsData instance;

	private const string GOLD = "currency_gold";

	private static readonly VirtualCurrencyPack[] packs =
	{
		Pack(15, "hard.currency.15", 1.99),
		Pack(50, "hard.currency.50", 9.99),
		Pack(210, "hard.currency.210", 29.99),
		Pack(560, "hard.currency.560", 59.99),
		Pack(1200, "hard.currency.1200", 99.99),
		Pack(27, "hard.currency.promo.15", 1.99),
		Pack(88, "hard.currency.promo.50", 4.99),
		Pack(368, "hard.currency.promo.210", 19.99),
		Pack(980, "hard.currency.promo.560", 49.99),
		Pack(2100, "hard.currency.promo.1200", 99.99),
	};

	public static StoreAssetsData GetInstance() { return instance ?? (instance = new StoreAssetsData()); }

	private static VirtualCurrencyPack Pack(int gold, string productId, double price)
	{
		return new VirtualCurrencyPack(gold + " Gold Pieces", "", "gold_" + gold, gold, GOLD, new PurchaseWithMarket(productId, price));
	}

	public int GetVersion() { return 0; }

	public VirtualCurrency[] GetCurrencies() { return new[] { new VirtualCurrency("Gold", "", GOLD) }; }

	public VirtualGood[] GetGoods() { return new VirtualGood[0]; }

	public VirtualCurrencyPack[] GetCurrencyPacks() { return packs; }

	public VirtualCategory[] GetCategories() { return new VirtualCategory[0]; }
}
