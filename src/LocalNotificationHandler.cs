/*
 * Receives Android local-notification callbacks through the EtceteraAndroid plugin and marks
 * bundle offers opened from a notification. It writes PersistentStorage keys that time retention,
 * map-search and stuck-level notifications. Awake keeps the handler across scene loads, creates
 * the DNCNotification wrapper and cancels every pending notification. OnEnable then subscribes to
 * the plugin event and asks the plugin to check for notifications, so the callback below can fire
 * on startup. The Set* methods either write their key when their condition holds or delete it
 * otherwise.
 */
using UnityEngine;
using System;

public class LocalNotificationHandler : MonoBehaviour 
{
	private static LocalNotificationHandler _instance;
	public static LocalNotificationHandler Instance
	{
		get{
			// Lazily finds an existing handler, or creates a GameObject for one; AddComponent runs
			// Awake, which also assigns _instance.
			if (_instance == null) {
				_instance = (LocalNotificationHandler)FindObjectOfType(typeof(LocalNotificationHandler));
				
				if (_instance == null) {
					GameObject g = new GameObject ("LocalNotificationHandler");
					_instance = g.AddComponent <LocalNotificationHandler> ();
				}
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Created in Awake, so it is null for any caller that reaches it before Awake has run.
	/// </summary>
	private DNCNotification dncNotification;
	public DNCNotification GetDNCNotification { get { return dncNotification; } }

	void OnEnable()
	{
		LogUtil.Log("DNCCheck NotificationEventListener-OnEnable");
		EtceteraAndroidManager.notificationReceivedEvent += notificationReceivedEvent;
		EtceteraAndroid.checkForNotifications();
	}
	
	void OnDisable()
	{
		LogUtil.Log("DNCCheck NotificationEventListener-OnDisable");
		EtceteraAndroidManager.notificationReceivedEvent -= notificationReceivedEvent;
	}
	
	void notificationReceivedEvent(string extraData)
	{
		// A null or empty payload is not logged here and falls through to the default case below.
		if(!string.IsNullOrEmpty(extraData))
		{
			LogUtil.Log("DNCCheck-notificationReceivedEvent : " + extraData);
		}

		// Only the four bundle keys set the flag; any other payload, including null, only logs a
		// warning.
		switch(extraData)
		{
		case BundleConstants.STARTER_PACKAGE_KEY_STRING:
		case BundleConstants.FIRST_TIME_BUYER_BUNDLE_KEY_STRING:
		case BundleConstants.MAX_HEART_BUNDLE_KEY_STRING:
		case BundleConstants.REDUCE_COOLDOWN_BUNDLE_KEY_STRING:
			Bundle.IsBundleFromNotification = true;
			break;
		default:
			LogUtil.LogWarning("DNCCheck Notification not found! ExtraData: " + extraData);
			break;
		}
	}
	
	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
		dncNotification = new DNCNotification();
		CancelAllNotifications();
	}
	
	public void CancelAllNotifications()
	{
		dncNotification.CancelAllNotification();
	}
	
	public void SetFirstHourRetentionPrefs(bool isActive)
	{
		// Without a progression manager neither branch runs, so an existing key is left as it is.
		if(LevelProgressionManager.Instance == null)
			return;
		
		int level = LevelProgressionManager.Instance.GetCurrentLevel();
		
		// Only players at level 6 or below keep the key; for example, level 7 takes the else
		// branch and removes it.
		if(isActive && level <= 6)
		{
			// Stored as a string of seconds: 60 in debug builds, 3600 in release builds.
			double retentionInSeconds = (Debug.isDebugBuild) ? 1 * 60 : 1 * 60 * 60;
			// Only written when the key is absent, so a repeat call keeps the first stored value.
			PersistentStorage.SetStringIfNotExist(NotificationConstants.FIRST_HOUR_RETENTION_KEY_STRING, retentionInSeconds.ToString());
		}
		else
		{
			if(PersistentStorage.Exists(NotificationConstants.FIRST_HOUR_RETENTION_KEY_STRING))
				PersistentStorage.DeleteKey(NotificationConstants.FIRST_HOUR_RETENTION_KEY_STRING);
		}
	}
	
	public void SetSearchMapPrefs(bool isActive)
	{
		// The search branch requires a live GameObject named "UserProgressHandler" in the scene.
		bool IsCameFromSearch = (GameObject.Find("UserProgressHandler") != null) ? true : false;
		
		if(isActive && IsCameFromSearch)
		{
			var lottoResult = UserProgressHandler.GetInstance().Controller.GetLottoResult();
			if(lottoResult.Status == LottoResult.LottoStatus.Pending)
			{
				// Seconds left until the lotto ends, written as text; if EndTime has already
				// passed, the value is negative.
				string diffString = (lottoResult.EndTime - DateTime.UtcNow).TotalSeconds.ToString();
				// A non-pending result writes nothing here and leaves any earlier value in place.
				PersistentStorage.SetString(NotificationConstants.SEARCH_MAP_KEY_STRING, diffString);	
			}
		}
		else
		{
			if(PersistentStorage.Exists(NotificationConstants.SEARCH_MAP_KEY_STRING))
				PersistentStorage.DeleteKey(NotificationConstants.SEARCH_MAP_KEY_STRING);
		}
	}
	
	public void SetStuckNotification(int currentLevel)
	{
		// The first call records the level and schedules the "ask friends" notification.
		if(!PersistentStorage.Exists(NotificationConstants.STUCK_LEVEL_KEY_STRING))
		{
			// The delay is 40 seconds in debug builds and 5×24×60×60 = 432000 seconds (five days)
			// in release.
			int seconds = (Debug.isDebugBuild) ? 40 : 5 * 24 * 60 * 60;
			PersistentStorage.SetInt(NotificationConstants.STUCK_LEVEL_KEY_STRING, currentLevel);
			dncNotification.ScheduleNotification(NotificationConstants.NOTI_ASK_FRIEND_STRING, string.Empty, seconds, NotificationConstants.STUCK_LEVEL_KEY_STRING);
		}
		else
		{
			int prevStuckLevel = PersistentStorage.GetInt(NotificationConstants.STUCK_LEVEL_KEY_STRING);
			// Only progress past the stored level reschedules; for example, stored 12 and current
			// 15 deletes the key and recurses, which stores 15 and schedules again. Equal or lower
			// levels do nothing.
			if(currentLevel > prevStuckLevel)
			{
				PersistentStorage.DeleteKey(NotificationConstants.STUCK_LEVEL_KEY_STRING);
				SetStuckNotification(currentLevel);
			}
		}
	}
}
