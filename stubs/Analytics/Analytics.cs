// Stands in for the publisher's analytics library: AnalyticsCenter (with its service bridges for
// Facebook, Google and Flurry) and the Analytics base of the game's own analytics class. Events are
// accepted and dropped, one Debug.Log line each; nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsCenter
{
	internal static AnalyticsCenter instance;
	private readonly List<AnalyticsBridge> bridges = new List<AnalyticsBridge>();

	public static AnalyticsCenter getInstance() { return instance ?? (instance = new AnalyticsCenter()); }

	public void addServiceBridge(AnalyticsBridge bridge) { bridges.Add(bridge); }

	public void startSession() { }

	public void endSession() { }

	public void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool timed = false, bool unique = false)
	{
		Debug.Log("Analytics: " + eventName + (parameters == null || parameters.Count == 0 ? string.Empty : " " + string.Join(",", parameters)));
	}
}

public abstract class AnalyticsBridge
{
	public virtual void setData(Dictionary<string, string> data) { }
}

public class AnalyticsBridge_Facebook : AnalyticsBridge { }

public class AnalyticsBridge_Google : AnalyticsBridge
{
	public AnalyticsBridge_Google(GoogleAnalyticsV3 tracker) { }
}

public class AnalyticsBridge_Flurry_Android : AnalyticsBridge { }

public class Analytics
{
	public enum ScreenType
	{
		WorldMap, MapScreen, LevelCompleteScreen, GoldScreen, GoldShopScreen, PermaShopScreen, ComingSoonScreen,
		Shop_Worldmap, Shop_Races, LevelSelect_MapMode, LevelSelect_PrizeMode
	}

	public enum ViralActionType { Action_304_RequestHeart, Action_305_SendMove, Action_306_SendHeart, Action_310_RequestPassport }

	protected int _lastLevelStarted;
	protected string _lastLevelType = string.Empty;

	protected Dictionary<string, string> getDefaultParameters() { return new Dictionary<string, string>(); }

	protected string padZeroes(int number) { return number.ToString("D3"); }

	private void Log(string eventName, string key = null, object value = null)
	{
		Dictionary<string, string> p = getDefaultParameters();
		if (key != null)
			p[key] = value == null ? string.Empty : value.ToString();
		AnalyticsCenter.getInstance().logEventWithParameters(eventName, p);
	}

	public void OpenApp() { Log("OpenApp"); }
	public void OpenAppFresh() { Log("OpenAppFresh"); }

	public void PlayLevel(int levelNumber, string levelType, int levelTarget, bool isPlayRetry, ScreenType fromScreen)
	{
		_lastLevelStarted = levelNumber;
		_lastLevelType = levelType;
		Log("PlayLevel", "LevelNumber", padZeroes(levelNumber));
	}

	public void HeartOut() { Log("HeartOut"); }
	public void VisitLink(ScreenType fromScreen) { Log("VisitLink", "From", fromScreen); }
	public void FBLogin() { Log("FBLogin"); }
	public void FBLogout() { Log("FBLogout"); }
	public void ViewMessage() { Log("ViewMessage"); }
	public void AcceptMessage(bool isAccepted) { Log("AcceptMessage", "Accepted", isAccepted); }
	public void ViralAction(ViralActionType action) { Log("ViralAction", "Action", action); }
	public void GameBoardAction(string action) { Log("GameBoardAction", "Action", action); }
	public void SelectItem(string itemId) { Log("SelectItem", "ItemId", itemId); }
	public void GetItem(string itemId) { Log("GetItem", "ItemId", itemId); }
	public void SelectGold(int amount) { Log("SelectGold", "Amount", amount); }
	public void GetGold(int amount, ScreenType fromScreen) { Log("GetGold", "Amount", amount); }
}

public class UniqueIdentifiers
{
	public static readonly UniqueIdentifiers Inst = new UniqueIdentifiers();

	public string GetDeviceID() { return SystemInfo.deviceUniqueIdentifier; }

	public string GetAdvertisingID() { return string.Empty; }
}
