/*
 * Keeps one scene-persistent handler that loads numbered chapter prefabs from Resources without
 * blocking. A load either parks the chapter, inactive, in a pool under objectPool or puts it under
 * the object named "ViewableContainer" for display. chapterList maps chapter numbers to their
 * ChapterHolder once instantiated, chapterPool holds preloaded objects that are still parked, and
 * loadingChapters marks loads in flight. LoadChapter first moves a pooled copy into view and
 * otherwise starts a load. UnloadChapter destroys the object and then asks Unity to release unused
 * assets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChapterHandler : MonoBehaviour 
{
	/// <summary>
	/// Only the first ChapterHandler to wake sets this; later ones leave it alone but are still
	/// kept across scene loads.
	/// </summary>
	private static ChapterHandler instance = null;
	public static ChapterHandler Instance
	{
		get { return instance;}
	}

	private const string CLOUD_PATH = "Prefabs/WorldMap/CloudCoverPanel";
	private const string CHAPTER_PATH = "Prefabs/NewWorldMap/Chapter";
	private const string CHAPTER_NAME = "Chapter";
	private CloudHandler cloudHandler = null;
	
	[SerializeField] private List<GameObject> chapterPool = new List<GameObject>();
	private Dictionary<int, ChapterHolder> chapterList = new Dictionary<int, ChapterHolder>();
	private HashSet<int> loadingChapters = new HashSet<int>();
	[SerializeField] private Transform objectPool = null;
	private Transform viewContainer = null;
	private int MAX_CHAPTER = 5;
	private int chaptersToLoad = 0;
	private float fastLoadInterval = 0.25f;
	private float slowLoadInterval = 0.5f;
	private static bool isInitLoad = false;
	private System.DateTime initialTimer;
	public CloudHandler CloudHandler
	{
		get
		{
			// The cloud panel is built on first read and cached, so WorldMapLevelHandler.Instance
			// must exist by then.
			if (cloudHandler == null)
			{
				Object cloudPrefab = Resources.Load(CLOUD_PATH);
				
				GameObject cloudCoverObj = Instantiate(cloudPrefab) as GameObject;
				cloudCoverObj.transform.parent = WorldMapLevelHandler.Instance.gameObject.transform;
				cloudCoverObj.transform.localScale = Vector3.one;

				cloudHandler = cloudCoverObj.GetComponent<CloudHandler>();
			}

			return cloudHandler;
		}
	}

	private void Awake()
	{
		if(instance == null)
		{
			instance = this;
		}

		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Drops references only: already instantiated objects are not destroyed and loadingChapters is
	/// untouched.
	/// </summary>
	private void Clear()
	{
		chapterList.Clear();
		chapterPool.Clear();
	}

	public void PreLoadFocusChapter()
	{
		Clear();
		WorldMapLoader.Instance.AddToPreloadElementQueue("WorldMapRoot");
		WorldMapLoader.Instance.AddToPreloadElementQueue("WorldMapSetupHandler");
		WorldMapLoader.Instance.StartQueuedPreloading();
		int currentLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();
		int currentChapter = LevelProgressionManager.Instance.DetermineChapterNumber(currentLevel);
		// Neighbours are clamped to 0..MAX_CHAPTER, so chapter 5 gives prev 4 and next 5; the
		// second preload of 5 is turned away by LoadChapterEnumerator because the first call has
		// already added 5 to loadingChapters before yielding.
		int prevChapter = Mathf.Clamp(currentChapter - 1, 0, MAX_CHAPTER);
		int nextChapter = Mathf.Clamp(currentChapter + 1, 0, MAX_CHAPTER);
		// Prefetch current, previous, and forward.
		PreloadChapter(currentChapter);
		PreloadChapter(prevChapter);
		PreloadChapter(nextChapter);
	}

	public void LoadInitialChapter()
	{
		Clear();

		int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
		initialTimer = System.DateTime.Now;
		int currentChapter = LevelProgressionManager.Instance.DetermineChapterNumber(currentLevel);
		int forwardChapter = currentChapter + 1;
		LevelNodesManager.Instance.InitialChapter = currentChapter;
		// Both loads are fast loads, so LoadChapter does not ask LevelNodesManager for nodes here.
		LoadChapter(currentChapter, true, null);
		if(forwardChapter <= MAX_CHAPTER)
			LoadChapter(forwardChapter, true, null);
	}

	public void LoadChapter(int chapterNumber, bool fastLoad, System.Action<bool> loadCallback)
	{
		// The pool check must come first: a preloaded chapter is already in chapterList, so the
		// ContainsKey branch would reject it. On this path loadCallback is never invoked.
		if (IsChapterExistFromPool(chapterNumber) == true)
		{
			Transform container = GameObject.Find("ViewableContainer").transform;
			TransferPoolObjectParent(chapterNumber, container);
		}
		// Load only if the chapter is not in the list yet and the chapter number is above 0.
		else if(!chapterList.ContainsKey(chapterNumber) && chapterNumber > 0)
		{
			StartCoroutine(LoadChapterEnumerator(chapterNumber, fastLoad, loadCallback));
		}
		else
		{
			if(loadCallback != null)
				loadCallback(false);

			Debug.LogWarning("Failed to load chapter " + chapterNumber + "! Chapter might already be in the list or prefab doesn't exist!");
		}

		// Runs whichever branch was taken, including a rejected request.
		if (fastLoad == false)
		{
			LevelNodesManager.Instance.CreateChapterNodes(chapterNumber, false);
		}
	}
	
	public void PreloadChapter(int chapterNumber)
	{
		// Only the pool is checked here; chapters already loaded or loading are rejected inside
		// LoadChapterEnumerator.
		if(IsChapterExistFromPool(chapterNumber) == false)
		{
			StartCoroutine(LoadChapterEnumerator(chapterNumber, true, null, true));
		}
		else
		{
			Debug.LogWarning("Failed to preload chapter! Chapter might already be in the list or prefab doesn't exist!");
		}
	}
	
	/// <summary>
	/// The chapter is registered in chapterList only once the async load finishes, so a second
	/// request for it made during the load still passes LoadChapter's ContainsKey check; the
	/// loadingChapters check here turns it away.
	/// </summary>
	private IEnumerator LoadChapterEnumerator(int chapterNumber, bool fastLoad, System.Action<bool> loadCallback, bool preLoad = false)
	{
		if(loadingChapters.Contains(chapterNumber) || chapterList.ContainsKey(chapterNumber))
		{
			if(loadCallback != null)
				loadCallback(false);

			Debug.LogWarning("Failed to load chapter " + chapterNumber + "! Chapter might already be loading or in the list!");
			yield break;
		}
		loadingChapters.Add(chapterNumber);

		// For example chapter 3 loads "Prefabs/NewWorldMap/Chapter3".
		ResourceRequest request = Resources.LoadAsync(CHAPTER_PATH + chapterNumber.ToString());
		while(!request.isDone)
		{
			yield return null;
		}
		loadingChapters.Remove(chapterNumber);
		
		GameObject chapterObj = Instantiate(request.asset) as GameObject;
		// Instantiate appends "(Clone)" to the name; restoring the asset name (e.g. "Chapter3")
		// lets the pool lookups find the object by name.
		chapterObj.name = request.asset.name;

		// The prefab's local pose is captured before reparenting and reapplied after, so it keeps
		// its authored placement under the new parent.
		Vector3 originalPos = chapterObj.transform.localPosition;
		Quaternion originalRot = chapterObj.transform.localRotation;
		
		Transform container = null;
		
		if(preLoad == true)
		{
			chapterObj.SetActive(false);
			container = objectPool;
			chapterPool.Add(chapterObj);
		}
		else
		{
			if (null == viewContainer)
			{
				container = GameObject.Find("ViewableContainer").transform;
			}
		}
		chapterObj.transform.parent = container;
		
		chapterObj.transform.localPosition = originalPos;
		chapterObj.transform.localRotation = originalRot;
		chapterObj.transform.localScale = Vector3.one;
		
		ChapterHolder chapterHolder = chapterObj.GetComponent<ChapterHolder>();
		// With preLoad true the holder starts no show sequence, so the callback is not called for
		// preloads, yet the chapter is still registered in chapterList.
		chapterHolder.Setup(fastLoad, loadCallback, preLoad);
		chapterList.Add(chapterNumber, chapterHolder);
	}
	
	public bool IsChapterAlreadyExist(int key)
	{
		return chapterList.ContainsKey(key);
	}
	
	public ChapterHolder GetChapterHolderByID(int chapterId)
	{
		// Throws for an unknown id; callers check IsChapterAlreadyExist first.
		ChapterHolder chapterHolder = chapterList[chapterId];
		return chapterHolder;
	}
	
	public void UnloadChapter(int chapterId)
	{
		// Unknown ids are ignored. The chapter is also taken out of the pool if it was never
		// shown, before its object is destroyed.
		if(IsChapterAlreadyExist(chapterId) == true)
		{
			ChapterHolder chapterHolder = GetChapterHolderByID(chapterId);
			chapterList.Remove(chapterId);
			
			if(IsChapterExistFromPool(chapterId) == true)
			{
				chapterPool.Remove(chapterHolder.gameObject);
			}
			
			Destroy(chapterHolder.gameObject);
			
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
	}
	
	private bool IsChapterExistFromPool(int chapterId)
	{
		// Matches on the object name, e.g. id 4 looks for "Chapter4".
		return chapterPool.Exists(c => c.name == CHAPTER_NAME + chapterId);
	}
	
	public void TransferPoolObjectParent(int key, Transform targetParent)
	{
		// Looks the child up by name under objectPool; LoadChapter calls this only after
		// IsChapterExistFromPool succeeded.
		Transform poolObject = objectPool.FindChild(CHAPTER_NAME + key);
		
		Vector3 originalPos = poolObject.transform.localPosition;

		poolObject.parent = targetParent;
		poolObject.transform.localScale = Vector3.one;
		poolObject.transform.localPosition = originalPos;
		poolObject.gameObject.SetActive(true);
	 
		// The object stops counting as pooled, while its chapterList entry stays.
		chapterPool.Remove(poolObject.gameObject);
	}
}
