// Stands in for the publisher's ad-event tracking library: AdsEventCenter and its trackers (Facebook,
// Google, AppsFlyer). Events are accepted and handed to the AppsFlyer stand-in, which drops them.
using System.Collections.Generic;
using System.Linq;

public class AdsEventCenter
{
	internal static AdsEventCenter instance;
	private readonly List<AdsEventTracker> trackers = new List<AdsEventTracker>();

	public static AdsEventCenter GetInstance() { return instance ?? (instance = new AdsEventCenter()); }

	public void AddTracker(AdsEventTracker tracker) { trackers.Add(tracker); }

	public T GetTracker<T>() where T : AdsEventTracker { return trackers.OfType<T>().FirstOrDefault(); }

	public void ActivateApp() { trackers.ForEach(t => t.ActivateApp()); }

	public void Purchase(string transactionId, string productId, double price) { trackers.ForEach(t => t.Purchase(transactionId, productId, price)); }
}

public abstract class AdsEventTracker
{
	public virtual void ActivateApp() { }
	public virtual void Purchase(string transactionId, string productId, double price) { }
}

public class FacebookAdsEventTracker : AdsEventTracker { }

public class GoogleAdsEventTracker : AdsEventTracker
{
	public GoogleAdsEventTracker(GoogleAnalyticsV3 tracker) { }
}

public class AppsFlyerAdsEventTracker : AdsEventTracker
{
	public AppsFlyerAdsEventTracker(string devKey, Dictionary<string, string> productIdNameDict, Dictionary<string, float> productIdDefaultPriceDict, string appId = null)
	{
		AppsFlyer.setAppsFlyerKey(devKey);
	}

	public override void ActivateApp() { AppsFlyer.trackAppLaunch(); }

	public override void Purchase(string transactionId, string productId, double price) { AppsFlyer.trackEvent("Purchase", productId + "," + price); }

	public void FacebookLogin() { AppsFlyer.trackEvent("FacebookLogin", string.Empty); }
}
