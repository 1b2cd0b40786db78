/*
 * Measures wall-clock time from StartTimer to the next LogTimer and logs it in milliseconds.
 */
using UnityEngine;
using System;

public class TimeLogger : MonoBehaviour {
	private DateTime startTime;
	private bool started = false;

	public void StartTimer() { 
		startTime = DateTime.Now;
		started = true;
	}

	public void LogTimer(string message = "Elapsed Time: ") { 
		// Each StartTimer allows only one log.
		if(started)
		{
			started = false;
			TimeSpan timeElapsed = DateTime.Now - startTime;
			Debug.Log(message + " " + timeElapsed.TotalMilliseconds + " msecs");
		}
	}
}
