using UnityEngine;

public class Bundle  {

	private static string[] bundleList = new string[] {
		BundleConstants.STARTER_PACKAGE_KEY_STRING,
		BundleConstants.FIRST_TIME_BUYER_BUNDLE_KEY_STRING,
		BundleConstants.MAX_HEART_BUNDLE_KEY_STRING,
		BundleConstants.REDUCE_COOLDOWN_BUNDLE_KEY_STRING
	};

	/// <summary>
	/// If the player bought or accepted the bundle
	/// Used for stream rewards for now
	/// </summary>
	private static int targetGoldAmount = 210;
	private static bool isBundleFromNotification = false;
	public static bool IsBundleFromNotification
	{
		get 
		{
			return isBundleFromNotification;
		}
		set
		{
			isBundleFromNotification = value;
		}
	}
	
    /// <summary>
    /// A bundle is available when its key exists with any value other than "EXPIRED". An absent key
    /// means unavailable.
    /// </summary>
    public static bool CheckIfBundleAvailable(string notifKey) {
        if(PersistentStorage.Exists(notifKey)) {
            string bundleValue = PersistentStorage.GetString(notifKey);
            return bundleValue!="EXPIRED";
        }

        return false;
    }

    public static int GetBundleCount {
        get {
            int count = 0;
            for(int i = 0; i < bundleList.Length; i++) {
                if(CheckIfBundleAvailable(bundleList[i])) {
                    count++;
                }
            }
            return count;
        }
    }


    //Check if user bought gold worth is less than targetGold to make him a gold buyer
	public static bool FirstTimeBuyerExtraConditionMet()
	{

        // The total stored by the purchase callback, where an absent key reads as 0.
        int goldBoughtAmt = PersistentStorage.GetInt(BundleConstants.GOLDBUYER_EXTRA_CONDITION_STRING);
		return (goldBoughtAmt < targetGoldAmount);
	}

}
