/*
 * Measures the length of one load in wall-clock time through a lazily created singleton. LoadStart
 * stamps the time, LoadEnd stores the elapsed seconds, and GetTotalLoadTime returns them as a
 * float.
 */
using System;

public class LoadProfile
{
	private static LoadProfile sharedInstance = null;
	public static LoadProfile Instance {
		get {
			if(sharedInstance == null) {
				sharedInstance = new LoadProfile();
			}
			return sharedInstance;
		}
	}

	private bool started;
	private double totalLoadTime;
	private DateTime timer;

	private LoadProfile()
	{
	}

	public void LoadStart()
	{
		started = true;
		timer = DateTime.Now;
		UnityEngine.Debug.Log("<color=red>LOADPROFILE: Timer started  </color>");		
	} 
	
	public void LoadEnd()
	{
		// A LoadEnd with no LoadStart before it, or a second LoadEnd, changes nothing, so the
		// stored time stays from the last completed pair.
		if(started) 
		{
			TimeSpan duration = DateTime.Now - timer;
			totalLoadTime = duration.TotalSeconds;
			UnityEngine.Debug.Log("<color=red>LOADPROFILE:  end load time  </color>" + totalLoadTime);
			started = false;
		}
	}
	
	public float GetTotalLoadTime()
	{
		return (float)totalLoadTime;
	}

}
