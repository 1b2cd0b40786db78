using System;

/// <summary>
/// Time formatting for countdowns.
/// </summary>
public static class TimeHelper
{
	/// <summary>
	/// Hours as "HH:MM:SS" (hours may pass 99); a negative time shows as "00:00:00".
	/// </summary>
	public static string ConvertHoursToTimeFormat(double hours)
	{
		TimeSpan time = TimeSpan.FromHours(Math.Max(0, hours));
		return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
	}
}
