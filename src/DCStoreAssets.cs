using UnityEngine;
using Soomla.Store;

/// <summary>
/// This class defines our economy. In our store, we have <c>VirtualGood</c>s,
/// <c>VirtualCurrencyPack</c>s, and <c>VirtualCurrency</c>. <c>VirtualGood</c>s
/// are the in-game items (or goods) that is sold in our Store,
/// <c>VirtualCurrencyPack</c>s are the bundles of <c>VirtualCurrency</c>
/// with real market prices.
///
/// All these classes (and some that we do not use, such as
/// <c>VirtualCategory</c> or <c>NonConsumable</c>) must be defined in a
/// class that implements <c>IStoreAssets</c>.  <c>IStoreAssets</c> is passed on
/// the game's initialization.
/// </summary>
public class DCStoreAssets : IStoreAssets {

	/** Virtual Currencies **/
	public const string GOLD_CURRENCY_ITEM_ID = "currency_gold";
	/// <summary>
	/// The currency id must match GOLD_CURRENCY_ITEM_ID in every pack below, or packs credit an
	/// unknown currency.
	/// </summary>
	public static VirtualCurrency GOLD_CURRENCY = new VirtualCurrency(
		"Gold",														// name
		"",															// description
		GOLD_CURRENCY_ITEM_ID										// item id
	);
	
	/** Virtual Currency Packs **/
	public const string GOLD_PACK_15_ID = "hard.currency.15";
	/// <summary>
	/// These strings are the product ids sent to the app store and must match the products set up
	/// there; the "gold_..." ids below are the ids Soomla uses inside the game.
	/// </summary>
	public const string GOLD_PACK_50_ID = "hard.currency.50";
	public const string GOLD_PACK_210_ID = "hard.currency.210";
	public const string GOLD_PACK_560_ID = "hard.currency.560";
	public const string GOLD_PACK_1200_ID = "hard.currency.1200";
	/// <summary>
	/// Id for the promo pack, which is not listed in GetCurrencyPacks.
	/// </summary>
	public const string GOLD_PACK_270_ID = "hard.currency.270";

	/// <summary>
	/// 15 gold for 1.99. Each pack's third argument is its internal item id and the fourth is how
	/// much gold one purchase adds.
	/// </summary>
	public static VirtualCurrencyPack GOLD_PACK_15 = new VirtualCurrencyPack(
		"15 Gold Pieces",											// name
		"",															// description
		"gold_15",													// item id
		15,															// number of currencies in the pack
		GOLD_CURRENCY_ITEM_ID,										// the currency associated with this pack
		new PurchaseWithMarket(GOLD_PACK_15_ID, 1.99)
	);
	
	public static VirtualCurrencyPack GOLD_PACK_50 = new VirtualCurrencyPack(
		"50 Gold Pieces",											// name
		"",															// description
		"gold_50",													// item id
		50,															// number of currencies in the pack
		GOLD_CURRENCY_ITEM_ID,										// the currency associated with this pack
		new PurchaseWithMarket(GOLD_PACK_50_ID, 9.99)
	);
	
	public static VirtualCurrencyPack GOLD_PACK_210 = new VirtualCurrencyPack(
		"210 Gold Pieces",											// name
		"",															// description
		"gold_210",													// item id
		210,														// number of currencies in the pack
		GOLD_CURRENCY_ITEM_ID,										// the currency associated with this pack
		new PurchaseWithMarket(GOLD_PACK_210_ID, 29.99)
	);
	
	public static VirtualCurrencyPack GOLD_PACK_560 = new VirtualCurrencyPack(
		"560 Gold Pieces",											// name
		"",															// description
		"gold_560",													// item id
		560,														// number of currencies in the pack
		GOLD_CURRENCY_ITEM_ID,										// the currency associated with this pack
		new PurchaseWithMarket(GOLD_PACK_560_ID, 59.99)
	);
	
	public static VirtualCurrencyPack GOLD_PACK_1200 = new VirtualCurrencyPack(
		"1200 Gold Pieces",											// name
		"",															// description
		"gold_1200",													// item id
		1200,														// number of currencies in the pack
		GOLD_CURRENCY_ITEM_ID,										// the currency associated with this pack
		new PurchaseWithMarket(GOLD_PACK_1200_ID, 99.99)
	);

	/* PROMO PACK */
	public static VirtualCurrencyPack GOLD_PACK_270 = new VirtualCurrencyPack(
		"270 Gold Pieces",											// name
		"",															// description
		"gold_270",													// item id
		270,														// number of currencies in the pack
		GOLD_CURRENCY_ITEM_ID,										// the currency associated with this pack
		new PurchaseWithMarket(GOLD_PACK_270_ID, 59.99)
	);

	/// <summary>
	/// Soomla compares this number to decide whether stored store assets must be refreshed; raise
	/// it after changing the economy.
	/// </summary>
	public int GetVersion() {
		return 0;
	}

	/// <see cref="IStoreAssets.GetCurrencies"/>
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{GOLD_CURRENCY};
	}

	/// <see cref="IStoreAssets.GetGoods()"/>
	public VirtualGood[] GetGoods() {
		// No virtual goods are sold; gold is only bought with real money.
		return new VirtualGood[]{};
	}

	/// <see cref="IStoreAssets.GetCurrencyPacks"/>
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		// GOLD_PACK_270 is left out, so Soomla does not register it as a pack even though it is
		// defined.
		return new VirtualCurrencyPack[]{GOLD_PACK_15, GOLD_PACK_50, GOLD_PACK_210, GOLD_PACK_560, GOLD_PACK_1200};
	}

	/// <see cref="IStoreAssets.GetCategories"/>
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{};
	}
}
