/*
 * Holds the user-facing notification texts and the PersistentStorage key names under which
 * notification state is recorded.
 */
using UnityEngine;

public class NotificationConstants
{
	/// <summary>
	/// Message bodies shown to the player; NOTI_ASK_FRIEND_STRING is the text scheduled by
	/// LocalNotificationHandler.SetStuckNotification.
	/// </summary>
	public const string NOTI_FULL_HEART_STRING = "Your Hearts are Refilled! Let's do this!";
	public const string NOTI_MAP_SEARCH_STRING = "The map search is over! Let's see what you've found!";
	public const string NOTI_FIRST_HOUR_STRING = "C'mon, we're just getting warmed up!";
	public const string NOTI_ACTION_INTERVAL_STRING = "Play DragonCubes Now!";
	public const string NOTI_TITLE_STRING = "Dragon Cubes";
	public const string NOTI_FIRST_IDLE_STRING = "Things are heating up! It's Dragon time!";
	public const string NOTI_SECOND_IDLE_STRING = "Dragon's playtime! Let's go!";
	public const string NOTI_THIRD_IDLE_STRING = "The dragons are waiting for you! Let's play!";
	public const string NOTI_FOURTH_IDLE_STRING = "Hey, come back! The Dragons need you!";
	public const string NOTI_PROMO_BUNDLE_6HOURS_STRING = "6 Hours left for Promo Bundle! Hurry and get it!";
	public const string NOTI_PROMO_BUNDLE_1HOURS_STRING = "1 Hour left for Promo Bundle! Get it before it's gone!";
	public const string NOTI_ASK_FRIEND_STRING = "Got stuck? Ask your friends for help!";
	
	/// <summary>
	/// Each key's value is the same as its constant name. LocalNotificationHandler writes these
	/// keys and deletes them when its conditions no longer hold, so a rename changes where the data
	/// is stored.
	/// </summary>
	public const string FIRST_HOUR_RETENTION_KEY_STRING = "FIRST_HOUR_RETENTION_KEY_STRING";
	public const string STUCK_LEVEL_KEY_STRING = "STUCK_LEVEL_KEY_STRING";
	public const string SEARCH_MAP_KEY_STRING = "SEARCH_MAP_KEY_STRING";
}
