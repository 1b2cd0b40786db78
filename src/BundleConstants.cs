/*
 * Holds the string constants used by the bundle code: four bundle keys whose stored values Bundle
 * checks in PersistentStorage, two further text keys, and the key for the running total of gold
 * bought.
 */
using UnityEngine;

public class BundleConstants  {

	public const string FIRST_TIME_BUYER_BUNDLE_KEY_STRING = "FIRST_TIME_BUYER_BUNDLE_KEY_STRING";
	public const string MAX_HEART_BUNDLE_KEY_STRING = "MAX_HEART_BUNDLE_KEY_STRING";
	public const string REDUCE_COOLDOWN_BUNDLE_KEY_STRING = "REDUCE_COOLDOWN_BUNDLE_KEY_STRING";
	public const string STARTER_PACKAGE_KEY_STRING = "STARTER_PACKAGE_BUNDLE_KEY_STRING";

	public const string BUNDLE_EXPIRED_STRING = "PROMO_BUNDLE_EXPIRED_STRING";
	public const string NO_CONNECTION_STRING = "CHECK_INTERNET_CONNECTION_STRING";

    public const string GOLDBUYER_EXTRA_CONDITION_STRING = "GOLDBUYER_EXTRA_CONDITION_STRING";

}
