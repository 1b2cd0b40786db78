// Stands in for the publisher SDK's local-notification base class: the game's subclass supplies the
// texts; this schedules them through the Etcetera stand-in (heart refill done, return reminders after
// the given hours), remembers the ids and cancels them for real.
using System.Collections.Generic;
using UnityEngine;

public abstract class LocalNotificationManager
{
	private const string IDS = "notificationIds";

	protected abstract int[] getHoursToNotify();
	protected abstract string getTextForInterval(int hours);
	protected abstract string getTextForHeartFull();
	protected abstract string getTextAction();
	protected abstract string getTextTitle();
	protected abstract string getSmallIcon();
	protected abstract string getLargeIcon();

	public virtual void StartNotification()
	{
		List<string> ids = new List<string>();
		createHeartFullNotification(ids);
		createIntervalNotification(ids);
		saveNotificationId(ids);
	}

	protected string setupNotification(string body, string title, double seconds, string extraData)
	{
		return EtceteraAndroid.scheduleNotification((long)seconds, title, body, body, extraData).ToString();
	}

	protected void saveNotificationId(List<string> ids) { SdkData.Store.Set(IDS, ids); }

	protected void createHeartFullNotification(List<string> ids)
	{
		UserItemController hearts = UserItemHandler.GetInstance().Controller;
		if (hearts == null || hearts.IsHeartFull())
			return;
		double seconds = hearts.GetTimeToNextHeartFulfilment().TotalSeconds
			+ (PPLSDKConfig.inst.HeartSlot - hearts.Hearts - 1) * (double)PPLSDKConfig.inst.HeartCooldown;
		ids.Add(setupNotification(getTextForHeartFull(), getTextTitle(), seconds, null));
	}

	protected void createIntervalNotification(List<string> ids)
	{
		foreach (int hours in getHoursToNotify())
			ids.Add(setupNotification(getTextForInterval(hours), getTextTitle(), hours * 3600.0, null));
	}

	public void CancelAllNotification()
	{
		EtceteraAndroid.cancelAllNotifications();
		SdkData.Store.Delete(IDS);
	}
}
