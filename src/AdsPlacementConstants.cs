using UnityEngine;


/*
Check on http://www.tapdaq.com/support.html
*/
public class AdsPlacementConstants {
	public const string CB_MOREAPPS_PLACEMENT = "defaultVideoAndPictureZone"; //Video and interstitial default zone
	public const string REWARDABLE_ADS_PLACEMENT = "rewardedVideoZone";//Rewarded Zone
	public const string FREE_GOLD_ADS_PLACEMENT = "freeGoldPerDay";//Rewarded Gold Per Day
	public const string OUT_OF_HEART_ADS_PLACEMENT = "outOfHearts";//Rewarded Out Of Hearts Ads
	public const string SEARCH_TORCH_ADS_PLACEMENT = "searchTorch";//Rewarded SearchTorch Ads
}
