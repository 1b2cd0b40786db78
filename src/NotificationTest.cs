/*
 * Provides a test panel that schedules, cancels and checks Android local notifications through
 * EtceteraAndroid. A delay and an extra-data payload are entered in UI inputs. Received payloads
 * and scheduling events are appended to an in-memory log that is mirrored into a UILabel.
 */
using UnityEngine;

public class NotificationTest : MonoBehaviour {

	[SerializeField]
	private UILabel logField;
	[SerializeField]
	private UIInput inputTime;
	[SerializeField]
	private UIInput inputExtraData;
	
	/// <summary>
	/// Delay used by StartNotification; stays at 10 until a valid integer is entered.
	/// </summary>
	private int seconds = 10;
	private string extraData = string.Empty;
	
	private string logString = string.Empty;

	void OnEnable()
	{
		Debug.Log("NotificationEventListener-OnEnable");
		EtceteraAndroidManager.notificationReceivedEvent += notificationReceivedEvent;
	}
	
	void OnDisable()
	{
		Debug.Log("NotificationEventListener-OnDisable");
		EtceteraAndroidManager.notificationReceivedEvent -= notificationReceivedEvent;
	}

	public void ChangeTime()
	{
		try
        {
			// If parsing fails, seconds keeps its previous value and only a console message is
			// written.
			seconds = int.Parse(inputTime.value);
        }
        catch
        {
			Debug.Log("Not an integer!");
        }
	}
	
	public void ChangeExtraData()
	{
		extraData = inputExtraData.value;
	}
	
	public void StartNotification()
	{
		// The extraData entered here comes back as the payload of notificationReceivedEvent when
		// the notification is received.
		EtceteraAndroid.scheduleNotification(seconds, "Notification - "+ seconds + " Seconds", "The subtitle of the notification", "Ticker text gets ticked", extraData, -1);
		AddLog("Notification Started: " + seconds + " seconds");
	}
	
	public void CancelAllNotification()
	{
		EtceteraAndroid.cancelAllNotifications();
	}
	
	public void CheckNotifications()
	{
		// Any found notifications arrive through notificationReceivedEvent; the refresh here shows
		// the placeholder if nothing has been logged yet.
		EtceteraAndroid.checkForNotifications();
		UpdateLogField();
	}
	
	private void AddLog(string log)
	{
		logString += log + "\n";
		UpdateLogField();
	}
	
	public void ClearLog()
	{
		// Leaves the label blank rather than showing the placeholder until the next update.
		logField.text = string.Empty;
		logString = string.Empty;
	}
	
	private void UpdateLogField()
	{
		logField.text = (string.IsNullOrEmpty(logString)) ? "- No Notification Found! -" : logString;
	}
	
	void notificationReceivedEvent(string extraData)
	{
		AddLog(extraData);
		Debug.Log("notificationReceivedEvent: " + extraData);
	}
}
