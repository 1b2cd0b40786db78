// Stands in for Prime31's Etcetera (Android) local notifications: scheduled notifications are kept in
// EtceteraAndroid.scheduledNotifications, where they can be read back, and cancelling removes them.
// The app is never opened from a notification here, so checkForNotifications raises nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class EtceteraAndroid
{
	public class Notification
	{
		public int id;
		public DateTime fireTimeUtc;
		public string title;
		public string subtitle;
		public string tickerText;
		public string extraData;
	}

	public static readonly List<Notification> scheduledNotifications = new List<Notification>();
	internal static int nextId = 1;

	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode = -1)
	{
		int id = requestCode >= 0 ? requestCode : nextId++;
		scheduledNotifications.RemoveAll(n => n.id == id);
		scheduledNotifications.Add(new Notification {
			id = id, fireTimeUtc = DateTime.UtcNow.AddSeconds(secondsFromNow), title = title, subtitle = subtitle, tickerText = tickerText, extraData = extraData
		});
		Debug.Log("Notification " + id + " in " + secondsFromNow + " s: " + subtitle);
		return id;
	}

	public static void cancelAllNotifications() { scheduledNotifications.Clear(); }

	public static void checkForNotifications() { }
}

public static class EtceteraAndroidManager
{
	public static event Action<string> notificationReceivedEvent;
}
