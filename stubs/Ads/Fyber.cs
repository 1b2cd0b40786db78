// Stands in for the Fyber rewarded-video plugin and its manager component: the manager exists (ads
// are switched on) but no video is ever available, so the game's "no video" paths run.
using UnityEngine;

public delegate void RewardVideoCompleteDelegate(bool result);

public delegate void CheckVideoCompleteDelegate(bool result);

public class FyberAdsManager : MonoBehaviour
{
	private static FyberAdsManager instance;

	public static FyberAdsManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("FyberAdsManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<FyberAdsManager>();
			}
			return instance;
		}
	}

	public bool IsRewardVideoAvailable { get { return false; } }

	public void PlayRewardVideo(string zone, RewardVideoCompleteDelegate completeDelegate)
	{
		if (completeDelegate != null)
			SdkRunner.Later(() => completeDelegate(false));
	}
}

namespace FyberPlugin
{
	// The plugin's namespace, which the game imports; nothing in it is used.
	internal class Placeholder { }
}
