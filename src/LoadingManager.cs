/*
 * Runs the loading screen between scenes as a persistent singleton. LoadScene fades the mini
 * loader in and starts one of two coroutines. For the world map it loads CleanupScene first and
 * then hands off to WorldMapLoader, which calls ReportLoadWorldComplete when its state machine
 * ends. Other scenes go through LoadSceneAsync, which moves the progress bar and finishes by
 * itself. Each ending either hides the curtain and releases LoadSemaphore, or, after
 * DismissAutomatically(false), shows a continue button whose handler does the release.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class LoadingManager : MonoBehaviour
{
	private const string ANIMATOR_STATE_EXIT  = "Exit";
	private const string ANIMATOR_IS_LOADED_KEY = "isLoaded";
	
	[SerializeField]
	private GameObject dncLoader = null;

	[SerializeField]
	private GameObject crossPromoteRoot = null;

	[SerializeField]
	private GameObject miniloaderRoot = null;

	[SerializeField]
	private LoadingBarScreen loadingBarScreen = null;

	[SerializeField]
	private UIScaling uiScaling = null;

	private AsyncOperation worldMapLoadingOp = null;

	public System.DateTime loadTimer;

	/// <summary>
	/// Set in Awake. LoadScene and DismissAutomatically dereference it, so they need a
	/// LoadingManager that has already woken.
	/// </summary>
	private static LoadingManager sharedInstance = null;
	public static LoadingManager Instance
	{
		get { return sharedInstance; }
	}

	/// <summary>
	/// Set back to true whenever the bar hides, so a false from DismissAutomatically applies to one
	/// load only.
	/// </summary>
	private bool automaticDismiss = true;
	
	void Awake()
	{
		sharedInstance = this;
		DontDestroyOnLoad(this);
	}
	
	void Start()
	{
		uiScaling.ForceSetup();

		dncLoader.SetActive(false);
		crossPromoteRoot.SetActive(false);
		// The mini loader starts fully transparent; AddAlphaTweening fades it in and out.
		miniloaderRoot.GetComponent<UIPanel> ().alpha = 0f;
	}
	
	void OnDestroy() 
	{
	}


	void Update()
	{
	}

	
	public static void LoadScene(string sceneName)
	{
		sharedInstance.AddAlphaTweening (.5f, 1f);

		// Only this scene name takes the path that finishes through ReportLoadWorldComplete.
		if (sceneName == "LevelWorldMap") 
		{
			sharedInstance.loadTimer = System.DateTime.Now;

			LoadProfile.Instance.LoadStart ();

			Debug.Log("START WORLD MAP LOADING");
			sharedInstance.StartCoroutine(sharedInstance.LoadWorldScene(sceneName));
		}
		else
		{
			sharedInstance.StartCoroutine(sharedInstance.LoadSceneAsync(sceneName));
		}
	}

	
	private IEnumerator LoadWorldScene(string sceneName)
	{
		dncLoader.SetActive (true);
		ShowLoadingBar(); 
		LoadingBarScreen.Reset();

		yield return new WaitForSeconds (0.5f);

		// The world map starts loading only after CleanupScene has finished loading.
		AsyncOperation asyncOp = Application.LoadLevelAsync("CleanupScene");
		yield return asyncOp;

		sharedInstance.worldMapLoadingOp = Application.LoadLevelAsync(sceneName);
		yield return sharedInstance.worldMapLoadingOp;

		// Control passes to WorldMapLoader here; this coroutine never hides the loader itself.
		WorldMapLoader.Instance.InitiateLoading();
	}
	
	private IEnumerator LoadSceneAsync(string sceneName)
	{
		dncLoader.SetActive (true);	
		ShowLoadingBar();

		yield return new WaitForSeconds(0.5f);

		AsyncOperation asyncOp = Application.LoadLevelAsync(sceneName);
		LoadProfile.Instance.LoadStart ();

		// Steps 0, 1 and 3 each wait a random 0.05 to 1 second while the load is still running;
		// once the load is done they pass with no pause.
		LoadingBarScreen.UpdateProgress(0);	
		if (!asyncOp.isDone) {
			yield return new WaitForSeconds(UnityEngine.Random.Range(.05f, 1f));	
		}

		LoadingBarScreen.UpdateProgress(1);	
		if (!asyncOp.isDone) {
			yield return new WaitForSeconds(UnityEngine.Random.Range(.05f, 1f));	
		}

		LoadingBarScreen.UpdateProgress(3);
		if (!asyncOp.isDone) {
			yield return new WaitForSeconds(UnityEngine.Random.Range(.05f, 1f));	
		}

		yield return asyncOp;

		// Make sure async loading of world map are all finished
		while (WorldMapLoader.Instance.IsLoadingFromQueue())
		{
			yield return null;
		}
		
		LoadingBarScreen.UpdateProgress(9);	
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		LoadingBarScreen.UpdateProgress(10);	
		yield return new WaitForSeconds(.5f);


		// Automatic mode releases LoadSemaphore here; otherwise the release waits for
		// OnContinueClicked.
		if (automaticDismiss)
		{
			HideLoadingBar(1f);
			LoadSemaphore.Release();
			
			LoadingBarScreen.Reset();
		}
		else
		{
			loadingBarScreen.ShowContinueButton();
		}

		LoadProfile.Instance.LoadEnd ();
	}

	public void ReportLoadWorldComplete()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		if (automaticDismiss)
		{
			HideLoadingBar(2f);
			LoadSemaphore.Release();
			
			LoadingBarScreen.Reset();

			WorldMapTransitionHandler.Instance.ManualStart();
		}
		else
		{
			loadingBarScreen.ShowContinueButton();
		}

		LoadProfile.Instance.LoadEnd ();

		// loadTimer is set only in LoadScene's world-map branch, so this measures from that call.
		TimeSpan span = System.DateTime.Now - loadTimer;
		Debug.Log ("<color=red>LOADINGMANAGER - MAP LOAD TIME : " +  span.TotalMilliseconds + " msecs</color>");

	}

	private void ShowLoadingBar()
	{	
		crossPromoteRoot.SetActive(true);
		loadingBarScreen.DisplayRandomTip();
	}


	private void HideLoadingBar(float delay = 0)
	{	
		AddAlphaTweening (.5f, 0f, delay);
   
		crossPromoteRoot.SetActive(false);
		automaticDismiss = true;

		// Once the bar is hidden, an interstitial is shown if the controller's level-end condition
		// holds.
		if ( DNCChartboostController.IsLevelEndConditionMet ) 
		{
			DNCChartboostController.ShowInterstitial( DNCCBLocation.EndOfLevel );
		}
	}
	
	public void DropCurtain()
	{
		dncLoader.SetActive (true);
		AddAlphaTweening (.5f, 1f);
	}


	public void HideCurtain()
	{
		HideLoadingBar(1f);
	}
	
	/// <summary>
	/// The flag is read only when the load ends, so it must be set before then. The semaphore
	/// acquired here is released by OnContinueClicked.
	/// </summary>
	public static void DismissAutomatically(bool flag)
	{	
		sharedInstance.automaticDismiss = flag;
		LoadSemaphore.Acquire();
	}
	
	public void OnContinueClicked()
	{
		SoundManager.Instance.PlaySFX("button");

		LoadSemaphore.Release();
		LoadSemaphore.Wakeup();

		HideLoadingBar(1f);
		loadingBarScreen.HideContinueButton();

		automaticDismiss = true;
		
		LoadingBarScreen.Reset();
		
		WorldMapTransitionHandler.Instance.ManualStart();
	}


	private void AddAlphaTweening(float duration, float alpha, float delay = 0)
	{
		// Each call adds a TweenAlpha to the mini loader and destroys it when it finishes; only a
		// fade to 0 deactivates dncLoader.
		TweenAlpha tweenAlpha = TweenAlpha.Begin (miniloaderRoot, duration, (float)alpha);
		tweenAlpha.delay = delay;
		
		tweenAlpha.AddOnFinished(()=>
		                         {
			Destroy(tweenAlpha);
			
			if(alpha == 0f)
			{
				dncLoader.SetActive (false);
			}                    
		});
	}

}
