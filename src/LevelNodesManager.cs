/*
 * Keeps the level node registry for the world map. Nodes register through AddNode, are indexed by
 * level number, are forwarded to the progression and map handlers, and are shown or hidden by
 * chapter. CreateChapterNodes hands the building of a chapter to nodeCreator and records it in
 * loadedChapters. A ray effect marks the last unlocked level; if that node is not registered yet,
 * the level waits in raysButton until the node arrives. Initialize must run before any node is
 * added, because the collections are created there.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelNodesManager : MonoBehaviour {
	private const string OBJECT_PATH = "Prefabs/WorldMap/LoadingSystem/LevelNodesManager";
	private const string PARENT_NGUI_OBJECT = "CloudRoot";
	private const int LEVELS_PER_CHAPTER = 20;
	private const int GATES_PER_CHAPTER = 1;
	/// <summary>
	/// Levels at or above this value encode their chapter as the amount above it, so 10003 is
	/// chapter 3.
	/// </summary>
	private const int CHAPTER_BASE_LEVEL = 10000;

	[SerializeField] private GameObject rayEffects;
	[SerializeField] private GameObject refPlayerDisplay;
	[SerializeField] private LevelNodeCreator nodeCreator;

	private bool initialized = false;
	private Dictionary<int, LevelNode> buttonList;
	private List<int> loadedChapters;
	/// <summary>
	/// Level still waiting for the ray effect because its node was not registered yet;
	/// SetRaysOnButton resets it to 0.
	/// </summary>
	private int raysButton;
	private bool syncData = false;
	private int lastUnlockedLevel;
	private List<int> visibleChapters;
	private int initialChapter = 1;

	private static LevelNodesManager instance = null;
	/// <summary>
	/// Builds the manager from the prefab on first access if no object claimed the slot in Awake.
	/// </summary>
	public static LevelNodesManager Instance {
		get {
			if(instance == null)
			{
				instance = Create();
			}
			return instance;
		}
	}
	public int InitialChapter {
		get { return initialChapter; }
		set { initialChapter = value; }
	}

	/// <summary>
	/// Instantiating the prefab normally runs Awake, which claims the singleton and initializes it,
	/// so the Initialize call below then returns at once. Without a CloudRoot object the instance
	/// stays at the scene root.
	/// </summary>
	public static LevelNodesManager Create() {
		Object prefab = Resources.Load(OBJECT_PATH);
		GameObject nodeObject = Instantiate(prefab) as GameObject;
		GameObject parent = GameObject.Find(PARENT_NGUI_OBJECT);
		if(parent != null)
		{
			nodeObject.transform.parent = parent.transform;
			nodeObject.transform.localPosition = new Vector3(0, 0, 0);
		}
		LevelNodesManager manager = nodeObject.GetComponent<LevelNodesManager>();
		manager.Initialize();
		manager.SetupScale();
		return manager;
	}

	/// <summary>
	/// Worked examples: levels 1 and 20 give chapter 1, level 21 gives 2, and 10004 gives 4. Level
	/// 0 also gives 1, because integer division truncates -1/20 to 0.
	/// </summary>
	public static int GetChapterFromLevel(int levelNum)
	{
		int chapter = 1;

		if(levelNum >= CHAPTER_BASE_LEVEL)
		{
			chapter = levelNum - CHAPTER_BASE_LEVEL;
		}
		else
		{
			chapter = ((levelNum - 1) / LEVELS_PER_CHAPTER) + 1;
		}

		return chapter;
	}

	void Awake() { 
		// Only the first instance claims the singleton; a later copy is not reachable through
		// Instance.
		if(instance == null) {
			instance = this;
			instance.Initialize();
		}
	}

	public void Initialize() { 
		if(initialized)
			return;
		
		initialized = true;
		buttonList = new Dictionary<int, LevelNode>();
		loadedChapters = new List<int>();
		visibleChapters = new List<int>();
		SetupScale();
	}
	
	/// <summary>
	/// Divides the short side by the long side so portrait and landscape give the same ratio, then
	/// scales uniformly against 9:16. A 1080x1920 screen gives 1; a 1536x2048 screen gives
	/// 0.75/0.5625 ≈ 1.33.
	/// </summary>
	public void SetupScale() {
		float width = Mathf.Min(Screen.width, Screen.height);
		float height = Mathf.Max(Screen.width, Screen.height);
		float screenRatio = width/height;
		float idealScreenRatio = 3.0f/4.0f;
		float idealScreenRatio2 = 9.0f/16.0f;

		float offset = Mathf.Abs(screenRatio - idealScreenRatio);
		float offset2 = Mathf.Abs(screenRatio - idealScreenRatio2);

		float finalValue = screenRatio/idealScreenRatio2;
		transform.localScale = new Vector3(finalValue, finalValue, 1);
	}


	void OnDestroy() {
		// Releases the slot only if this object holds it, so destroying a duplicate leaves the
		// real instance reachable.
		if(instance == this)
			instance = null;
		if(!initialized)
			return;
		initialized = false;
		buttonList.Clear();
		loadedChapters.Clear();
		visibleChapters.Clear();
		buttonList = null;
		loadedChapters = null;
		visibleChapters = null;
	}

	void Update() { 
	}

	public void Log() {
		Debug.Log("LevelNodesManager");
	}

	/// <summary>
	/// Only the first node for a level is stored and forwarded. A duplicate still goes through the
	/// ray, sync and visibility steps below.
	/// </summary>
	public void AddNode(LevelNode node) { 
		if(!buttonList.ContainsKey(node.Level))
		{
			buttonList.Add(node.Level, node);
			LevelProgressionManager.Instance.AddLevelNode(node);
			WorldMapLevelHandler.Instance.AddLevelNode(node);
		}

		// Applies a ray request that ShowRaysOn made before this node existed; it always uses the
		// LEVEL offset.
		if(node.Level == raysButton)
		{
			SetRaysOnButton(node.gameObject, LevelNode.LevelNodeType.LEVEL);
		}


		if(syncData)
		{
			node.SyncNodeData();
			if(node.Level == lastUnlockedLevel)
			{
				ShowRaysOn(node.Level);
			}
		}

		// Nodes built for a chapter that is already visible appear at once.
		bool visibility = IsNodeVisible(node);
		node.SetVisible(node.Chapter, visibility);
	}

	/// <summary>
	/// The first chapter ever, or any chapter with instantLoad, is marked visible and quick-built.
	/// Later chapters are built normally and are not marked visible here. loadedChapters stops a
	/// chapter from being built twice.
	/// </summary>
	public void CreateChapterNodes(int chapter, bool instantLoad = false) {
		if(chapter < 1)
			return;

		if(loadedChapters.Count == 0 || instantLoad)
		{
			SetChapterVisible(chapter, true);
			if(!loadedChapters.Contains(chapter))
			{
				loadedChapters.Add(chapter);
				nodeCreator.QuickCreateChapterNodes(chapter);
			}
		}
		else
		{
			if(!loadedChapters.Contains(chapter))
			{
				nodeCreator.CreateChapterNodes(chapter);
				loadedChapters.Add(chapter);
			}
		}
	}

	public void ShowRaysOn(int levelNumber) {
		lastUnlockedLevel = levelNumber;

		if(buttonList.ContainsKey(levelNumber))
		{
			SetRaysOnButton(buttonList[levelNumber].gameObject, buttonList[levelNumber].Type);
		}
		else
		{
			raysButton = levelNumber;
		}
	}

	/// <summary>
	/// Places the shared ray effect at the node's local position, lowered for boss and gate nodes,
	/// and clears the pending request.
	/// </summary>
	private void SetRaysOnButton(GameObject nodeObject, LevelNode.LevelNodeType type) 
	{
		if(nodeObject == null)
			return;

		rayEffects.SetActive(true);
		Vector2 position = nodeObject.transform.localPosition;

		if(type == LevelNode.LevelNodeType.BOSS_LEVEL)
			position.y -= 78.0f;
		
		else if(type == LevelNode.LevelNodeType.CHAPTER_GATE)
			position.y -= 58.0f;
		
		rayEffects.transform.localPosition = position;
		rayEffects.layer = WorldMapSetupHandler.WORLD_MAP_LAYER;
		raysButton = 0;
	}

	/// <summary>
	/// Setting syncData first makes nodes that register later sync themselves in AddNode.
	/// </summary>
	public void SyncNodesWithData() {
		syncData = true;
		lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();
		
		if(buttonList.Count > 0)
		{
			foreach(int index in buttonList.Keys)
			{
				buttonList[index].SyncNodeData();
			}
		}
			
		ShowRaysOn(lastUnlockedLevel);
	}

	/// <summary>
	/// Prebuilds the previous chapter when the node index is below 3. Prebuilds the next chapter
	/// when the index is above 18 and the current chapter is below 5. This bypasses loadedChapters.
	/// </summary>
	public void CheckAdjacentChapterLoad(int focusedLevel) {
		int nodeIndex = LevelProgressionManager.Instance.GetNodeIndexWithinChapter(focusedLevel);
		int currChapter = LevelProgressionManager.Instance.GetChapterAtLevel(focusedLevel);

		if(nodeIndex < 3 && currChapter > 1)
		{
			nodeCreator.QuickCreateChapterNodes(currChapter - 1);
		}
		else if(nodeIndex > 18 && currChapter < 5)
		{
			nodeCreator.QuickCreateChapterNodes(currChapter + 1);
		}
	}

	/// <summary>
	/// Returns the live dictionary, so changes made by the caller affect the registry.
	/// </summary>
	public Dictionary<int, LevelNode> GetAllNodes() { 
		return buttonList;
	}

	public LevelNode GetNode(int level) {
		if(buttonList.ContainsKey(level))
		{
			return buttonList[level];
		}
		else
		{
			Debug.LogError("CANNOT FIND NODE: " + level);
		}
		return null;
	}

	/// <summary>
	/// Reads the field rather than Instance, so it does nothing, and creates no manager, when none
	/// exists.
	/// </summary>
	public static void SetChapterVisible(int chapter, bool visibility) {
		if(instance == null)
		{
			return;
		}
		instance.UpdateChpaterVisibility(chapter, visibility);
	}

	public void UpdateChpaterVisibility(int chapter, bool visibility) {
		if(visibility)
		{
			if(!visibleChapters.Contains(chapter))
			{
				visibleChapters.Add(chapter);
				SetNodesVisibility(chapter, true);
			}
		}
		else
		{
			if(visibleChapters.Contains(chapter))
			{
				visibleChapters.Remove(chapter);
				SetNodesVisibility(chapter, false);
			}
		}
	}

	/// <summary>
	/// Passes the chapter to every node rather than filtering by node.Chapter.
	/// </summary>
	private void SetNodesVisibility(int chapter, bool visibility) {
		if(buttonList == null || buttonList.Count == 0)
		{
			return;
		}

		foreach(int level in buttonList.Keys)
		{
			LevelNode node = buttonList[level];
			node.SetVisible(chapter, visibility);
		}
	}

	private bool IsNodeVisible(LevelNode node) { 
		if(visibleChapters == null || visibleChapters.Count == 0)
		{
			return false;
		}

		return visibleChapters.Contains(node.Chapter);
	}

	public Vector3 GetLevelPosition(int levelNumber) {
		Vector3 position = nodeCreator.GetLevelPosition(levelNumber);
		position.x *= transform.localScale.x;
		position.y *= transform.localScale.y;
		return position;
	}

	/// <summary>
	/// The offset is added before scaling: y 200 with scale 1.33 gives (200+100)×1.33 ≈ 400. Only
	/// levels strictly above CHAPTER_BASE_LEVEL get 150.
	/// </summary>
	public Vector3 GetLevelPositionWithOffsets(int levelNumber) {
		Vector3 position = nodeCreator.GetLevelPosition(levelNumber);
		if(levelNumber > CHAPTER_BASE_LEVEL)
		{
			position.y += 150.0f;
		}
		else
		{
			position.y += 100.0f;
		}
		position.x *= transform.localScale.x;
		position.y *= transform.localScale.y;

		return position;
	}
}
