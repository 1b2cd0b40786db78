/*
 * Debug keys for the world-map loader: F1 queues WorldMapRoot and WorldMapSetupHandler for
 * preloading and starts it, and F2 starts the loader's main loading. Each action runs at most once
 * per component and logs its timing through a TimeLogger that must sit on the same object.
 */
using UnityEngine;

public class ForcedLoading : MonoBehaviour 
{
	private bool worldLoaderSetup = false;
	private bool worldLoaderInitiate = false;

	void Awake()
	{
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.F1))
		{
			SetupWorldLoader();
		}
		if(Input.GetKeyDown(KeyCode.F2))
		{
			InitiateWorldMapLoading();
		}
	}

	void SetupWorldLoader()
	{
		if (worldLoaderSetup == true)
		{
			return;
		}

		TimeLogger tl = GetComponent<TimeLogger>();
		tl.StartTimer();

		worldLoaderSetup = true;
		WorldMapLoader.Instance.AddToPreloadElementQueue("WorldMapRoot");
		WorldMapLoader.Instance.AddToPreloadElementQueue("WorldMapSetupHandler");
		WorldMapLoader.Instance.StartQueuedPreloading();

		tl.LogTimer("WORLDMAPLOADER Preload: ");
	}

	void InitiateWorldMapLoading()
	{
		if (worldLoaderInitiate == true)
		{
			return;
		}

		TimeLogger tl = GetComponent<TimeLogger>();
		tl.StartTimer();

		worldLoaderInitiate = true;
		WorldMapLoader.Instance.InitiateLoading();

		tl.LogTimer("WORLDMAPLOADER InitiateLoading: ");
	}
}
