/*
 * Keeps the world map's level buttons, sorted by node type into level, boss and chapter-gate maps
 * keyed by level number, along with each button's display position. It keeps their locked state in
 * step with progression. Nodes arrive through AddLevelNode or SetupNodesFromManager. Setup then
 * adds the transition button, hides and re-shows the buttons, and subscribes UnlockFinishedButtons
 * to progress updates. Other map code reads positions through GetAvatarPositionNode and buttons
 * through GetLevelButtonComponent. Start also begins a repeating message-count refresh when the
 * user is logged in and online.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldMapLevelHandler : MonoBehaviour, IWorldMapElement
{
	public const float POSITION_OFFSET = 110f; // 110
	public const float POSITION_OFFSET_GATE = 140f; // 142
	private const string BOAT_IMAGE_PATH = "Prefabs/WorldMap/boat01";
	
	private Transform levelButtonsPanel;
	/// <summary>
	/// The three typed maps split buttons for lock handling. allButtonListPositions and
	/// allButtonComponents hold every button, including the transition one, under the same level
	/// key, and the position map also serves as the duplicate check.
	/// </summary>
	private Dictionary<int, ILevelButton> levelButtonList = new Dictionary<int, ILevelButton>();
	private Dictionary<int, ILevelButton> bossButtonList = new Dictionary<int, ILevelButton>();
	private Dictionary<int, ILevelButton> chapterGateList = new Dictionary<int, ILevelButton>();
	
	private Dictionary<int, Vector3> allButtonListPositions = new Dictionary<int, Vector3>();
	private Dictionary<int, ILevelButton> allButtonComponents = new Dictionary<int, ILevelButton>();
	
	private const string LEVEL_BUTTON_OBJECT_STRING = "LEVELBUTTON_";
	private const string CHAPTER_GATE_OBJECT_STRING = "CHAPTERGATE_";
	private const string BOSS_BUTTON_OBJECT_STRING = "BOSSBUTTON_";
	private const string TRANSITION_BUTTON_OBJECT_STRING = "TRANSITIONBUTTON_";
	
	[SerializeField] private TransitionButton transitionButton;
	private bool boatButtonLoaded;
	
	/// <summary>
	/// Seconds between message-counter refresh posts.
	/// </summary>
	private float messageNotiRefreshTime = 20.0f;
	
	
	private static WorldMapLevelHandler sharedInstance = null;
	public static WorldMapLevelHandler Instance { get { return sharedInstance; } }
	
	void Awake()
	{
		sharedInstance = this;
		levelButtonList.Clear();
		bossButtonList.Clear();
		chapterGateList.Clear();
		allButtonListPositions.Clear();
		allButtonComponents.Clear();
		
		// The artist scene stops this component from updating, but it still registers with the
		// visitor below.
		if(Application.loadedLevelName == "ArtistWorldMap")
		{
			// don't execute if running artist
			this.enabled = false;
		}
		
		// Register this element to let WorldMapElementVisitor to call this object to execute it's initialization functions
		WorldMapElementVisitor.Instance.RegisterElement(WorldMapLoader.LoadingState.INITIALIZE_LEVEL_NODES, this);
	}
	
	// Use this for initialization
	void Start ()
	{
		LevelDataHolder.Instance.PopulateDetailedObjectivesData();
		SoundManager.Instance.PlayBGM("bgm_adventure", true);
		
		// message count update
		if(NetworkChecker.Instance != null)
		{
			// The check is asynchronous. The refresh loop starts only inside the callback, and
			// only when the user is logged in and the status is Connected.
			NetworkChecker.Instance.CheckConnectivity((status) => 
			{
				if(PPLSDK.IsLoggedIn && status == InternetStatus.Connected)
				{
					// The loop runs on the LoadSemaphore host, so it lives as long as that object,
					// not this one.
					LoadSemaphore.StartCoroutineFunction(UpdateMessageNotification(messageNotiRefreshTime));
				}
			});
		}
		else
		{
			Debug.LogWarning("NetworkChecker is null");
		}
	}
	
	public void Setup()
	{
		// The transition button is registered before InitializeLevelButtons, so it is hidden and
		// shown along with the other level buttons.
		SetupTransitionButton();
		InitializeLevelButtons();
		
		// When the progression changes, we must update the states of the buttons
		EventBroadcaster.Instance.AddObserver(EventNames.ON_UPDATED_LEVEL_PROGRESS_EVENT, UnlockFinishedButtons);
		
		if(AnalyticsManager.IsReleaseBuild)
		{
			// DNC first map screen intro
			AnalyticsManager.Instance.GetAnalytics().PELRODORFirstMapIntro();
		}
	}
	
	void OnDestroy()
	{
		EventBroadcaster.Instance.RemoveObserver(EventNames.ON_UPDATED_LEVEL_PROGRESS_EVENT);
		levelButtonList.Clear();
		chapterGateList.Clear();
		bossButtonList.Clear();
		// Clearing this makes Instance return null once this map object is destroyed.
		sharedInstance = null;
	}
	
	
	/// <summary>
	/// Posts one counter update at once, waits, then starts a fresh copy of itself on the
	/// LoadSemaphore host. It repeats every time seconds with no exit condition.
	/// </summary>
	IEnumerator UpdateMessageNotification(float time)
	{
		EventBroadcaster.Instance.PostEvent(EventNames.ON_UPDATE_MESSAGE_COUNTER);
		Debug.LogWarning("UpdateMessageNotification");
		yield return new WaitForSeconds(time);		
		LoadSemaphore.StartCoroutineFunction(UpdateMessageNotification(time));
	}
		
	
	private void InitializeLevelButtons()
	{
		// count only advances in the gate loop. Every level and boss button therefore receives 1
		// as its first argument, while gates receive 1, 2, 3 and so on in dictionary enumeration
		// order.
		int count = 1;
		
		// Hide all buttons
		HideAllWorldButtons();
		
		if(levelButtonList.Count > 0)
		{
			// Get all active the levels (need to query the completion of a level in this phase)
			foreach(KeyValuePair<int, ILevelButton> buttons in levelButtonList)
			{
				ILevelButton handler = buttons.Value;
				handler.Show();
				handler.SetLevelToPlay(count, buttons.Key);
			}
		}
				
		// Boss buttons are not hidden by HideAllWorldButtons; they are only shown here.
		if(bossButtonList.Count > 0)
		{
			foreach(KeyValuePair<int, ILevelButton> buttons in bossButtonList)
			{
				ILevelButton handler = buttons.Value;
				handler.Show();
				handler.SetLevelToPlay(count, buttons.Key);
			}
		}
		
		if(chapterGateList.Count > 0)
		{
			foreach(KeyValuePair<int, ILevelButton> buttons in chapterGateList)
			{
				ILevelButton handler = buttons.Value;
				handler.Show();
				handler.SetLevelToPlay(count, buttons.Key);
				++count;
			}
		}
	}
	
	/// <summary>
	/// Runs on every ON_UPDATED_LEVEL_PROGRESS_EVENT once Setup has subscribed it. Each button is
	/// locked first and unlocked only if progression allows it, so a button whose level is no
	/// longer unlocked ends up locked.
	/// </summary>
	public void UnlockFinishedButtons()
	{
		int count = 1;
		
		// Unlock all accessible up to the current level
		foreach(KeyValuePair<int, ILevelButton> buttons in levelButtonList)
		{
			ILevelButton lButton = buttons.Value;
			lButton.Lock();
			
			if(LevelProgressionManager.Instance.IsLevelUnlocked(buttons.Key))
			{
				lButton.Unlock();
			}
		}
		
		// Unlock all accessible up to the current level
		foreach(KeyValuePair<int, ILevelButton> buttons in bossButtonList)
		{
			ILevelButton handler = buttons.Value;
			handler.Lock();
			
			// A completed boss is marked complete and left locked rather than unlocked. The cast
			// needs every boss entry to be a BossButton, or it throws InvalidCastException.
			if(LevelProgressionManager.Instance.IsLevelCompleted(buttons.Key))
			{
				BossButton boss = (BossButton) handler;
				boss.MarkComplete();
			}
			else if(LevelProgressionManager.Instance.IsLevelUnlocked(buttons.Key))
			{
				handler.Unlock();
			}
		}
		
		// Unlock all accessible up to the current level
		foreach(KeyValuePair<int, ILevelButton> buttons in chapterGateList)
		{
			ILevelButton handler = buttons.Value;
			handler.Lock();
			
			if(LevelProgressionManager.Instance.IsLevelUnlocked(buttons.Key))
			{
				handler.Unlock();
			}
			++count;
		}
	}
	
	public Vector3 GetAvatarPositionNode(int levelNum)
	{
		Vector3 pos = LevelNodesManager.Instance.GetLevelPosition(levelNum);
		
		// Level numbers from 10000 up get the gate offset of 140 instead of 110. For example, a
		// node at y 500 gives 640 for level 10000 and 610 for level 5.
		if(levelNum >= 10000)
		{
			pos.y += POSITION_OFFSET_GATE;
		}
		else
		{
			pos.y += POSITION_OFFSET;
		}
		
		Vector3 parentScale = LevelNodesManager.Instance.transform.localScale;
		
		return pos;
	}
	
	public ILevelButton GetLevelButtonComponent(int levelNum)
	{
		// Numbers below 1 map to level 1, which must be registered or the dictionary lookup
		// throws.
		if(levelNum < 1)
		{
			return allButtonComponents[1];
		}
		
		// The lookup checks the position map but reads the component map. Both are filled
		// together, so they share the same keys.
		if(allButtonListPositions.ContainsKey(levelNum))
		{
			return allButtonComponents[levelNum];
		}
		
		Debug.LogWarning("Level " + levelNum  + " button object not found!");
		// A missing level falls back one number at a time, with a warning each step. With levels 1
		// to 5 registered, asking for 7 warns for 7 and 6 and returns level 5's button.
		return GetLevelButtonComponent(levelNum - 1);
	}
	
	public void SetupNodesFromManager()
	{
		Dictionary<int, LevelNode> allNodes = LevelNodesManager.Instance.GetAllNodes();
		
		foreach(int key in allNodes.Keys)
		{
			LevelNode node = allNodes[key];
			AddLevelNode(node);
		}
	}
	
	public void AddLevelNode(LevelNode node)
	{
		int nodeLevel = node.Level;
		
		// A level already registered, whether by an earlier call or by the transition button, is
		// skipped, so repeating SetupNodesFromManager adds nothing new.
		if(allButtonListPositions.ContainsKey(nodeLevel))
		{
			// Already added
			return;
		}
		
		// Level and boss nodes get the 110 offset and gates get 140. A node of any other type also
		// gets 110 but appears only in the two all-button maps.
		float btnYAdjust = POSITION_OFFSET;
		
		if(node.Type == LevelNode.LevelNodeType.LEVEL)
		{
			levelButtonList.Add(nodeLevel, node.GetLevelButton());
		}
		else if(node.Type == LevelNode.LevelNodeType.BOSS_LEVEL)
		{
			bossButtonList.Add(nodeLevel, node.GetLevelButton());
			btnYAdjust = POSITION_OFFSET;
		}
		else if(node.Type == LevelNode.LevelNodeType.CHAPTER_GATE)
		{
			chapterGateList.Add(nodeLevel, node.GetLevelButton());
			btnYAdjust = POSITION_OFFSET_GATE;
		}
		
		Vector3 nodePos = node.transform.localPosition;
		nodePos.y += btnYAdjust;
		
		allButtonListPositions.Add(nodeLevel, nodePos);
		allButtonComponents.Add(nodeLevel, node.GetLevelButton());
	}
	
	private void SetupTransitionButton()
	{
		if(transitionButton != null)
		{
			if(!boatButtonLoaded)
			{
				// attach boat to the button
				GameObject boatImage = Instantiate(Resources.Load(BOAT_IMAGE_PATH)) as GameObject;
			
				if(boatImage != null)
				{
					// The boat is parented under the button's first child, centred, at unit scale.
					Transform buttonTransform = transitionButton.transform.GetChild(0);
					boatImage.transform.parent = buttonTransform;
					boatImage.transform.localPosition = Vector3.zero;
					boatImage.transform.localScale = Vector3.one;
				}
			}
			
			ILevelButton lButton = transitionButton as ILevelButton;
			// Dictionary.Add throws on a key already present. This must therefore run once per
			// handler, and before any node with the transition button's level is added.
			levelButtonList.Add(transitionButton.GetLevelToPlay(), lButton);
			LevelProgressionManager.Instance.AddLevelNode(transitionButton.GetLevelToPlay(), false, true);
			
			Vector3 newBtnPos = transitionButton.transform.localPosition;
			// The transition button is placed 150 above its own position, unlike the 110 or 140
			// used for nodes.
			newBtnPos.y += 150.0f;
			
			allButtonListPositions.Add(transitionButton.GetLevelToPlay(), newBtnPos);
			allButtonComponents.Add(transitionButton.GetLevelToPlay(), lButton);
		}
	}
	
	private void HideAllWorldButtons()
	{
		if(levelButtonList.Count > 0)
		{
			// Get all active the levels (need to query the completion of a level in this phase)
			foreach(KeyValuePair<int, ILevelButton> buttons in levelButtonList)
			{
				ILevelButton handler = buttons.Value;
				handler.Hide();
			}
		}
		
		if(chapterGateList.Count > 0)
		{
			foreach(KeyValuePair<int, ILevelButton> buttons in chapterGateList)
			{
				ILevelButton handler = buttons.Value;
				handler.Hide();
			}
		}
	}
}
