/*
 * Builds the world map in stages from prefabs under Resources. InitiateLoading queues the root and
 * setup-handler elements and starts preloading. StartQueuedPreloading takes one element and one
 * chapter from their queues, and each finished coroutine calls it again until the queues are
 * empty. Loaded objects are parked inactive under barrierPool until they are assembled. Update
 * then advances one LoadingState per frame from INITIAL_SETUP to COMPLETE, calling other managers
 * and the element visitor along the way, and at the end reports to LoadingManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class WorldMapLoader : MonoBehaviour 
{
	public enum LoadingState
	{
		INITIAL_SETUP,
		LOADING_CHAPTERS,
		PARENTING_SEQUENCE,
		REPOSITIONING_LAYERS,
		ASSIGNING_REFERENCES,
		INITIALIZE_LEVEL_NODES,
		COMPLETE,
		NONE,
	}

	private const string PATH = "Prefabs/WorldMap/LevelNodes";
	private const string ELEMENTS_PATH = "Prefabs/WorldMap/";

	public const string LEVEL_BUTTONS_ELEMENT_NAME = "LevelButtonsPanel";
	public const string WORLD_MAP_ROOT_NAME = "WorldMapRoot";
	public const string WORLD_MAP_SETUP_HANDLER_NAME = "WorldMapSetupHandler";
	private const int NUM_CHAPTERS = 5;

	[SerializeField]
	private Transform chapterParent = null;
	
	[SerializeField]
	private Transform barrierPool = null;

	/// <summary>
	/// LoadingManager's LoadSceneAsync polls this through IsLoadingFromQueue.
	/// </summary>
	private bool loadingFromQueue = false;

	[SerializeField]
	private bool DEBUG_USE_ASYNC = true;

	/// <summary>
	/// NONE leaves Update idle. InitiateLoading moves to INITIAL_SETUP, and COMPLETE sets it back
	/// to NONE.
	/// </summary>
	private LoadingState loadingState = LoadingState.NONE;

	[SerializeField]
	private List<GameObject> loadedLevelNodes = new List<GameObject>();

	[SerializeField]
	private List<GameObject> loadedElements = new List<GameObject>();
	/// <summary>
	/// The tables keep the AddToPreload methods from queueing anything already loaded, and
	/// AreElementsComplete reads the element table.
	/// </summary>
	private Dictionary<int, GameObject> loadedChapterTable = new Dictionary<int, GameObject>();
	private Dictionary<string, GameObject> loadedElementsTable = new Dictionary<string, GameObject>();

	private Queue<int> chapterLoadQueue = new Queue<int>();
	private Queue<string> elementLoadQueue = new Queue<string>();


	private static WorldMapLoader sharedInstance = null;
	public static WorldMapLoader Instance
	{
		get { return sharedInstance; }
	}
	
	void Awake()
	{
		sharedInstance = this;
		DontDestroyOnLoad(this);
	}
	
	void Start()
	{
	}
	
	void Update()
	{
		// Initial setup async parenting of world map
		if (loadingState == LoadingState.INITIAL_SETUP) 	
		{
			// This is polled every frame until both elements are loaded; AssembleElements then
			// empties the tables.
			if (AreElementsComplete())
			{
				AssembleElements();
				loadingState = LoadingState.LOADING_CHAPTERS;
				// Restarts the chain for any chapters queued so far; with both queues empty it
				// only sets loadingFromQueue back to false.
				StartQueuedPreloading();

				DateTime firstTime = System.DateTime.Now;
				LevelNodesManager.Instance.Initialize();
				ChapterHandler.Instance.LoadInitialChapter();
				TimeSpan span = System.DateTime.Now - firstTime;
				Debug.Log ("<color=blue>LEVEL NODES initialize & CHAPTER HANDLER inital load: " +  span.TotalMilliseconds + " msecs</color>");

				LoadingBarScreen.IncrementProgress ();
				EndTimeLog("ending INITIAL_SETUP, time: ");
				StartTimeLog();
			}
		} 
		else if (loadingState == LoadingState.LOADING_CHAPTERS)
		{
			// This state lasts one frame, so PARENTING_SEQUENCE runs on the next Update.
			loadingState = LoadingState.PARENTING_SEQUENCE;
			EndTimeLog("ending LOADING_CHAPTERS (load nodes), time: ");
			StartTimeLog();
		}
		// Set parent of chapters and create level nodes from manager
		else if (loadingState == LoadingState.PARENTING_SEQUENCE)
		{
			// The scene object named ViewableContainer becomes the chapter parent when one is
			// found; otherwise the serialized chapterParent stays.
			GameObject viewableContainer = GameObject.Find ("ViewableContainer");
			if (viewableContainer != null)
			{
				chapterParent = viewableContainer.transform;
			}

			LevelNodesManager.Instance.CreateChapterNodes(LevelNodesManager.Instance.InitialChapter, false);

			int lastUnlockedLevelId = LevelProgressionManager.Instance.GetLastUnlockedLevel();

			LevelNodesManager.Instance.CheckAdjacentChapterLoad(lastUnlockedLevelId);

			loadingState = LoadingState.REPOSITIONING_LAYERS;
		}
		// Visit worldmap elements for plain setup
		else if (loadingState == LoadingState.REPOSITIONING_LAYERS)
		{
			WorldMapElementVisitor.Instance.VisitElement(LoadingState.REPOSITIONING_LAYERS);
			loadingState = LoadingState.ASSIGNING_REFERENCES;
			LoadingBarScreen.IncrementProgress ();
		}
		// Visit level order for pointer reference
		else if (loadingState == LoadingState.ASSIGNING_REFERENCES)
		{
			WorldMapElementVisitor.Instance.VisitElement(LoadingState.ASSIGNING_REFERENCES);
			loadingState = LoadingState.INITIALIZE_LEVEL_NODES;
		}
		// Setup level nodes
		else if (loadingState == LoadingState.INITIALIZE_LEVEL_NODES)
		{
			WorldMapLevelHandler.Instance.SetupNodesFromManager();
			WorldMapElementVisitor.Instance.VisitElement(LoadingState.INITIALIZE_LEVEL_NODES);
			loadingState = LoadingState.COMPLETE;
			LoadingBarScreen.IncrementProgress ();
		}
		// Complete loading of stage
		else if (loadingState == LoadingState.COMPLETE)
		{
			// The state is set to NONE first so this block runs once per load.
			loadingState = LoadingState.NONE;
			LevelNodesManager.Instance.SyncNodesWithData();
			WorldMapElementVisitor.Instance.VisitElement(LoadingState.COMPLETE);
			EventBroadcaster.Instance.PostEvent(EventNames.ON_LOADED_CHAPTER_EVENT);
			EventBroadcaster.Instance.PostEvent(EventNames.ON_INITIALIZED_AVATAR_NODES);
			
			// The acquire here is released by ReportLoadWorldComplete in automatic mode and by
			// OnContinueClicked otherwise.
			LoadSemaphore.Wakeup();
			LoadSemaphore.Acquire();

			LoadingManager.Instance.ReportLoadWorldComplete();

			Debug.Log("Loading COMPLETE");
			EndTimeLog("ending LOAD COMPLETE, (level nodes created), time: ");
		}
	}

	public void InitiateLoading()
	{
		Debug.Log ("<color=red>WorldMapLoader INITIATE LOADING </color>");
		StartTimeLog();
		// This is the only entry into the state machine; LoadingManager calls it after the world
		// map scene has loaded.
		loadingState = LoadingState.INITIAL_SETUP;
		AddToPreloadElementQueue (WORLD_MAP_ROOT_NAME);
		AddToPreloadElementQueue (WORLD_MAP_SETUP_HANDLER_NAME);
		StartQueuedPreloading();
	}

	private void InitiateChapterLoading()
	{
		AddToPreloadChapterQueue (1);
		AddToPreloadChapterQueue (2);
		AddToPreloadChapterQueue (3);
		AddToPreloadChapterQueue (4);
		AddToPreloadChapterQueue (5);
		StartQueuedPreloading();
	}

	public void UnloadPreloadedChapters()
	{
		// Destroys only chapters still parked under barrierPool; assembled chapters were already
		// removed from the list.
		for (int i = 0; i < loadedLevelNodes.Count; i++)
		{
			Destroy(loadedLevelNodes[i]);
		}
		
		loadedLevelNodes.Clear();
		loadedChapterTable.Clear();
	}

	public void UnloadElements()
	{
		for (int i = 0; i < loadedElements.Count; i++)
		{
			Destroy(loadedElements[i]);
		}
		
		loadedElements.Clear();
		loadedElementsTable.Clear();
	}

	public void AddToPreloadChapterQueue(int chapter)
	{
		// Only loaded items are checked, not queued ones. Queueing the same chapter twice before
		// it loads makes the second loadedChapterTable.Add throw ArgumentException.
		if (!loadedChapterTable.ContainsKey(chapter)) {
			chapterLoadQueue.Enqueue(chapter);
		} 
	}

	public void AddToPreloadElementQueue(string name)
	{
		if (!loadedElementsTable.ContainsKey(name)) {
			elementLoadQueue.Enqueue(name);
		}
	}

	/// <summary>
	/// Starts at most one element coroutine and one chapter coroutine per call. Every finished
	/// coroutine calls back here and takes from both queues, so more than one chapter can be
	/// loading at once. The flag goes false as soon as both queues are empty after dequeuing.
	/// Example: with one element queued, it is false while that element is still loading.
	/// </summary>
	public void StartQueuedPreloading()
	{
		loadingFromQueue = true;

		if (elementLoadQueue.Count != 0) {
			string elementName = elementLoadQueue.Dequeue();
			StartCoroutine (LoadElementFromQueue (elementName));
		}

		if (chapterLoadQueue.Count != 0) {
			int chapter = chapterLoadQueue.Dequeue();
			StartCoroutine (LoadChapterFromQueue (chapter));
		}

		if (elementLoadQueue.Count == 0 && chapterLoadQueue.Count == 0) {
			loadingFromQueue = false;
		}
	}

	public bool IsLoadingFromQueue()
	{
		return loadingFromQueue;
	}
	
	private IEnumerator LoadChapterFromQueue(int chapter)
	{	
		GameObject chapterObj = null;
		
		if (DEBUG_USE_ASYNC) {
			// The number is appended to PATH, so chapter 3 loads "Prefabs/WorldMap/LevelNodes3".
			// With DEBUG_USE_ASYNC off, the synchronous Resources.Load branch is used instead.
			ResourceRequest resourceRequest = Resources.LoadAsync (PATH + chapter.ToString ());
			
			while (!resourceRequest.isDone) {
				yield return null;
			}
			
			chapterObj = Instantiate (resourceRequest.asset)as GameObject;
			chapterObj.name = resourceRequest.asset.name;
		}
		else
		{
			UnityEngine.Object resourceObj = Resources.Load (PATH + chapter.ToString ());
			chapterObj = Instantiate (resourceObj)as GameObject;
			chapterObj.name = resourceObj.name;
		}
		
		// Setting parent keeps the world placement and so changes the local values. They are saved
		// here and put back afterwards, and scale is forced to 1.
		Vector3 originalPos = chapterObj.transform.localPosition;
		Quaternion originalRot = chapterObj.transform.localRotation;
		
		chapterObj.transform.parent = barrierPool;
		chapterObj.transform.localPosition = originalPos;
		chapterObj.transform.localRotation = originalRot;
		chapterObj.transform.localScale = Vector3.one;
		chapterObj.SetActive(false);

		loadedLevelNodes.Add (chapterObj);
		loadedChapterTable.Add (chapter, chapterObj);
		LoadingBarScreen.IncrementProgress ();
		// This call keeps the preload chain going.
		StartQueuedPreloading ();
	}

	private IEnumerator LoadElementFromQueue(string name)
	{	
		GameObject elementObj = null;
		
		if (DEBUG_USE_ASYNC) {
			ResourceRequest resourceRequest = Resources.LoadAsync (ELEMENTS_PATH + name);
			
			while (!resourceRequest.isDone) {
				yield return null;
			}
			
			elementObj = Instantiate (resourceRequest.asset)as GameObject;
			elementObj.name = resourceRequest.asset.name;
		}
		else
		{
			UnityEngine.Object resourceObj = Resources.Load (ELEMENTS_PATH + name);
			elementObj = Instantiate (resourceObj)as GameObject;
			elementObj.name = resourceObj.name;
		}
		
		// Elements are parked at the pool's origin with no rotation and scale 1, unlike chapters,
		// which keep their prefab placement.
		elementObj.transform.parent = barrierPool;
		elementObj.transform.localPosition = Vector3.zero;
		elementObj.transform.localRotation = Quaternion.identity;
		elementObj.transform.localScale = Vector3.one;
		elementObj.SetActive(false);

		loadedElements.Add (elementObj);
		loadedElementsTable.Add (name, elementObj);
		LoadingBarScreen.IncrementProgress ();
		StartQueuedPreloading ();
	}

	/// <summary>
	/// Same as LoadElementFromQueue except that it does not continue the queue.
	/// </summary>
	private IEnumerator LoadElement(string name)
	{	
		GameObject elementObj = null;
		
		if (DEBUG_USE_ASYNC) {
			ResourceRequest resourceRequest = Resources.LoadAsync (ELEMENTS_PATH + name);
			
			while (!resourceRequest.isDone) {
				yield return null;
			}
			
			elementObj = Instantiate (resourceRequest.asset)as GameObject;
			elementObj.name = resourceRequest.asset.name;
		}
		else
		{
			UnityEngine.Object resourceObj = Resources.Load (ELEMENTS_PATH + name);
			elementObj = Instantiate (resourceObj)as GameObject;
			elementObj.name = resourceObj.name;
		}
		
		elementObj.transform.parent = barrierPool;
		elementObj.transform.localPosition = Vector3.zero;
		elementObj.transform.localRotation = Quaternion.identity;
		elementObj.transform.localScale = Vector3.one;
		elementObj.SetActive(false);
		
		loadedElements.Add (elementObj);
		loadedElementsTable.Add (name, elementObj);
		LoadingBarScreen.IncrementProgress ();
	}

	private bool AreElementsComplete()
	{
		if (!loadedElementsTable.ContainsKey (WORLD_MAP_ROOT_NAME)) {
			return false;
		}

		if (!loadedElementsTable.ContainsKey (WORLD_MAP_SETUP_HANDLER_NAME)) {
			return false;
		}

		return true;
	}

	private IEnumerator LoadChapter(int chapter)
	{	
		GameObject chapterObj = null;

		if (DEBUG_USE_ASYNC) {
			ResourceRequest resourceRequest = Resources.LoadAsync (PATH + chapter.ToString ());

			while (!resourceRequest.isDone) {
				yield return null;
			}

			chapterObj = Instantiate (resourceRequest.asset)as GameObject;
			chapterObj.name = resourceRequest.asset.name;
		}
		else
		{
			UnityEngine.Object resourceObj = Resources.Load (PATH + chapter.ToString ());
			chapterObj = Instantiate (resourceObj)as GameObject;
			chapterObj.name = resourceObj.name;
		}
		
		Vector3 originalPos = chapterObj.transform.localPosition;
		Quaternion originalRot = chapterObj.transform.localRotation;
		
		chapterObj.transform.parent = barrierPool;
		chapterObj.transform.localPosition = originalPos;
		chapterObj.transform.localRotation = originalRot;
		chapterObj.transform.localScale = Vector3.one;
		chapterObj.SetActive(false);
		
		loadedLevelNodes.Add (chapterObj);
		loadedChapterTable.Add (chapter, chapterObj);
		LoadingBarScreen.IncrementProgress ();
	}

	/// <summary>
	/// Activates every parked chapter under chapterParent, keeps its local placement, and then
	/// empties both chapter tables.
	/// </summary>
	private void AssembleChapters()
	{
		for (int i = 0; i < loadedLevelNodes.Count; i++) {
			Vector3 originalPos = loadedLevelNodes[i].transform.localPosition;
			Quaternion originalRot = loadedLevelNodes[i].transform.localRotation;
			
			loadedLevelNodes [i].transform.parent = chapterParent;
			loadedLevelNodes [i].SetActive (true);
			loadedLevelNodes [i].transform.localPosition = originalPos;
			loadedLevelNodes [i].transform.localRotation = originalRot;
			loadedLevelNodes [i].transform.localScale = Vector3.one;
		}
		
		loadedLevelNodes.Clear();
		loadedChapterTable.Clear();
	}
	
	private void AssembleElements()
	{
		for (int i = 0; i < loadedElements.Count; i++) {
			loadedElements [i].SetActive (true);
			// Elements move to the scene root and are placed at the origin.
			loadedElements [i].transform.parent = null;
			loadedElements [i].transform.localPosition = Vector3.zero;
			loadedElements [i].transform.localRotation = Quaternion.identity;
			loadedElements [i].transform.localScale = Vector3.one;
		}
		
		loadedElements.Clear();
		loadedElementsTable.Clear();
	}

	private void StartTimeLog()
	{
		// TimeLogger is optional; without the component, both timing helpers do nothing.
		TimeLogger timeLogger = GetComponent<TimeLogger>();
		if (timeLogger != null)
		{
			timeLogger.StartTimer();
		}
	}

	private void EndTimeLog(string message = "loading time elapsed: ")
	{
		TimeLogger timeLogger = GetComponent<TimeLogger>();
		if (timeLogger != null)
		{
			timeLogger.LogTimer(message);
		}
	}
}
