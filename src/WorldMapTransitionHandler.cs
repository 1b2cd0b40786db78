/*
 * Runs the world-map arrival sequence. After ManualStart prepares progression, nodes and the
 * character, it either places the character on the current level at once, or plays a level
 * transition after a delay, followed by an unlock effect and then a UI command. animationType
 * tracks the stage: Update drives the transition only in LEVEL_TRANSITION, FinishLevelTransition
 * moves to UNLOCK_NODE, and FinishUnlockNode returns to NONE and posts ON_PLAYER_TRANSITION_END.
 * Transitions, unlock actions and UI commands come from TransitionRepository, keyed by the current
 * level.
 */
using UnityEngine;
using System.Collections;

public class WorldMapTransitionHandler : MonoBehaviour
{
	
	public enum AnimationType
	{
		NONE,
		LEVEL_TRANSITION,
		UNLOCK_NODE
	}
	
	private const string CHARACTER_PANEL_PATH = "Prefabs/WorldMap/CharacterPanel";
	
	/// <summary>
	/// Seconds between setting up the transition and letting Update drive it.
	/// </summary>
	[SerializeField] private float animateDelayTime = 1.0f;
	
	[SerializeField] private WorldMapLevelHandler worldMapLevelHandler;
	[SerializeField] private GameObject character;
	private Vector3 parentScale = Vector3.one;
	
	private WorldMapTransitionHandler.AnimationType animationType;
	
	private ITransition currentTransition;
	private IUnlockAction currentUnlockAction;
	private UICommand currentUICommand;
	
	private static WorldMapTransitionHandler sharedInstance = null;
	public static WorldMapTransitionHandler Instance
	{
		get
		{
			return sharedInstance;
		}
	}
	
	void Awake()
	{
		if(Application.loadedLevelName == "ArtistWorldMap")
		{
			// don't execute if running artist
			this.enabled = false;
		}
		
		sharedInstance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	
	private GameObject CharacaterObject
	{
		get
		{
			// With no character assigned, the panel prefab is created under this object and its
			// first child becomes the character, so later reads reuse it.
			if(character == null)
			{
				GameObject charObj = Instantiate(Resources.Load(CHARACTER_PANEL_PATH)) as GameObject;
				charObj.transform.parent = transform;
				charObj.transform.localScale = Vector3.one;
				charObj.transform.localPosition = Vector3.zero;
				character = charObj.transform.GetChild(0).gameObject;
			}
			
			return character;
		}
	}
	
	public UITexture GetCharacterTexture()
	{
		return CharacaterObject.GetComponentInChildren<UITexture>();
	}
	
	
	// Start by Map builder
	public void ManualStart()
	{
		// Progression is refreshed first so the level and chapter read below are current.
		LevelProgressionUpdater.RefreshProgressionState();
		// The parent scale is stored before any transition reads character positions, because
		// WorldMapPositionHolder divides them by it.
		parentScale = transform.parent.localScale;
		WorldMapPositionHolder.Instance.SetCharacterPositionScale(parentScale);
		
		// Setup the player momentarily
		int endLevel = LevelProgressionManager.Instance.GetCurrentLevel();
		int chapter = LevelProgressionManager.Instance.GetChapterAtLevel(endLevel);
		LevelNodesManager.Instance.CreateChapterNodes(chapter, true);
		// Posting this lets subscribers such as WorldMapLevelHandler.UnlockFinishedButtons update
		// button states for the newly created chapter nodes.
		EventBroadcaster.Instance.PostEvent(EventNames.ON_UPDATED_LEVEL_PROGRESS_EVENT);
		
		CamUtils.Setup();
		TransitionRepository.Initialize(CharacaterObject, worldMapLevelHandler);
		
		animationType = WorldMapTransitionHandler.AnimationType.NONE;
		
		// When progression does not point to the current level, the animated path runs in
		// DelayStart. Otherwise the transition is initialized and finished at once, so the
		// character lands on the current level with no animation.
		if(!LevelProgressionManager.Instance.ShouldPointToCurrent())
		{
			StartCoroutine(DelayStart());
		}
		else
		{		
			currentTransition = TransitionRepository.Instance.GetLevelTransitionBehavior(endLevel);
			currentTransition.Initialize();
			currentTransition.Finish();
			
			LevelNode lNode = LevelNodesManager.Instance.GetNode(endLevel);
			if(lNode != null)
			{
				lNode.SetUnlockState(true);
			}
			
			animationType = WorldMapTransitionHandler.AnimationType.NONE;
			
			EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_TRANSITION_END);
			
			WorldMapScroller.Instance.UnrestrictMapMovement();
		}
		
		// This runs on both paths. On the animated path it runs before the transition starts,
		// because DelayStart yields a frame first.
		LevelProgressionManager.Instance.ReportCheckedPointerFinished();
	}
	
	
	// Update is called once per frame, this is in charged of transition coloring
	void Update()
	{
		// F1 marks the current level completed and reloads the map scene, and on that frame no
		// transition update runs.
		if(Input.GetKeyDown(KeyCode.F1))
		{
			
			LevelProgressionManager.Instance.ReportLevelCompleted();
			LoadingManager.LoadScene("LevelWorldMap");
		}
		else
		{
			switch(animationType)
			{
			
				case WorldMapTransitionHandler.AnimationType.LEVEL_TRANSITION:
					
					currentTransition.TransitionUpdate();
				
					break;
			}
		}
	}
	
	public void FinishLevelTransition()
	{
		currentTransition.Finish();
		SoundManager.Instance.PlaySFX("level_unlocked", 1.25f);
		
		// The unlock action is chosen by the current level, and its SignalUnlock coroutine runs on
		// this component.
		currentUnlockAction = TransitionRepository.Instance.GetUnlockAction(LevelProgressionManager.Instance.GetCurrentLevel());
		currentUnlockAction.Initialize();
		
		animationType = WorldMapTransitionHandler.AnimationType.UNLOCK_NODE;
		StartCoroutine(currentUnlockAction.SignalUnlock());
	}
	
	public void FinishUnlockNode()
	{
		currentUnlockAction.Finish();
		
		animationType = WorldMapTransitionHandler.AnimationType.NONE;
		
		// The UI command is also chosen by the current level.
		currentUICommand = TransitionRepository.Instance.GetUICommand(LevelProgressionManager.Instance.GetCurrentLevel());
		currentUICommand.ShowUI(); // animate
		
		EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_TRANSITION_END);
		
		if(AnalyticsManager.IsReleaseBuild)
		{
			// DNC_win_map_2_X where X (number 1-32)
			AnalyticsManager.Instance.GetAnalytics().PELRODORMapToLevel(LevelProgressionManager.Instance.GetLastUnlockedLevel());
		}
	}
	
	
	private IEnumerator DelayStart()
	{
		// Waiting one frame lets ManualStart return before the transition begins.
		yield return null;
		
		EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_TRANSITION_START);
		// Map scrolling stays restricted from here on; in this class only the immediate path in
		// ManualStart lifts the restriction.
		WorldMapScroller.Instance.RestrictMapMovement();
		
		int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
		int chapter = LevelProgressionManager.Instance.GetChapterAtLevel(currentLevel);
		LevelNodesManager.Instance.ShowRaysOn(currentLevel);
		
		Debug.Log("DelayStart currentLevel " + currentLevel);
		
		currentTransition = TransitionRepository.Instance.GetLevelTransitionBehavior(currentLevel);
		currentTransition.Initialize();
		
		yield return new WaitForSeconds(animateDelayTime);
		
		// From now on Update calls TransitionUpdate every frame until FinishLevelTransition
		// changes the stage.
		animationType = WorldMapTransitionHandler.AnimationType.LEVEL_TRANSITION;
	}
}
