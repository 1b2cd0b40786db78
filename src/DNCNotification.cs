/*
 * Supplies the texts, title and icon names for the game's local notifications and schedules one
 * session's set through the base class's setupNotification. StartNotification passes one shared
 * list to each create helper in turn. Each helper reads a stored value or a fixed hour count,
 * works out a delay in seconds, and appends the id string returned by ScheduleNotification. The
 * whole list then goes to saveNotificationId. In debug builds several helpers replace the real
 * delay with a short fixed one of 10 to 120 seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DNCNotification : LocalNotificationManager
{	
	/// <summary>
	/// Maps an hour offset to its message, e.g. 168 hours is seven days. The keys are also what
	/// getHoursToNotify returns, so adding an entry both adds an interval and supplies its text.
	/// </summary>
	Dictionary<int, string> hoursToNotifyText;    
	string soundName;
	string smallIcon;
	string largeIcon;
	/// <summary>
	/// Stays false unless the constructor finds an API level of 21 or more; while false both icon
	/// getters return null.
	/// </summary>
	bool isUseCustomIcon;
	
	public DNCNotification()
	{
        hoursToNotifyText = new Dictionary<int, string>()
        { 
			{ 24, "Things are heating up! It's Dragon time!" },
			{ 168, "Dragon's playtime! Let's go!" },
			{ 336, "Hey, come back! The Dragons need you!" },
        };
		
		soundName = "connection_1.wav";            
		smallIcon = "small_icon";
		largeIcon = "large_icon";
		string os = SystemInfo.operatingSystem;
		// Assumes an OS string such as "Android OS x - API-21 ..." and takes the two digits after
		// the first '-'. A string with no '-', or under two characters after it, leaves the default
		// icons; non-digits there still throw. API level 21 and above get the custom icons.
		string[] osParts = os.Split ('-');
		string osMajorVersion = (osParts.Length > 1 && osParts [1].Length >= 2) ? osParts [1].Substring (0, 2) : null;
		if (! String.IsNullOrEmpty (osMajorVersion) && osMajorVersion.Length <= 2) {
			int version = Int32.Parse (osMajorVersion);
			if (version >= 21)
			{
				isUseCustomIcon = true;
			}
		}
	}
	
	#region Getter
	
	
	protected override int[] getHoursToNotify ()
	{
		// Copies the keys into a new array, so the caller gets no handle on the table; order is
		// whatever the key collection enumerates.
		int [] arr = new int[hoursToNotifyText.Keys.Count];
		hoursToNotifyText.Keys.CopyTo(arr, 0);                
		return arr;            
	}
	
	
	protected override string getTextForInterval (int hours)
	{
		// Throws KeyNotFoundException for any hour count that is not a key, so pass only values
		// taken from getHoursToNotify.
		return hoursToNotifyText [hours];
	}
	protected override string getTextForHeartFull ()
	{
		return "Your Hearts are Refilled! Let's do this!";
	}
	
	protected string getTextForFirstHourRentetion ()
	{
		return "C'mon, we're just getting warmed up!";
	}

	protected string getTextForMapSearch ()
	{
		return "The map search is over! Let's see what you've found!";
	}
	
	protected string getTextForPromoBundleSixHours ()
	{
		return "6 Hours left for Promo Bundle! Hurry and get it!";
	}
	
	protected string getTextForPromoBundleOneHours ()
	{
		return "1 Hour left for Promo Bundle! Get it before it's gone!";
	}
	
	protected string getTextForPlayerStuck ()
	{
		return "Got stuck? Ask your friends for help!";
	}
	
	
	protected override string getTextAction ()
	{
		return "Play DragonCubes Now!";
	}
	
	protected override string getTextTitle ()
	{
		return "Dragon Cubes";
	}
	
	protected override string getSmallIcon ()
	{
		// Below API level 21 this returns null instead of the icon name.
		string iconName = isUseCustomIcon ? smallIcon : null;
		return iconName;
	}
	
	
	protected override string getLargeIcon ()
	{
		string largeIconName = isUseCustomIcon ? largeIcon : null;
		return largeIconName;
	}
	
	/// <summary>
	/// Returns the id string from setupNotification, which the create helpers collect for
	/// saveNotificationId; extraData goes along with the notification, as the bundle and stuck
	/// helpers do with their storage keys.
	/// </summary>
	public string ScheduleNotification (string body, string action, double seconds, string extraData = null)
	{
		string title = getTextAction ();
		string notificationIdString = setupNotification (body, title, seconds, extraData);
		return notificationIdString;
	}
	#endregion    
	
	/// <summary>
	/// The order of the calls sets the order of ids in the saved list. A bundle reminder is
	/// considered only while Bundle reports that bundle as available, and createBundleNotification
	/// also skips a bundle that has no stored timestamp.
	/// </summary>
	public override void StartNotification ()
	{
		List<string> notiIdList = new List<string> ();
		
		createFirstHourRetentionNotification (notiIdList);
		createHeartFullNotification (notiIdList);
		createIntervalNotification (notiIdList);
		createMapSearchNotification (notiIdList);
        createBeatHighscoreNotification(notiIdList);

		if (Bundle.CheckIfBundleAvailable ("STARTER_PACKAGE_BUNDLE_KEY_STRING")) {
			createBundleNotification (notiIdList, "STARTER_PACKAGE_BUNDLE_KEY_STRING", "Starter Package");
		}

		if (Bundle.CheckIfBundleAvailable ("FIRST_TIME_BUYER_BUNDLE_KEY_STRING")) {
			createBundleNotification (notiIdList, "FIRST_TIME_BUYER_BUNDLE_KEY_STRING", "FirstTime Buyer");
		}

		if (Bundle.CheckIfBundleAvailable ("MAX_HEART_BUNDLE_KEY_STRING")) {
			createBundleNotification (notiIdList, "MAX_HEART_BUNDLE_KEY_STRING", "MaxHeart");
		}

		if (Bundle.CheckIfBundleAvailable ("REDUCE_COOLDOWN_BUNDLE_KEY_STRING")) {
			createBundleNotification (notiIdList, "REDUCE_COOLDOWN_BUNDLE_KEY_STRING", "ReduceCooldown");
		}

		saveNotificationId (notiIdList);
	}
	
	protected void createFirstHourRetentionNotification (List<string> notiIdList)
	{
		string action = getTextAction ();		
		
		string firstHourRetentionStr = PersistentStorage.GetString ("FIRST_HOUR_RETENTION_KEY_STRING");
		// A missing or empty value means no retention reminder. A non-numeric value makes
		// double.Parse throw, which ends StartNotification before saveNotificationId runs.
		if (string.IsNullOrEmpty (firstHourRetentionStr)) 
		{
			return;
		}

		double seconds = double.Parse (firstHourRetentionStr);
		
		if (seconds > 0) {
			notiIdList.Add (ScheduleNotification (getTextForFirstHourRentetion (), action, seconds));
		}
	}
	
	protected void createMapSearchNotification(List<string> notiIdList)
	{
		string action = getTextAction ();				
		string mapSearchStr = PersistentStorage.GetString ("SEARCH_MAP_KEY_STRING");
		if (string.IsNullOrEmpty (mapSearchStr)) 
		{
			return;
		}		
		// In debug builds the stored value is only checked for presence, and the reminder fires
		// after 30 seconds.
		double seconds = Debug.isDebugBuild ? 30 : double.Parse (mapSearchStr);		
		if (seconds > 0)
		{
			notiIdList.Add (ScheduleNotification (getTextForMapSearch (), action, seconds));
		}
	}
	
	protected void createBundleNotification (List<string> notiIdList, string bundleKey, string bundleName)
	{
		string action = getTextAction ();				
		int DAY_IN_HOURS = 24;		
		int HOUR_TO_SEC = 60 * 60;		
		double leftAt6Hours = DAY_IN_HOURS - 6;		
		double leftAt1Hours = DAY_IN_HOURS - 1;		
		// No stored timestamp means no reminder; DateTime.Parse throws on a value it cannot read.
		bool bundleKeyTimestampExist = PersistentStorage.Exists (bundleKey);		
		if (!bundleKeyTimestampExist) 
		{
			return;
		}
		
		string savedDateTime = PersistentStorage.GetString (bundleKey);
		DateTime savedDate = DateTime.Parse (savedDateTime);
		
		double hoursDifference = (DateTime.UtcNow - savedDate).TotalHours;
		
		leftAt6Hours = Debug.isDebugBuild ? 60 : (leftAt6Hours - hoursDifference) * HOUR_TO_SEC;
		// Example: a timestamp stored 10 hours ago gives (23 - 10) * 3600 = 46800 seconds, which
		// is one hour before the 24-hour mark. From 23 hours on the value is zero or negative, so
		// the check below schedules nothing.
		leftAt1Hours = Debug.isDebugBuild ? 120 : (leftAt1Hours - hoursDifference) * HOUR_TO_SEC;
		
		if (leftAt1Hours > 0) {
			notiIdList.Add (ScheduleNotification (bundleName + " " + getTextForPromoBundleOneHours (), action, leftAt1Hours, bundleKey));
		}
	}
	
	protected void createAskFriendWhenStuckNotification (List<string> notiIdList)
	{
		string action = getTextAction ();	
		double stuckInHours = 120;        
		// 120 hours is 432000 seconds; debug builds use 10 seconds.
		double seconds = Debug.isDebugBuild ? 10 : TimeSpan.FromHours (stuckInHours).TotalSeconds;
		
		notiIdList.Add (ScheduleNotification (getTextForPlayerStuck (), action, seconds, "STUCK_LEVEL_KEY_STRING"));
	}

    protected void createBeatHighscoreNotification(List<string> notiIdList)
    {
        string action = getTextAction();
        double stuckInHours = 12;
        // 12 hours is 43200 seconds.
        double seconds = Debug.isDebugBuild ? 10 : TimeSpan.FromHours(stuckInHours).TotalSeconds;

		string[] BeatMe = new string[3];
        bool exist = PersistentStorage.Exists("beat_friend_highscore");
		if(exist)
        {
			string beatme = PersistentStorage.GetString("beat_friend_highscore");
			// The stored value is read as "level,name": part 0 is inserted as the level and part 1
			// as the name. A value with no comma makes BeatMe[1] throw IndexOutOfRangeException.
			BeatMe = beatme.Split(',');
        }
		else
		{
			return;
		}

        notiIdList.Add(ScheduleNotification("Dragon's Dare: Beat " + BeatMe[1] + "'s score in Level " + BeatMe[0], action, seconds));
    }

	protected void createTestNotification (List<string> notiIdList, double time, string key)
	{
		string action = getTextAction ();
		double seconds = time;
          
        // The key appears in the text and also goes along as extraData.
        notiIdList.Add(ScheduleNotification("Test: " + key, "Test: " + key, seconds, key));
	}
}
