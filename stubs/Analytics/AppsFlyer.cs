// Stands in for the AppsFlyer Unity plugin (static AppsFlyer): events are accepted and dropped, one
// Debug.Log line each.
using UnityEngine;

public static class AppsFlyer
{
	public static void setAppsFlyerKey(string devKey) { }

	public static void trackAppLaunch() { Debug.Log("AppsFlyer: app launch"); }

	public static void trackEvent(string eventName, string eventValue) { Debug.Log("AppsFlyer: " + eventName + " " + eventValue); }
}
