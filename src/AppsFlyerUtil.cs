using UnityEngine;

public class AppsFlyerUtil
{

	private const string DNCS_IOS_APPID = "YOUR_IOS_APP_ID";
	public const string DNCS_DEVKEY_IOS = "YOUR_APPSFLYER_DEV_KEY";
	public const string DNCS_DEVKEY_GP = "YOUR_APPSFLYER_DEV_KEY";
	public static void Init()
	{
		if(Application.isEditor){return;}
		#if UNITY_IPHONE
		#else
		Debug.LogWarning("AppsFlyerUtil:Init GP");
		AppsFlyer.setAppsFlyerKey(DNCS_DEVKEY_GP);
		AppsFlyer.trackAppLaunch ();
		#endif

	}


	static bool IsRelease()
	{
		return AnalyticsManager.IsReleaseBuild;
	}
	
	
	public static void TrackPurchaseEvent (string packageTitle, string goldAmound)
	{
		Debug.LogWarning("AppsFlyerUtil:TrackPurchaseEvent ID: " + packageTitle);
		if (IsRelease())
		{
			string packageName = convertProductIDToSimpleName( packageTitle);
			Debug.LogWarning("AppsFlyerUtil:TrackPurchaseEvent Name: " + packageName);
			AppsFlyer.trackEvent ("Purchase_Product_" + packageName, goldAmound);
		}
	}
	
	public static void TrackSendMove()
	{
		if (IsRelease())
		{
			AppsFlyer.trackEvent ("SendMove", string.Empty);
		}
	}
	public static void TrackSendHeart()
	{
		if (IsRelease())
		{
			AppsFlyer.trackEvent ("SendHeart", string.Empty);
		}
	}
	public static void TrackSendGate()
	{
		if (IsRelease())
		{
			AppsFlyer.trackEvent ("SendGate", string.Empty);
		}
	}
	public static void TrackRequestGate()
	{
		if (IsRelease())
		{
			AppsFlyer.trackEvent ("RequestGate", string.Empty);
		}
	}
	public static void TrackRecieveGate()
	{
		if (IsRelease())
		{
			AppsFlyer.trackEvent ("RecieveGate", string.Empty);
		}
	}
	public static void TrackRequestHeart()
	{
		if (IsRelease())
		{
			AppsFlyer.trackEvent ("RequestHeart", string.Empty);
		}
	}
	
	public static void TrackFinishTutorial()
	{
		Debug.LogWarning("AppsFlyerUtil:TrackFinishTutorial");
		if (IsRelease())
		{
			AppsFlyer.trackEvent ("FinishTutorial", string.Empty);
		}
	}

private static string convertProductIDToSimpleName(string productID)
	{
		string result = string.Empty;
		switch (productID)
		{
		case "hard.currency.15":
		case "dncs.hard.currency.15":
			result = "15 Gold Pieces";
			break;
		case "hard.currency.50":
		case "dncs.hard.currency.50":
			result = "50 Gold Pieces";
			break;
		case "hard.currency.210":
		case "dncs.hard.currency.210":
			result = "210 Gold Pieces";
			break;
		case "hard.currency.560":
		case "dncs.hard.currency.560":
			result = "560 Gold Pieces";
			break;
		case "hard.currency.1200":
		case "dncs.hard.currency.1200":
			result = "1200 Gold Pieces";
			break;
		case "hard.currency.promo.15":
		case "":
			result = "FirstTimeOffer 27 Gold";
			break;
		case "hard.currency.promo.50":
		case "dncs.hard.currency.promo.50":
			result = "FirstTimeOffer 88 Gold";
			break;
		case "hard.currency.promo.210":
		case "dncs.hard.currency.promo.210":
			result = "FirstTimeOffer 368 Gold";
			break;
		case "hard.currency.promo.560":
		case "dncs.hard.currency.promo.560":
			result = "FirstTimeOffer 980 Gold";
			break;
		case "hard.currency.promo.1200":
		case "dncs.hard.currency.promo.1200":
			result = "FirstTimeOffer 2100 Gold";
			break;
		case "hard.currency.starterpackage":
		case "dncs.hard.currency.starterpackage":
			result = "Starter Package";
			break;
		case "hard.currency.270":
		case "dncs.hard.currency.270":
			result = "MaxHeart Pack";
			break;
		case "hard.currency.620":
		case "dncs.hard.currency.620":
			result = "LongRun Pack";
			break;
		}
		return result;
		}
}
