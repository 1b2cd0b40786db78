using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LandaRen;
using GravityCore;
using GravityBombs;

/*
 * This script controls the bombs' creation, explosion and
 * initial placements. 
 */
public class GravityBombHandler : MonoBehaviour 
{
	private const float CREATE_BOMB_DELAY = 0.5f;
	private const float FILL_LEVEL_DELAY  = 0.5f;
	private const float TRIGGER_BOMB_DELAY = 1.0f;
	private const float POST_BOMBSFINISHED_DELAY = 1.3f;

	[SerializeField]
	private GameObject referenceBomb;
	[SerializeField]
	private GameObject[] referenceBombs;
	[SerializeField]
	private HintHandler hintHandler;
	[SerializeField]
	private bool limitMoveCompensation;
	[SerializeField]
	private bool playIdleSFX;


	private int bombCounter;
	private int bombTriggeredCounter;

	private int currentLevel;

    private static bool bombTriggerPress = false;
    private static bool bombTriggerNeedsMoves = false;

	private List<GravityBomb> activeBombs;

	// variables for ending
	private bool endingTrigger;
	private CountdownTimer endingTimer;
	private int movesLeft;
	private bool creatingMoveBombs;
	private bool endTriggered;
	private bool isLevelPass;

	public static bool bombCollect = false;

	// Idle Bomb related
	private bool allowBombIdle = false; //determine if it is allowed to see the animation
	private bool isBombIdle = false; //determine if it is seeing the animation
	[SerializeField] private float idleTimer = 0f; //to check the remaining time
	private float MAX_TIMER; //to initate the remaining time

	// For idle SFX
	private bool isWhirlwindActive;
	private bool isLimestoneActive;
	private bool isMagicDustActive;

	// For moves compensation bomb creation
	private Vector3 uiMovesPosition;

	private Dictionary<BombHandlerStateType, BombHandlerState> bhStates;
	private BombHandlerStateType currentState;

	private GravityBombHintHandler bombHintHandler;

	private bool prelevelBombSetup;
	
	public bool IsLevelPass
	{
		get{ return isLevelPass;}
		set{isLevelPass = value;}
	}

	public float ShowResultDelay
	{
		get { return showResultDelay; }
		set { showResultDelay = value; }
	}

	public bool IsWhirlwindActive 
	{
		get { return isWhirlwindActive; }
		set { isWhirlwindActive = value; }
	}

	public bool IsLimestoneActive
	{
		get { return isLimestoneActive; }
		set { isLimestoneActive = value; }
	}

	public bool IsMagicDustActive
	{
		get { return isMagicDustActive; }
		set { isMagicDustActive = value; }
	}

	private int areaCubeCount = 6;
	private int lineCubeCount = 7;
	private int colorCubeCount = 8;
	private int doubleAreaCubeCount = 8;

	private int areaBombMinLevel = 3;
	private int lineBombMinLevel = 9;
	private int colorBombMinLevel = 11;
	private int doubleAreaBombMinLevel = 10;

	[SerializeField] private int moveComensationMax = 3;
	private const string FREE_PRELEVEL_BOOSTER_ACQUIRED_STRING = "FREE_PRELEVEL_BOOSTER_ACQUIRED";

	private bool allowMoveBombs = true;
	private float showResultDelay = 1.0f;

	// Main awake calls
    void Awake()
	{
		areaCubeCount = GameConstants.Instance.Get<int>("BOMB_CUBECOUNT_AREA");
		lineCubeCount = GameConstants.Instance.Get<int>("BOMB_CUBECOUNT_LINE");
		colorCubeCount = GameConstants.Instance.Get<int>("BOMB_CUBECOUNT_COLOR");
		doubleAreaCubeCount = GameConstants.Instance.Get<int>("BOMB_CUBECOUNT_DOUBLEAREA");

		areaBombMinLevel = GameConstants.Instance.Get<int>("BOMB_MINLEVEL_AREA");
		lineBombMinLevel = GameConstants.Instance.Get<int>("BOMB_MINLEVEL_LINE");
		colorBombMinLevel = GameConstants.Instance.Get<int>("BOMB_MINLEVEL_COLOR");
		doubleAreaBombMinLevel = GameConstants.Instance.Get<int>("BOMB_MINLEVEL_DOUBLEAREA");

		GravityInGame.GamePlayVariables.BombCubeRequirements[0] = areaCubeCount;
		GravityInGame.GamePlayVariables.BombCubeRequirements[1] = lineCubeCount;
		GravityInGame.GamePlayVariables.BombCubeRequirements[2] = colorCubeCount;
		GravityInGame.GamePlayVariables.BombCubeRequirements[3] = 99;
		GravityInGame.GamePlayVariables.BombCubeRequirements[4] = doubleAreaCubeCount;

		GravityInGame.GamePlayVariables.BombLevelRequirements[0] = areaBombMinLevel;
		GravityInGame.GamePlayVariables.BombLevelRequirements[1] = lineBombMinLevel;
		GravityInGame.GamePlayVariables.BombLevelRequirements[2] = colorBombMinLevel;
		GravityInGame.GamePlayVariables.BombLevelRequirements[3] = 999;
		GravityInGame.GamePlayVariables.BombLevelRequirements[4] = doubleAreaBombMinLevel;

        activeBombs = new List<GravityBomb>();
		endingTimer = gameObject.GetComponent<CountdownTimer>();
		endTriggered = false;
		bombTriggerPress = false;
		bombTriggerNeedsMoves = false;

		idleTimer = GameConstants.Instance.Get<float>("BOMB_IDLE_TIME");
		MAX_TIMER = GameConstants.Instance.Get<float>("BOMB_IDLE_TIME");

		EventBroadcaster.Instance.AddObserver(EventNames.ON_PAUSESTATE_START, GamePaused);
		EventBroadcaster.Instance.AddObserver(EventNames.ON_PAUSESTATE_STOPPED, GameResumed);
		prelevelBombSetup = false;

		
	    EventBroadcaster.Instance.AddObserver(EventNames.ON_INGAME_FIRST_CUBE_DROP, GameStarted);

		EventBroadcaster.Instance.AddObserver(EventNames.TRIGGER_GACHA_AREABOMB, GachaBombTriggered);
		EventBroadcaster.Instance.AddObserver(EventNames.TRIGGER_GACHA_VERTICALBOMB, GachaBombTriggered);
		EventBroadcaster.Instance.AddObserver(EventNames.TRIGGER_GACHA_HORIZONTALBOMB, GachaBombTriggered);
		
		EventBroadcaster.Instance.AddObserver(EventNames.INGAME_TRIGGER_ALLOWBOMB_IDLE, AllowBombIdle);
		EventBroadcaster.Instance.AddObserver(EventNames.INGAME_TRIGGER_DISALLOWBOMB_IDLE, DisallowBombIdle);
		EventBroadcaster.Instance.AddObserver(EventNames.ON_PAUSE_BOMB_SFX, StopSFXForPause);
		EventBroadcaster.Instance.AddObserver(EventNames.ON_UNPAUSE_BOMB_SFX, PlaySfXForUnpause);

		EventBroadcaster.Instance.AddObserver(EventNames.INGAME_TRIGGER_SCROLLING, BackgroundScrollStarted);

		// Setup states
		bhStates = new Dictionary<BombHandlerStateType, BombHandlerState>();
		bhStates.Add(BombHandlerStateType.PRE_GAME,new BombHandlerStatePreGame());
		bhStates.Add(BombHandlerStateType.IN_GAME,new BombHandlerStateInGame());
		bhStates.Add(BombHandlerStateType.POST_GAME,new BombHandlerStatePostGame());
		bhStates.Add(BombHandlerStateType.END,new BombHandlerStateEnd());
		currentState = BombHandlerStateType.PRE_GAME;

		bombHintHandler = new GravityBombHintHandler();
        
    }

    // Use this for initialization
    void Start()
	{
		bombCounter = 0;
		bombTriggeredCounter = 0;
		currentLevel = 1;
	}
	
	// Update is called once per frame
	void Update()
	{
		bhStates[currentState].Update(this);
	}

    void OnDestroy()
    {
        EventBroadcaster.Instance.RemoveObserver(EventNames.ON_PAUSESTATE_START);
        EventBroadcaster.Instance.RemoveObserver(EventNames.ON_PAUSESTATE_STOPPED);

        EventBroadcaster.Instance.RemoveObserver(EventNames.ON_INGAME_FIRST_CUBE_DROP);

		EventBroadcaster.Instance.RemoveObserver(EventNames.TRIGGER_GACHA_AREABOMB);
		EventBroadcaster.Instance.RemoveObserver(EventNames.TRIGGER_GACHA_VERTICALBOMB);
		EventBroadcaster.Instance.RemoveObserver(EventNames.TRIGGER_GACHA_HORIZONTALBOMB);

		EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_TRIGGER_ALLOWBOMB_IDLE);
		EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_TRIGGER_DISALLOWBOMB_IDLE);
		EventBroadcaster.Instance.RemoveObserver(EventNames.ON_PAUSE_BOMB_SFX);
		EventBroadcaster.Instance.RemoveObserver(EventNames.ON_UNPAUSE_BOMB_SFX);

		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.INGAME_TRIGGER_SCROLLING, BackgroundScrollStarted);
	}

    public void GameStarted()
    {
		if(prelevelBombSetup){
			return;
		}
		prelevelBombSetup = true;

		// Process Ingame Boosters here
		List<GravityCore.BoosterData> ingameBoosters = GravityInventory.Instance.GetPreLevelBoosters();
		for(int i = 0; i < ingameBoosters.Count; i++){
			GravityCore.BoosterData bData = ingameBoosters[i];
			if(bData.effectType != (int)GravityCore.BoosterEffectType.AREA){
				Debug.LogError("NO Code for pre level booster: "+((GravityCore.BoosterEffectType)bData.effectType));
				continue;
			}
			CreateBombWithPrelevelBooster(bData);
			GamePlayMetrics.Instance.LogBoosterUsed();
			Debug.Log("Creating bomb with: "+bData.name+", "+bData.GetAmount());
		}

		bool uncheck = PersistentStorage.GetInt("tutorialPreBoosterUncheck") == 1;
		if(uncheck){
			PlayerInventory.ActivateBooster("PreLevelBoosterWhirlwind", false);
			PlayerInventory.ActivateBooster("PreLevelBoosterLimestone", false);
			PlayerInventory.ActivateBooster("PreLevelBoosterMagicDust", false);
			PersistentStorage.SetInt("tutorialPreBoosterUncheck", 0);
        }

		SetState(BombHandlerStateType.IN_GAME);
    }

    public void SetState(BombHandlerStateType newState)
    {
        if (currentState == newState)
            return;

        bhStates[currentState].End(this);
        currentState = newState;
        bhStates[currentState].Start(this);
    }

    public BombHandlerStateType GetState()
    {
        return currentState;
    }

	public static bool BombTriggerPress
	{
		get
		{
			return bombTriggerPress;
		}
		set
		{
			bombTriggerPress = value;
		}
	}

	public static bool BombTriggerNeedsMoves
	{
		get
		{
			return bombTriggerNeedsMoves;
		}
		set 
		{
			bombTriggerNeedsMoves = value;
		}
	}
	
	public void SetLevel(int level)
	{
		currentLevel = level;
		int nonCompenseLevel = GameConstants.Instance.Get<int>("TUTORIAL_UIADJUSTED_LEVEL");
		this.allowMoveBombs = currentLevel > nonCompenseLevel;
	}

	public GravityBombHintHandler GetBombHintHandler()
	{
		return bombHintHandler;
	}

	public int GetBombCubeRequirement(BombType btype)
	{
		int cubeCount = 5;
		if(btype == BombType.AREA_BOMB){
			cubeCount = areaCubeCount;
		}else if(btype == BombType.LINE_BOMB){
			cubeCount = lineCubeCount;
		}else if(btype == BombType.COLOR_BOMB){
			cubeCount = colorCubeCount;
		}else if(btype == BombType.DOUBLE_AREA_BOMB){
			cubeCount = doubleAreaCubeCount;
		}
		return cubeCount;
	}

	public bool AllowBombCreation(int tileCount, int btype)
	{
		if(btype < 0 || btype > 2){
			return false;
		}
		return tileCount >= GetBombCubeRequirement((BombType)btype);
	}

	// This is an optional call.
	public bool AllowBomb(int tileCount)
	{
		int level = GravityInGame.GamePlayVariables.Level;
		
		if(tileCount >= colorCubeCount && level >= colorBombMinLevel)
		{
			return true;
		}
		
		if(tileCount >= lineCubeCount && level >= lineBombMinLevel)
		{
			return true;
		}
		
		if(tileCount >= areaCubeCount && level >= areaBombMinLevel)
		{
			return true;
		}
		
		return false;
	}

	public bool CheckBombRequirements(int tileCount, int bombCountRequired, int requiredLevel)
	{
		if(tileCount >= bombCountRequired && currentLevel >= requiredLevel)
		{
			return true;
		}

		return false;
	}

	public bool CheckForCompensation(int requiredLevel)
	{
		if( currentLevel >= requiredLevel )
		{
			return true;
		}
		
		return false;
	}
	
	public bool CreateBombAt(Vector3 elementPos, int tileCount, TileType tileType, bool isHorizontal)
	{
		BombType btype = BombType.COLOR_BOMB;
		bool createBomb = false;
		string scoreKey = "cubeScore";

		if (CheckBombRequirements(tileCount, colorCubeCount, colorBombMinLevel))
		{
			btype = BombType.COLOR_BOMB;
			createBomb = true;
			scoreKey = "colorBombScore";
		}
		else if (CheckBombRequirements(tileCount, doubleAreaCubeCount, doubleAreaBombMinLevel))
		{
			btype = BombType.DOUBLE_AREA_BOMB;
			createBomb = true;
			scoreKey = "doubleBombScore";
		}
		else if (CheckBombRequirements(tileCount, lineCubeCount, lineBombMinLevel))
		{
			btype = BombType.LINE_BOMB;
			createBomb = true;
			scoreKey = "lineBombScore";
		}
		else if (CheckBombRequirements(tileCount, areaCubeCount, areaBombMinLevel))
		{
			btype = BombType.AREA_BOMB;
			createBomb = true;
			scoreKey = "areaBombScore";
		}
		
		if(!createBomb){
			return false;
		}
		
		CreateBomb(elementPos, tileType, btype, isHorizontal);

		int score = GravityScoreData.Instance.GetScore (scoreKey);
		elementPos.x += 0.7f;
		GamePlayMetrics.Instance.AddExtraScore (score, elementPos);

        SoundManager.Instance.PlaySFX("spawn_bomb");
		
		return true;
	}
	
	public GravityBomb CreateBomb(Vector3 elementPos, TileType tileType, BombType btype, bool isHorizontal)
	{
		int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
		if(PlayerInventory.IsBombFirstCreatedOnLevel(btype, currentLevel)){
		}

		GameObject ref_bomb = referenceBomb;
		if((int)btype < referenceBombs.Length){
			ref_bomb = referenceBombs[(int)btype];
		}

		GameObject goBomb = Instantiate(ref_bomb) as GameObject;
		goBomb.transform.parent = ref_bomb.transform.parent;
		goBomb.transform.localScale = ref_bomb.transform.localScale;
		goBomb.transform.localPosition = elementPos;
		goBomb.SetActive(true);
		goBomb.name = "bomb_" + bombCounter;
		bombCounter++;
		
		GravityBomb gBomb = goBomb.GetComponent<GravityBomb>();

		ProcessCreateBombTutorial(gBomb, ref btype, tileType);
		
		TileData tileData = TileDataHandler.Instance.GetData(tileType);
		gBomb.HorizontalBomb = isHorizontal;
		gBomb.SetTileData(tileData, btype);
		gBomb.TileSpriteRenderer.sprite = tileData.bombSprite;
		
		activeBombs.Add(gBomb);

		if(playIdleSFX){
			if(btype == BombType.AREA_BOMB || btype == BombType.DOUBLE_AREA_BOMB){
				if(!GamePlayManager.Instance.IsAreaSFXPlaying){
					isWhirlwindActive = true;
					PlaySFX();
				}
			}else if(btype == BombType.LINE_BOMB || btype == BombType.CROSS_BOMB){
				if(!GamePlayManager.Instance.IsLineSFXPlaying){
					isLimestoneActive = true;
					PlaySFX();
				}
			}else if(btype == BombType.COLOR_BOMB){
				if(!GamePlayManager.Instance.IsColorSFXPlaying){
					isMagicDustActive = true;
					PlaySFX();
				}
			}
		}
		
		hintHandler.AddToAllElementList(gBomb);
		GamePlayMetrics.Instance.LogBombCreated(btype);

		return gBomb;
	}

	public void ProcessCreateBombTutorial(GravityBomb gBomb, ref BombType btype, TileType tiletype)
	{
		if(LandaRen.TutorialHandler.Instance.IsTutorialBoosterActive()){
			// do nothing
			return;
		}

		// Tutorial Handling.
		if(bombCounter == 1 || (bombCounter <= 2 && btype == BombType.LINE_BOMB)){
			// Hijacking Missing bomb type...
			int expectedBombType = LandaRen.TutorialHandler.Instance.GetExpectedBombType();
			if(expectedBombType >= 0){
				btype = (BombType)expectedBombType;
				gBomb.isTutorialObject = true;
				gBomb.tutorialTag = TutorialHandler.Instance.TagFocused;
				gBomb.tutorialHandIndex = 1;

				Parameters tutorialParams = new Parameters();
				if(btype == BombType.AREA_BOMB){
					tutorialParams.PutExtra("event", 2);
				}else if(btype == BombType.LINE_BOMB){
					tutorialParams.PutExtra("event", 3);
				}else if(btype == BombType.COLOR_BOMB){
					tutorialParams.PutExtra("event", 4);
				}else if(btype == BombType.DOUBLE_AREA_BOMB){
					tutorialParams.PutExtra("event", 16);
				}

				tutorialParams.PutExtra("amount", 1);
				tutorialParams.PutExtra("positionX", gBomb.transform.position.x);
				tutorialParams.PutExtra("positionY", gBomb.transform.position.y);
				tutorialParams.PutExtra("tiletype", (int)tiletype);
				tutorialParams.PutObjectExtra("object", gBomb.transform.gameObject);
				EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_EVENT, tutorialParams);
			}
		}
	}

	public void CreateBombWithPrelevelBooster(BoosterData bData)
	{
		Debug.Log("CreateBombWithPrelevelBooster: "+bData.ingameName);
		string prelevelBooster = bData.name.ToLower();
		int prelevelBoosterAmount = bData.GetAmount();

		BombType btype = BombType.AREA_BOMB;
		if(prelevelBooster == "PreLevelBoosterLimestone".ToLower())
		{
			btype = BombType.CROSS_BOMB;
		}else if(prelevelBooster == "PreLevelBoosterMagicDust".ToLower())
		{
			btype = BombType.COLOR_BOMB;
		}
		
		for(int i = 0; i < prelevelBoosterAmount; ++i)
		{
			GravityTile usedTile = GravityTileUtils.GetRandomFreeTile();
			if( usedTile == null ){
				Debug.Log("CreateBombWithBooster - no tile found");
				continue;
			}

			// Setup visuals
			int randomH = Random.Range(1, 20);
			bool isHorizontalBomb = (randomH % 2 == 0);
			
			Vector3 finalPosition = usedTile.gameObject.transform.localPosition;
			TileType usedTileType = usedTile.GravityTileType;
			
			usedTile.gameObject.SetActive(false);
			GravityBomb newBomb = CreateBomb(finalPosition, usedTileType, btype, isHorizontalBomb);

			int deductedGoldAmount = (btype == BombType.COLOR_BOMB ? 10 : 5);

			float moveTime = 3.0f;
			if(finalPosition.y < 5){
				moveTime = 1.0f;
			}

			if(IsNotPrelevelBoosterTutorial()){
				GravityEffectsHandler.Instance.ShowGoldDeductFXFromObject(newBomb.gameObject, deductedGoldAmount, moveTime);
			}

			usedTile.DestroyTile();
			usedTile = null;
		}
	}

	// Bonus Moves Bomb Creation.
	private Vector3 CreateRandomBomb()
	{
		GravityTile randomTile = GravityTileUtils.GetRandomTileFromResting();
		Vector3 finalPosition = Vector3.zero;

		if( randomTile != null )
		{
			Vector3 bombTilePosition = randomTile.gameObject.transform.localPosition;
			TileType bombTileType = randomTile.GravityTileType;
			
			int randomValue = Random.Range(1, 5);
			BombType bombType = BombType.AREA_BOMB;
			bool isHorizontalBomb = false;
			
			if( randomValue > 1 )
			{
                if (randomValue == 4)
                {
                    if (CheckForCompensation(colorBombMinLevel))
                        bombType = BombType.COLOR_BOMB;
                    else
                    {
                        int randomV = Random.Range(1, 4);
                        if (randomV > 1)
                        {
                            if (CheckForCompensation(lineBombMinLevel))
                            {
                                bombType = BombType.LINE_BOMB;
                                isHorizontalBomb = (randomValue == 2);
                            }
                        }
                    }
                }
                else if (CheckForCompensation(lineBombMinLevel))
                {
                    bombType = BombType.LINE_BOMB;
                    isHorizontalBomb = (randomValue == 2);
                }
			}
			
			randomTile.gameObject.SetActive(false);

			GameObject ref_bomb = referenceBomb;
			if((int)bombType < referenceBombs.Length){
				ref_bomb = referenceBombs[(int)bombType];
			}

			GameObject goBomb = Instantiate(ref_bomb) as GameObject;
			goBomb.transform.parent = ref_bomb.transform.parent;
			goBomb.transform.localScale = ref_bomb.transform.localScale;
			goBomb.transform.localPosition = bombTilePosition;
			finalPosition = goBomb.transform.position;
			goBomb.SetActive(true);
			goBomb.name = "bomb_" + bombCounter;
			bombCounter++;
			
			GravityBomb gBomb = goBomb.GetComponent<GravityBomb>();
			TileData tileData = TileDataHandler.Instance.GetData(bombTileType);
			GravityUtils.CopySpriteRenderer(gBomb.TileSpriteRenderer, tileData.TileSpriteRenderer);
			gBomb.HorizontalBomb = isHorizontalBomb;
			gBomb.SetTileData(tileData, bombType);
			
			activeBombs.Add(gBomb);
			
			randomTile.DestroyTile();
			randomTile = null;
			
			if( uiMovesPosition == Vector3.zero ) {
				UpdateMovesUIPosition();
			}
			GravityEffectsHandler.Instance.CreateMoveCompensationEffect(uiMovesPosition, goBomb);

		}

		return finalPosition;
	}
	
	public void CreateRandomMoveBomb()
	{
		//added sfx
		SoundManager.Instance.PlaySFX("compensate");

		GravityTile randomTile = GravityTileUtils.GetRandomTileFromResting();
		Vector3 finalPosition = CreateRandomBomb();
		
		movesLeft--;
		GameRules.Instance.GetLimits().MovePerformed(true);

		int score = GravityScoreData.Instance.GetScore ("movesCompensation");
		GamePlayMetrics.Instance.AddExtraScore (score, finalPosition);

		GamePlayManager.Instance.FillGravityLevelDelayed( 0.3f );
		
		float waitDelay = (randomTile == null) 
			? (0.5f * CREATE_BOMB_DELAY) 
			: CREATE_BOMB_DELAY;
		endingTimer.SetupTimer(waitDelay);
		
		bool wantsToTriggerBombs = true;
		
		if( movesLeft > 0 )
		{
			if( limitMoveCompensation )
			{
				if( activeBombs.Count < moveComensationMax )
				{
					endingTimer.onTimerEnded = CreateRandomMoveBomb;
					wantsToTriggerBombs = false;
				}
			}
			else
			{
				endingTimer.onTimerEnded = CreateRandomMoveBomb;
				wantsToTriggerBombs = false;
			}
		}
		
		if( wantsToTriggerBombs )
		{
			creatingMoveBombs = false;
			endingTimer.onTimerEnded = TriggerRandomBomb;
		}
		
		endingTimer.StartTimer();
	}

	private bool IsNotPrelevelBoosterTutorial()
	{
		int whirlwindTutorialLevel = GameConstants.Instance.Get<int>("PREBOOSTER_WHIRLWIND_TUTORIAL");
		bool isTutorialLevel = TutorialHandler.Instance.GetLevel() == whirlwindTutorialLevel;

		bool tutorialPreLevelBoosterShowState = false;
		if(isTutorialLevel){
			if(!PersistentStorage.Exists(FREE_PRELEVEL_BOOSTER_ACQUIRED_STRING)){
				PersistentStorage.SetInt(FREE_PRELEVEL_BOOSTER_ACQUIRED_STRING, 2);
			}

			int bombEffectFXState = PersistentStorage.GetInt(FREE_PRELEVEL_BOOSTER_ACQUIRED_STRING);
			if(bombEffectFXState != 0){
				PersistentStorage.SetInt(FREE_PRELEVEL_BOOSTER_ACQUIRED_STRING, --bombEffectFXState);
			}else{
				tutorialPreLevelBoosterShowState = true;
			}
		}

		return !isTutorialLevel || tutorialPreLevelBoosterShowState;
	}

	private void UpdateMovesUIPosition()
	{
		GameObject goMoves = GameObject.FindGameObjectWithTag("InGameMoves");
		uiMovesPosition = CamUtils.NguiToScreenPosition(goMoves);
		uiMovesPosition = Camera.main.ScreenToWorldPoint(uiMovesPosition);
		uiMovesPosition.z = 0;
	}
	
	public void GachaBombTriggered(Parameters bParams){
		BombType btype = (BombType)bParams.GetIntExtra("bombType", 0);
		int withBomb = bParams.GetIntExtra("bombHorizontal", 1);
		bool isHorizontal = (withBomb == 1);
		int amount = bParams.GetIntExtra("bombAmount", 1);
		for(int i = 0; i < amount; ++i){
			GravityTile tile = GravityTileUtils.GetRandomFreeTile();
			Vector3 position = tile.transform.localPosition;
			TileType tileType = tile.GravityTileType;

			tile.DestroyTile();
			CreateBomb (position, tileType, btype, isHorizontal);
		}
	}
	
	public void ResetEndingTrigger()
	{
		endingTrigger = false;
		endTriggered = false;
		SetState(BombHandlerStateType.IN_GAME);
	}
	
	public void ExplodeAllBombs()
	{
		if( !endingTrigger )
		{
			SetState(BombHandlerStateType.POST_GAME);
            endingTrigger = true;
			movesLeft = GameRules.Instance.GetLimits().MovesLeft;
			
			TriggerRandomBomb();
		}
	}
	
	public void RemoveBomb(GravityBomb bomb)
	{
		bombTriggeredCounter++;
		ProcessExplodedBombsTutorial(bomb);
		GamePlayMetrics.Instance.LogTileDestroyed ();

		if(GamePlayManager.Instance.StateMachine.InInGameState()){
			GamePlayMetrics.Instance.LogBombTriggered (bomb.GravityBombType);
		}else{
			GamePlayMetrics.Instance.LogBombTriggeredEnd (bomb.GravityBombType);
		}

		RemoveFromList(bomb);
	}

	private void ProcessExplodedBombsTutorial(GravityBomb b)
	{
		if(b != null){
			// Tutorial handling
			if(bombTriggeredCounter <= 1 || (b.GravityBombType == BombType.LINE_BOMB && bombTriggeredCounter <= 2)){
				if(TutorialHandler.Instance.IsTutorialActive()){
					Parameters tutorialParams = new Parameters();

					BombType btype = b.GravityBombType;
					if(btype == BombType.AREA_BOMB){
						tutorialParams.PutExtra("event", 5);
					}else if(btype == BombType.LINE_BOMB){
						tutorialParams.PutExtra("event", 6);					
					}else if(btype == BombType.COLOR_BOMB){
						tutorialParams.PutExtra("event", 7);
					}else{
						tutorialParams.PutExtra("event", 17);
					}

					tutorialParams.PutExtra("amount", 1);
					EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_EVENT, tutorialParams);
				}
			}
		}
	}
	
	public void TriggerRandomBomb()
	{
		int bombCount = activeBombs.Count;
		if(bombCount == 0)
		{
			CheckForMoreBombsOrEndLevel();
			return;
		}
		else
		{
			// Do nothing while triggerables are ongoing.
			if(HasTriggered()){
				return;
			}
		}

		int randomIndex = UnityEngine.Random.Range(0, bombCount);
		GravityBomb randomBomb = activeBombs[randomIndex];
		
		TriggerBomb(randomBomb);
		float NEXT_BOMB_DELAY = CREATE_BOMB_DELAY;
		if(activeBombs.Count <= 0){
			NEXT_BOMB_DELAY *= 2;
		}

		endingTimer.SetupTimer(NEXT_BOMB_DELAY);
		
		endingTimer.onTimerEnded = OnRandomBombExplosion;
		endingTimer.StartTimer();
		
		GamePlayManager.Instance.GetHintHandler().ForceStopHintTimer();
	}

	public void TriggerBomb(GravityBomb bomb)
	{
		GravityInGame.GamePlayVariables.BombColorExploded = false;

		List<GravityTouchElement> removeObjects = bomb.TriggerBomb();

		List<GravityTouchElement> hitTilesList = new List<GravityTouchElement>();
		List<GravityTouchElement> hitBombssList = new List<GravityTouchElement>();
		GravityUtils.SplitGravityElementList(ref removeObjects, ref hitBombssList, ref hitTilesList);

		int initialScreenAmountOfBombs = hitBombssList.Count;
		
		GravityUtils.TriggerBombs(ref hitBombssList, ref hitTilesList, bomb);
		if(!hitBombssList.Contains(bomb)){
			hitBombssList.Add(bomb);
		}

		int uniqueHitCount = hitBombssList.Count;
		for(int i = uniqueHitCount - 1; i >= 0; --i){
			GravityBomb b = hitBombssList[i].GetComponent<GravityBomb>();
			if(b.IsDoubleTriggeredActive()){
				hitBombssList.RemoveAt(i);
			}
		}

		removeObjects = null;
		
		if (GravityInGame.GamePlayVariables.BombColorExploded)
		{
			float inputDelayTime = Mathf.Clamp(0.6f + 0.4f * initialScreenAmountOfBombs, 0.6f, 1.0f);
			GameInput.Instance.DelayTouch(inputDelayTime);
			StartCoroutine(DelayElementDestruction(CREATE_BOMB_DELAY, bomb, hitTilesList, hitBombssList));
		}
		else
		{
			DestroyElementsBombHit(bomb, hitTilesList, hitBombssList);
		}
	}

	private IEnumerator DelayElementDestruction(float delay, GravityBomb bomb, List<GravityTouchElement> hitTiles, List<GravityTouchElement> hitBombs)
	{
		yield return new WaitForSeconds(delay);
		DestroyElementsBombHit(bomb, hitTiles, hitBombs);
	}
	
	public void DestroyElementsBombHit(GravityBomb bomb, List<GravityTouchElement> hitTiles, List<GravityTouchElement> hitBombs)
	{
		int currentScrollArea = GravityInGame.GamePlayVariables.currentScrollArea;
		BombType bombType = bomb.GravityBombType;

		// Updating area then checking for hit objects for blockers.
		List<GravityTouchElement> hitObjects = new List<GravityTouchElement>(hitTiles);
		hitObjects.AddRange(hitBombs);
		GamePlayManager.Instance.CheckHitObjects(hitObjects);

		hitObjects.Clear();
		
		int moveLeft = GameRules.Instance.GetLimits().MovesLeft;
		if( moveLeft > 0 )
		{
			GravityEffectsHandler.Instance.ShowBombTextFX( hitBombs.Count );
		}
		
		GamePlayMetrics.Instance.LogTilesCollected (hitTiles);
		GamePlayMetrics.Instance.LogTilesCollected (hitBombs);

		int bscore = GravityScoreData.Instance.GetScore ("bombedCubeScore");
		int score = (hitBombs.Count + hitTiles.Count) * bscore;
		GamePlayMetrics.Instance.AddExtraScore (score, bomb.gameObject.transform.position);
		
		float animDestroyDelay = 0.3f;

		// Release animations for tiles.
		for (int i = 0; i < hitTiles.Count; ++i ) 
		{
			
			GravityTile tile = hitTiles[i].GetComponent<GravityTile>();
			tile.ReleaseCubeAnimation (animDestroyDelay);
		}

		float waveDelayIncrement = 0.05f;
		if(bombType == BombType.AREA_BOMB){
			waveDelayIncrement = 0.02f;
		}
		GravityEffectsHandler.Instance.ShowCubeStarEffect(hitTiles, true, animDestroyDelay, waveDelayIncrement);
		// End animations for tiles.

		GravityUtils.DestroyTiles(hitTiles);		
		GravityUtils.DestroyBombs(hitBombs);


		int min = 0;
		int max = 2;
		int randomNum = Random.Range(min, max);
		if(hitTiles.Count > 0)
		{
			if(randomNum == 0)
			{
				SoundManager.Instance.PlaySFX("CubeHPY03");
			}
			else
			{
				SoundManager.Instance.PlaySFX("CubeHPY05");
			}
		}

		hitBombs = null;
		hitTiles = null;
		
		if( BombTriggerPress )
		{
			GamePlayManager.Instance.BombTriggered();
		}

		if( GamePlayManager.Instance.AllowInput() )
		{
			if( currentScrollArea == GravityInGame.GamePlayVariables.currentScrollArea )
			{
				GamePlayManager.Instance.GetBlockerHandler().CheckAreaBlockers();
			}
			GameInput.AllowTouch = true;
		}

		GravityInGame.GamePlayVariables.BombColorExploded = false;
	}
	
	public bool TriggerPressedBomb(GravityTouchElement bombElement)
	{
		if (!GamePlayManager.Instance.AllowInput())
		{
			return false;
		}
		
		if (GravityInGame.GamePlayVariables.IsScrolling)
		{
			return false;
		}
		
		if (!(TutorialHandler.Instance.IsTutorialActive()) && !GameRules.Instance.LimitsAllowMoves())
		{
			return false;
		}
		
		GravityBomb bomb = bombElement.gameObject.GetComponent<GravityBomb>();
		if (bomb != null)
		{
			if(CheckBombInTutorial(bomb))
			{
				if(bomb.IsDoubleTriggeredActive()){
					return false;
				}

				Vector3 f = bomb.transform.position;
				TriggerBomb(bomb);

				GamePlayManager.Instance.ShowShakeTrail(f);
				return true;
			}
		}

		return false;
	}

	public bool CheckBombInTutorial(GravityBomb bomb)
	{
		bool state = true;
		if(LandaRen.TutorialHandler.Instance.IsTutorialBoosterActive()){
			int tagFocusedBooster = LandaRen.TutorialHandler.Instance.tagFocusedBooster;
			if(bomb.tutorialTag != tagFocusedBooster || !bomb.isTutorialObject){
				state = false;
			}else if(!LandaRen.TutorialHandler.Instance.RequiresBombExplosion(bomb.GravityBombType)){
				state = false;
			}else{
				Parameters tutorialParams = new Parameters();
				if(bomb.GravityBombType == BombType.AREA_BOMB){
					tutorialParams.PutExtra("event", 5);
					tutorialParams.PutExtra("type", 1); // Area bomb
				}else if(bomb.GravityBombType == BombType.COLOR_BOMB){
					tutorialParams.PutExtra("event", 7);
					tutorialParams.PutExtra("type", 3); // Color bomb
				}else{
					tutorialParams.PutExtra("event", 6);
					tutorialParams.PutExtra("type", 2); // Line bomb.
				}
				
				tutorialParams.PutExtra("amount", 1);
				EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_EVENT, tutorialParams);
			}
		}

		if(state &&  LandaRen.TutorialHandler.Instance.HasTutorial()){
			// Minus on the tutorialGameObject
			Parameters tutorialParams = new Parameters();
			tutorialParams.PutExtra("event", 18);
			tutorialParams.PutExtra("amount", 1);
			EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_EVENT, tutorialParams);
		}

		return state;
	}
	
	public void OnRandomBombExplosion()
	{
		if( activeBombs.Count <= 0 )
		{
			CheckForMoreBombsOrEndLevel();
			return;
		}
		
		GamePlayManager.Instance.FillGravityLevelDelayed( 0.3f );

		float NEXT_EXPLOSION_DELAY = TRIGGER_BOMB_DELAY;
		
		endingTimer.SetupTimer( NEXT_EXPLOSION_DELAY );
		endingTimer.onTimerEnded = TriggerRandomBomb;
		endingTimer.StartTimer();
	}
	
	private void CheckForMoreBombsOrEndLevel()
	{
		if( !creatingMoveBombs && movesLeft > 0 && allowMoveBombs )
		{
			creatingMoveBombs = true;
			CreateRandomMoveBomb();
			
		}
		else if( !endTriggered )
		{
			endTriggered = true;
			SetState(BombHandlerStateType.END);
		}
		else
		{
			Debug.Log("OnRandomBombExplosion - DOING NOTHING!");
			Debug.Log("endTriggered - " + endTriggered);
			Debug.Log("creatingMoveBombs - " + creatingMoveBombs);
			Debug.Log("allowMoveBombs - " + allowMoveBombs);
			Debug.Log("movesLeft - " + movesLeft);
		}
	}
	
	public bool HasTriggered()
	{
		for(int i = 0; i < activeBombs.Count; ++i){
			GravityBomb gBomb = activeBombs[i];
			if(gBomb != null)
			{
				if(gBomb.IsTriggered){
					return true;
				}
			}
		}
		return false;
	}
	
	public void RemoveFromList(GravityBomb bomb)
	{
		hintHandler.RemoveFromAllElementList(bomb);
		hintHandler.RemoveFromHintList(bomb);
		hintHandler.ForceResetHint();

		activeBombs.Remove(bomb);
		ResetTimer();
		ResetIdleBombFlags();
		CheckForBombType();
	}
	
	public bool CheckAllowBombsFromMoves()
	{
		return allowMoveBombs;
	}

	public bool CheckLevelAllowsBombs()
	{
		return currentLevel >= (areaBombMinLevel);
	}

	public int GetBombCount()
	{
		if(activeBombs != null){
			return activeBombs.Count;
		}

		return 0;
	}

	public List<GravityBomb> GetAllBombs()
	{
		return activeBombs;
	}

	public GravityBomb GetBombOfType(BombType btype)
	{
		for(int i = 0; i < activeBombs.Count; ++i){
			if(activeBombs[i].GravityBombType == btype){
				return activeBombs[i];
			}
		}

		return null;
	}

	public List<GravityBomb> GetBombsOfTileType(TileType tileType)
	{
		List<GravityBomb> matchingBombs = new List<GravityBomb>();
		
		for(int i = 0; i < activeBombs.Count; ++i){
			GravityBomb gBomb = activeBombs[i];
			if(gBomb == null){
				continue;
			}
			
			if(gBomb.IsTriggered){
				continue;
			}

			if(gBomb.Destroyed){
				continue;
			}

			if(gBomb.GravityTileType == tileType){
				matchingBombs.Add (gBomb);
			}
		}
		
		return matchingBombs;
	}
	
	public GravityBomb GetRandomBomb()
	{
		List<GravityBomb> nonTriggeredBomb = new List<GravityBomb>();
		
		for(int i = 0; i < activeBombs.Count; ++i){
			GravityBomb gBomb = activeBombs[i];
			if(gBomb == null){
				continue;
			}
			
			if(gBomb.IsTriggered){
				continue;
			}

			if(gBomb.Destroyed){
				continue;
			}
			
			nonTriggeredBomb.Add (gBomb);
		}
		
		if(nonTriggeredBomb.Count > 0){
			int index = UnityEngine.Random.Range(0, nonTriggeredBomb.Count - 1);
			return nonTriggeredBomb[index];
		}
		
		return null;
	}

	public void HideTouchedHints()
	{
		for (int i = 0; i < activeBombs.Count; ++i)			
		{
			activeBombs[i].HideEffects();
		}
	}

    public void GamePaused()
    {
    }

    public void GameResumed()
    {
    }

    public void ToggleBombEffects(GravityBomb bomb, bool paused)
    {
    }

	private void ResetTimer()
	{
		idleTimer = MAX_TIMER;
	}

	private void AllowBombIdle()
	{
		allowBombIdle = true;
	}

	private void DisallowBombIdle()
	{
		allowBombIdle = false;
	}

	private void CheckForBombType()
	{
		if(!playIdleSFX){
			return;
		}

		foreach (GravityBomb gBomb in activeBombs)
		{
			if(gBomb.GravityBombType == BombType.AREA_BOMB)
			{
				isWhirlwindActive = true;
				GamePlayManager.Instance.IsAreaSFXPlaying = true;
			}
			else if(gBomb.GravityBombType == BombType.COLOR_BOMB)
			{
				isMagicDustActive = true;
				GamePlayManager.Instance.IsColorSFXPlaying = true;
			}
			else if(gBomb.GravityBombType == BombType.LINE_BOMB || gBomb.GravityBombType == BombType.CROSS_BOMB)
			{
				isLimestoneActive = true;
				GamePlayManager.Instance.IsLineSFXPlaying = true;
			}
		}
		StopSFX();
	}

	private void PlaySFX()
	{
		if(!playIdleSFX){
			return;
		}

		if(isWhirlwindActive && !GamePlayManager.Instance.IsAreaSFXPlaying)
		{   
			GamePlayManager.Instance.IsAreaSFXPlaying = true;
			SoundManager.Instance.PlayLoopSFX("idle_whirlwind");
		}
		
		if(isLimestoneActive && !GamePlayManager.Instance.IsLineSFXPlaying)
		{
			GamePlayManager.Instance.IsLineSFXPlaying = true;
			SoundManager.Instance.PlayLoopSFX("idle_whirlwind");
		}
		
		if(isMagicDustActive && !GamePlayManager.Instance.IsColorSFXPlaying)
		{
			GamePlayManager.Instance.IsColorSFXPlaying = true;
			SoundManager.Instance.PlayLoopSFX("idle_whirlwind");
		}
	}

	private void StopSFX()
	{
		if(!playIdleSFX){
			return;
		}

		if(!isWhirlwindActive){
			SoundManager.Instance.StopLoopSFX("idle_whirlwind");
		}
	}
	
	private void ResetIdleBombFlags()
	{
		if(!playIdleSFX){
			return;
		}

		isWhirlwindActive = false;
        isLimestoneActive = false;
        isMagicDustActive = false;

        GamePlayManager.Instance.IsAreaSFXPlaying = false;
        GamePlayManager.Instance.IsLineSFXPlaying = false;
        GamePlayManager.Instance.IsColorSFXPlaying = false;
	}

	private void StopSFXForPause()
	{
		if(!playIdleSFX){
			return;
		}
		ResetIdleBombFlags();
		StopSFX();
	}

	private void PlaySfXForUnpause()
	{
		if(!playIdleSFX){
			return;
		}

		foreach (GravityBomb gBomb in activeBombs)
		{
			if(gBomb.GravityBombType == BombType.AREA_BOMB)
			{
				isWhirlwindActive = true;
			}
			else if(gBomb.GravityBombType == BombType.COLOR_BOMB)
			{
				isMagicDustActive = true;
			}
			else if(gBomb.GravityBombType == BombType.LINE_BOMB || gBomb.GravityBombType == BombType.CROSS_BOMB)
			{
				isLimestoneActive = true;
			}
		}
		PlaySFX();
	}

	public void BackgroundScrollStarted()
	{
		bombHintHandler.ClearHints();
	}
}
