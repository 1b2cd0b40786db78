using UnityEngine;

/// <summary>
/// Cross-promotion of the publisher's other games. This build has no promotion source, so nothing
/// shows; the levels played since the last promotion are still counted (a retry is not a new
/// level).
/// </summary>
public class CrossPromotionUtil : MonoBehaviour
{
	private const string LEVEL_INTERVAL_KEY = "CROSS_PROMOTION_LEVEL_INTERVAL";

	public static bool IsIngameRetry;

	public static void UpdateLevelInterval()
	{
		if (IsIngameRetry)
		{
			IsIngameRetry = false;
			return;
		}
		PlayerPrefs.SetInt(LEVEL_INTERVAL_KEY, PlayerPrefs.GetInt(LEVEL_INTERVAL_KEY) + 1);
	}

	public void ShowCrossPromote()
	{
		Debug.Log("Cross promotion: none to show after " + PlayerPrefs.GetInt(LEVEL_INTERVAL_KEY) + " levels");
		PlayerPrefs.SetInt(LEVEL_INTERVAL_KEY, 0);
	}
}
