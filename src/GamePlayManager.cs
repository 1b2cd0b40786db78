/*
 * Runs one play session of a gravity tile-linking level. Awake chooses the level number from a
 * one-shot test flag in PlayerPrefs or from LevelProgressionManager, and Start waits half a second
 * before starting the GameplayStateMachine in its Initialize state. InitializeGame builds the
 * level and its rules, and the public input, intro, outro and finish methods are entry points
 * called from outside. A drag builds a chain of touched elements through AddHitElement, and the
 * release goes through TouchReleased, which may create a bomb and schedules FillGravityLevel to
 * drop new cubes. The static Instance and the static withMoves flag are shared across the game,
 * and the global Physics2D.gravity is zeroed during setup, set from level data, and reset on
 * destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GravityCore;
using GravityInGame;
using LandaRen;
using LevelDifficulty;

using IxviMex;

public class GamePlayManager : MonoBehaviour 
{
    /// <summary>
    /// Cleared in Awake by RemoveDebugSettings, so a value set in the inspector does not survive
    /// into play.
    /// </summary>
    [SerializeField]
    public bool debugLevelEditorMode = true;
    /// <summary>
    /// Also cleared in Awake, then set true only when the PlayerPrefs test-level trigger fires;
    /// while true, Start reloads user settings.
    /// </summary>
    [SerializeField]
    private bool debugForceLevel = false;
    /// <summary>
    /// The inspector value is used only when Awake stores it as the current level; otherwise it is
    /// overwritten in Awake and read again from LevelProgressionManager in InitializeGame.
    /// </summary>
    [SerializeField]
    private int levelNumber = 1;
    /// <summary>
    /// Serves two purposes: it becomes GamePlayVariables.BombMinCubeRequirement, and it is the
    /// argument to GetElementTouched when checking whether a released chain will create a bomb.
    /// </summary>
    [SerializeField]
    private int tileTouchedBomb = 4;

    /// <summary>
    /// Copied into GravityBombHandler.BombTriggerPress in InitializeGame; when false,
    /// GetAllGravityElementsOfType also returns bombs of the requested type.
    /// </summary>
    [SerializeField]
    private bool bombTapMechanism = true;
    /// <summary>
    /// Copied into GravityBombHandler.BombTriggerNeedsMoves and passed to the metrics log on every
    /// BombTriggered call.
    /// </summary>
    [SerializeField]
    private bool bombTapUsesMoves = true;

    /// <summary>
    /// If left unassigned, this one, impurityHandler and collectibleHandler are looked up among
    /// child components in Awake.
    /// </summary>
    [SerializeField]
    private GravityLevelCreator levelCreator;
    [SerializeField]
    private MarkerHandler markerHandler;
    [SerializeField]
    private GravityTileHandler tileHandler;
    [SerializeField]
    private GravityBombHandler bombHandler;
    [SerializeField]
    private GravityBlockerHandler blockerHandler;
    [SerializeField]
    private GravityImpurityHandler impurityHandler;
    [SerializeField]
    private GravityCollectibleHandler collectibleHandler;
    [SerializeField]
    private ShakeHandler shakeHandler;
    [SerializeField]
    private HintHandler hintHandler;
    [SerializeField]
    private ObstacleHintHandler obstacleHintHandler;
    [SerializeField]
    private CollectibleHintHandler collectibleHintHandler;
    [SerializeField]
    private GameplayStateMachine stateMachine;
    /// <summary>
    /// Always replaced in Awake by the child component, or by a newly created one, so an inspector
    /// assignment is ignored.
    /// </summary>
    [SerializeField]
    private LevelDifficultyHandler levelDifficultyHandler;

    /// <summary>
    /// Becomes true when an element joins the chain; the next mouse release in HandleInput resets
    /// the hints once and clears it.
    /// </summary>
    private bool isHitTile = false;

    /// <summary>
    /// Read once in Start from the profile's freeBooster rewards; they do not change for the rest
    /// of the session.
    /// </summary>
    private bool isRewardAvailableWhirlwind = false;
    private bool isRewardAvailableLimestone = false;
    private bool isRewardAvailableMagicdust = false;
    /// <summary>
    /// At most one of the two fade flags is true, because each property setter clears the other;
    /// Update calls the matching SoundManager fade every frame while a flag is set.
    /// </summary>
    private bool isFadeIn = false;
    private bool isFadeOut = false;
    /// <summary>
    /// The three SFX flags are only stored and exposed through their properties; no method in this
    /// class branches on them.
    /// </summary>
    private bool isAreaSFXPlaying = false;
    private bool isLineSFXPlaying = false;
    private bool isColorSFXPlaying = false;
    private bool isImpurityTriggered = false;

    /// <summary>
    /// Counts the FillGravityLevel calls that got past the tutorial check since the last
    /// InitializeGame; the first such call posts ON_INGAME_FIRST_CUBE_DROP.
    /// </summary>
    private int fillLevelCounter = 0;

    public bool IsFadeIn 
    {
        get {
            return isFadeIn;
        }
        // Setting IsFadeIn to false also clears isFadeOut, so assigning false to either property
        // stops both fades.
        set {
            isFadeIn = value;
            isFadeOut = false;
        }
    }

    public bool IsFadeOut 
    {
        get {
            return isFadeOut;
        }
        set {
            isFadeOut = value;
            isFadeIn = false;
        }
    }

    public bool IsAreaSFXPlaying
    {
        get 
        {
            return isAreaSFXPlaying;
        }
        set {
            isAreaSFXPlaying = value;
        }
    }

    public bool IsLineSFXPlaying
    {
        get 
        {
            return isLineSFXPlaying;
        }
        set {
            isLineSFXPlaying = value;
        }
    }

    public bool IsColorSFXPlaying
    {
        get 
        {
            return isColorSFXPlaying;
        }
        set {
            isColorSFXPlaying = value;
        }
    }

    public bool DebugForceLevel
    {
        get {
            return debugForceLevel;
        }
        set {
            debugForceLevel = value;
        }
    }

    /// <summary>
    /// Assigned in Awake and set to null in OnDestroy, so it is null before this object wakes and
    /// after the scene unloads.
    /// </summary>
    public static GamePlayManager Instance {
        get {
            return instance;
        }
    }
    private static GamePlayManager instance;

    public GameplayStateMachine StateMachine {
        get {
            return stateMachine;
        }
    }
    
    /// <summary>
    /// Reads the level creator's GameplayData on every access instead of keeping its own copy.
    /// </summary>
    public GravityScoreReqData ScoreReqData {
        get {
            return levelCreator.GameplayData.scoreReq;
        }
    }

    public bool IsImpurityTriggered 
    {
        get {
            return isImpurityTriggered;
        }
        set {
            isImpurityTriggered = value;
        }
    }

    void Awake()
    {
        // The debug flags are cleared first, so only the test-level trigger below can turn
        // debugForceLevel on.
        RemoveDebugSettings();
        
        GamePlayVariables.SetPerformance();

        GravityAnalytics.Instance.Reset();

        instance = this;
        CamUtils.Setup();

        // withMoves is static and keeps its value across scene loads, so it is set back to true
        // here after ShowOutro or EndGameMoves turned it off in an earlier session.
        GamePlayManager.withMoves = true;

        int testLevel = PlayerPrefs.GetInt ("LevelEditorTestLevel", 0);
        int triggerLevelTest = PlayerPrefs.GetInt("useTestLevel", 0);
        // The trigger is cleared right after it is read, so a test level applies to this load
        // only; the log line below therefore always prints 0 for the current trigger.
        PlayerPrefs.SetInt ("useTestLevel", 0);
        
        int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
        // Example: useTestLevel 1 and LevelEditorTestLevel 12 give levelNumber 12, store 12 as the
        // current level, and set debugForceLevel.
        if (triggerLevelTest == 1)
        {
            Debug.Log("Test Level Triggered level: "+testLevel+", current trigger: "+PlayerPrefs.GetInt("useTestLevel", 0));
            debugForceLevel = true;
            SetLevelNumber(testLevel);
            LevelProgressionManager.Instance.SetCurrentLevel(levelNumber);
        }
        else 
        if ((currentLevel < 1) || debugForceLevel)
        {
            // Reached when the stored level is below 1, for example 0 when none has been recorded,
            // and the inspector levelNumber is stored as the current level.
            LevelProgressionManager.Instance.SetCurrentLevel(levelNumber);
        }
        else
        {
            // The normal path: levelNumber follows the player's saved progression.
            SetLevelNumber(currentLevel);
        }

        if (levelCreator == null) 
        {
            levelCreator = GetComponentInChildren<GravityLevelCreator>();
        }
        if (impurityHandler == null) 
        {
            impurityHandler = GetComponentInChildren<GravityImpurityHandler>();
        }
        if (collectibleHandler == null) 
        {
            collectibleHandler = GetComponentInChildren<GravityCollectibleHandler>();
        }

        levelDifficultyHandler = GetComponentInChildren<LevelDifficultyHandler>();
        if (levelDifficultyHandler == null)
        {
            GameObject difficultyObject = new GameObject("LevelDifficultyHandler");
            levelDifficultyHandler = difficultyObject.AddComponent<LevelDifficultyHandler>();
            // A created handler is parented under this object, so it is destroyed together with
            // the manager.
            difficultyObject.transform.parent = transform;
        }

        // A static flag that outlives the scene, so it is cleared on every load.
        GravityBlockerUtils.IsBlockerHinting = false;
    }
    // Use this for initialization
    void Start () 
    {
        // Only the state machine start is delayed by 0.5 s; the handlers and observers below are
        // set up in this same frame, before the Initialize state begins.
        StartCoroutine(DelayedStart());

        GamePauseHandler.Initialize(hintHandler, collectibleHintHandler, stateMachine);
        GameEndHandler.Initialize();
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_BACK_BUTTON_CLICKED, LeaveLevel);
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_ALLBOMBS_TRIGGERED, EndGame);

        // The second argument picks which freeBooster reward is checked for each of the three
        // boosters.
        isRewardAvailableWhirlwind = ProfileDataSystem.Instance.IsRewardAvailable("freeBooster",22);
        isRewardAvailableLimestone = ProfileDataSystem.Instance.IsRewardAvailable("freeBooster",25);
        isRewardAvailableMagicdust = ProfileDataSystem.Instance.IsRewardAvailable("freeBooster",28);

        if(debugForceLevel)
        {
            UserSettings.Instance.LoadUserSettings();
        }
    }

    void Update () 
    {
        // Debug keys: Z logs isHitTile, LeftControl logs the heart count, and F5 reshuffles the
        // board by redropping tiles.
        if (Input.GetKeyDown(KeyCode.Z)) {
            Debug.Log ("isHitTile: " + isHitTile);
        }
        if (Input.GetKeyDown(KeyCode.LeftControl) ) {
            Debug.Log ("hearts: " + ProfileDataSystem.Instance.GetHeartCount(true));
        }
        if (IsFadeIn) {
            SoundManager.Instance.FadeInBGM();
        }
        if (IsFadeOut) {
            SoundManager.Instance.FadeOutBGM();
        }
        if(Input.GetKeyDown(KeyCode.F5))
        {
            tileHandler.ShuffleByRedrop();
        }
    }

    IEnumerator DelayedStart()
    {
        yield return new WaitForSeconds(0.5f);
        // InitializeGame and the rest of the session flow start from this state.
        StateMachine.StartStateMachine(GameplayStateMachine.GameState.Initialize);
    }

    void OnDestroy() 
    {
        GamePauseHandler.Destroy();
        GameEndHandler.Destroy();

        // Unregisters the observers added in Start, so events posted after this scene is gone do
        // not reach the destroyed manager.
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_BACK_BUTTON_CLICKED);
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_ALLBOMBS_TRIGGERED);
        EventBroadcaster.Instance.RemoveObserver(EventNames.TRIGGER_RETURN_BOOSTER);
        instance = null;

        markerHandler = null;
        tileHandler = null;
        bombHandler = null;
        stateMachine = null;
        hintHandler = null;
        // Physics2D.gravity is a global setting that InitializeGame replaced with the level's
        // gravity, so a fixed downward value is written back before the next scene runs.
        Physics2D.gravity = new Vector2(0, -18.0f);
    }

    void RemoveDebugSettings()
    {
        debugForceLevel = false;
        debugLevelEditorMode = false;
    }

    /// <summary>
    /// Builds the level in a strict order: level data, tile data, difficulty, spawn areas,
    /// blockers, preset tiles, rules and objectives, then gravity, bombs and tutorial adjustments,
    /// and finally INGAME_INITIALIZATION_DONE. Later steps read what earlier ones created, for
    /// example GameRules is set up from levelCreator data that exists only after CreateLevel.
    /// </summary>
    public void InitializeGame()
    {
        // Wall-clock timing of the whole setup, logged in seconds at the end.
        System.DateTime start = System.DateTime.Now;

        // Zeroed so objects created during setup feel no gravity until the level's own gravity is
        // applied near the end of this method.
        Physics2D.gravity = Vector2.zero;
        levelNumber = LevelProgressionManager.Instance.GetCurrentLevel ();
        GamePlayVariables.Reset(levelNumber);

        bool retry = false;
        if (UserProgressHandler.GetInstance().Controller != null)
        {
            // Example: a play count of 3 logs IS_RETRY true; with no Controller, retry stays
            // false.
            retry = (UserProgressHandler.GetInstance().Controller.GetLevelPlayCount(levelNumber) > 0);
        }
        GravityAnalytics.Instance.SetData(GravityAnalyticsKeys.LEVEL, levelNumber);
        GravityAnalytics.Instance.SetData(GravityAnalyticsKeys.IS_RETRY, retry);

        levelCreator.CreateLevel(levelNumber);

        GravityGameplayData gameplayData = levelCreator.GameplayData;

        GamePlayVariables.BombMinCubeRequirement = tileTouchedBomb;
        
        GravityScoreReqData scoreReq = gameplayData.scoreReq;
        // A new list is built on each call, indexed 0 to 2 for the one-, two- and three-star
        // thresholds.
        GamePlayVariables.starScores = new List<int>();
        GamePlayVariables.starScores.Add(scoreReq.oneStar);
        GamePlayVariables.starScores.Add(scoreReq.twoStar);
        GamePlayVariables.starScores.Add(scoreReq.threeStar);

        shakeHandler.Initialize();

        GravityScoreData.Instance.GetScore("cubeScore");

        string[] activeCubes = gameplayData.cubesList;
        int[] activeChance = gameplayData.chanceWeights;
        // The level's cube names and matching chance weights define which tile types can spawn and
        // how often.
        TileDataHandler.Instance.SetupTileData(activeCubes, activeChance, gameplayData.id, false);
        LandaRen.TutorialHandler.Instance.SetupHandler(levelNumber);
        // Load, Initialize and Save run in that order, so the handler starts from saved data and
        // its updated state is written back before play begins.
        levelDifficultyHandler.Load(levelNumber);
        levelDifficultyHandler.Initialize(gameplayData, levelCreator);
        levelDifficultyHandler.Save();

        fillLevelCounter = 0;

        // The upper tile limit comes from level data; the lower limit is a fixed 40.
        tileHandler.SetMinTiles(40);
        tileHandler.SetMaxTiles(gameplayData.maxTileCount);
        tileHandler.AssignSpawnArea();
        collectibleHandler.AssignSpawnArea();

        GravityBlockerHandler.gameStarted = false;
        blockerHandler.SetupLoadedBlockers();
        blockerHandler.SetupBlockerParticlces();
        // Blockers are loaded and then frozen with gameStarted false, so they stay still while the
        // board is filled.
        GravityBlockerUtils.FreezeAllBlockers();

        // Preset tiles are imported after the spawn areas and blockers exist.
        tileHandler.ImportPresetTilesData();

        impurityHandler.Initialize();

        GameRules.Instance.Setup(levelCreator.GameLimitsData, levelCreator.GameObjectivesList);
        collectibleHandler.Setup(levelCreator.GameObjectivesList, levelCreator.GameplayData);
        
        GamePlayMetrics.Instance.SetupEvents();
        // Metric events are set up before the objective metrics and remove-item counters are
        // updated.
        GameRules.Instance.GetObjectives().UpdateObjectiveMetrics();
        GameRules.Instance.GetObjectives().UpdateRemoveItemCounters();

        string limitsName = GameRules.Instance.GetLimits().LimitsName;
        int limitsStartValue = GameRules.Instance.GetLimits().StartValue;
        string objectiveName = GameRules.Instance.GetObjectives().GetObjectiveStatusString();
        isHitTile = false;

        Physics2D.gravity = gameplayData.gravity.GetVector2();
        GamePlayVariables.gravity = gameplayData.gravity.GetVector2();
        bombHandler.SetLevel(levelNumber);
        GravityBombHandler.BombTriggerPress = bombTapMechanism;
        GravityBombHandler.BombTriggerNeedsMoves = bombTapUsesMoves;
        
        // Each call creates another GachaHandler object under this manager and syncs it with the
        // tile data set up above.
        GameObject gachaObject = new GameObject("GachaHandler");
        gachaObject.transform.parent = gameObject.transform;
        IxviMex.GachaHandler gacha = gachaObject.AddComponent<IxviMex.GachaHandler>();
        gacha.SyncWithTileData();
        
        TutorialUtils.InitialTutorialSetups(levelNumber, TutorialHandler.Instance.HasTutorial());

        int viewableTypes = TileDataHandler.Instance.GetMaxData();
        int adjustedTypes = TutorialUtils.GetAdjustedCubeTypes(viewableTypes);
        // The cube-type count is only ever lowered here; for example 5 viewable types adjusted to
        // 3 removes 2 from the tile data, while an adjusted value of 5 or more changes nothing.
        if (adjustedTypes < viewableTypes)
        {
            TileDataHandler.Instance.ReduceData(viewableTypes - adjustedTypes);
        }
        tileHandler.DetermineStartingElements();
        AnalyticsManager.Instance.RetentionStartGame();

        GravityBoosterHandler.Instance.UpdateBoosterAmounts();
        EventBroadcaster.Instance.PostEvent(EventNames.INGAME_INITIALIZATION_DONE);

        System.DateTime end = System.DateTime.Now;
        System.TimeSpan diff = end - start;

        Debug.Log("Initialize Game() - "+diff.TotalSeconds+" secs");
    }

    public void SetObstaclesFromTiles(GravityBlocker[] blockers)
    {
        blockerHandler.AddObstacles(blockers);
    }

    /// <summary>
    /// Waits 1.5 s before the objective summary, or 0.1 s when the level has a tutorial.
    /// </summary>
    public void ShowIntro()
    {
        float waitTime = 1.5f;

        if (TutorialHandler.Instance.HasTutorial())
        {
            waitTime = 0.1f;
        }
        StartCoroutine(OnShowIntroDelay(waitTime));
    }

    IEnumerator OnShowIntroDelay(float time)
    {
        yield return new WaitForSeconds(time);
        Dictionary<ObjectiveType, object> objectivesBundle = GameRules.Instance.GetObjectives().GetObjectivesBundle();
        ViewHandler.Instance.Show("ObjectiveSummaryPanel");
        // The cast assumes Show has just made the ObjectiveSummaryScreen the active view; after 2
        // s that screen calls StateMachine.ToGamePlay.
        ObjectiveSummaryScreen cachedView = (ObjectiveSummaryScreen)ViewHandler.Instance.GetActiveView();
        cachedView.SetShowingTime(2.0f, StateMachine.ToGamePlay);
        cachedView.InterpretObjectivesBundle(objectivesBundle);
    }

    /// <summary>
    /// Stops hints and logs metrics before ending. When the level is passed and allows bombs, the
    /// remaining bombs explode and EndGame is not called here; EndGame is otherwise reached through
    /// the INGAME_ALLBOMBS_TRIGGERED observer registered in Start.
    /// </summary>
    public void FinishUpLevel()
    {
        Debug.Log("FinishedLevel");
        EventBroadcaster.Instance.PostEvent(EventNames.INGAME_LEVEL_FINISHED);

        GamePlayMetrics.Instance.LogMovesLeft(GameRules.Instance.GetLimits().MovesLeft);
        Balancing.BalanceMetricsHandler.Instance.OnGameplayFinished();

        SoundManager.Instance.StopSFX("dragon_hint");

        hintHandler.ForceStopHintTimer();
        collectibleHintHandler.Stop();

        bool levelAllowsBombs = Instance.GetBombHandler().CheckLevelAllowsBombs();
        if ( (GameEndHandler.Instance.HasPassedLevel()) 
            && levelAllowsBombs)
        {
            bombHandler.ExplodeAllBombs();
        }
        else 
        {
            EndGame(null);
        }
        shakeHandler.DisableShake();
    }

    /// <summary>
    /// The parameters are ignored, so FinishUpLevel can call this with null.
    /// </summary>
    public void EndGame(Parameters endParams) 
    {
        StateMachine.ToEndGame(); 
    }

    /// <summary>
    /// Turns off the out-of-moves button and withMoves, so AddHitElement rejects new touches from
    /// now on.
    /// </summary>
    public void ShowOutro(string message)
    {
        Debug.Log ("ShowOutro message : " + message);
        GameHudScreen cachedView = (GameHudScreen) ViewHandler.Instance.FindActiveView("GameHUDPanel");
        cachedView.SetOutOfMoveButtonActive(false);

        withMoves = false;
        stateMachine.ToOutro();
        hintHandler.ForceStopHintTimer();
        collectibleHintHandler.Stop();
        
        // Forced completion, forced failure, out-of-moves and time-up messages stop the game at
        // once and skip the level-complete effect.
        if (message == "OUTRO_FORCECOMPLETE_STRING"
            || message == "OUTRO_FORCEFAIL_STRING"
            || message == "OUTRO_OUT_OF_MOVES_STRING"
            || message == "OUTRO_TIMES_UP_STRING")
        {
            StateMachine.StopGame();
        }
        else if (GravityEffectsHandler.Instance.GetIsBombFXShown())
        {
            StartCoroutine(DelayShowOutro(0.8f));
        }
        else
        {
            StartCoroutine(DelayShowOutro(0.5f));
        }
    }

    IEnumerator DelayShowOutro(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        SoundManager.Instance.PlaySFX("level_complete", 0f, 1f);
        GravityEffectsHandler.Instance.ShowLevelCompleteFX(OnLevelCompleteEnd);
    }

    public void OnLevelCompleteEnd()
    {
        StartCoroutine(StopGame(0.2f));
    }

     IEnumerator StopGame(float delay)
    {
        yield return new WaitForSeconds(delay);
        StateMachine.StopGame();
    }

    /// <summary>
    /// Finishes the level 0.1 s after the bonus display ends.
    /// </summary>
    public void OnBonusDisplayEnd()
    {
        StartCoroutine(FinishLevelDelayed(0.1f));
    }

    IEnumerator FinishLevelDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        FinishUpLevel();
    }
    
    /// <summary>
    /// Loading the world map scene destroys this object, so OnDestroy runs the cleanup.
    /// </summary>
    public void LeaveLevel(Parameters parameters)
    {
        Application.LoadLevel("LevelWorldMap");
    }
    
    /// <summary>
    /// Input is accepted only in the in-game or tutorial state.
    /// </summary>
    public bool AllowInput()
    {
        return ( (StateMachine.InInGameState()) || 
            (StateMachine.InTutorialState()) );
    }

    /// <summary>
    /// Only the frame the mouse button is released ends the chain; every other frame, held or not,
    /// just moves the touch position and trail.
    /// </summary>
    public void HandleInput()
    {
        if ( Input.GetMouseButtonUp(0) ) 
        {
            if (isHitTile)
            {
                isHitTile = false;
                hintHandler.ForceResetHint();
                collectibleHintHandler.ForceReset();
            }
            tileHandler.HideTouchedHints();
            bombHandler.HideTouchedHints();
            GravityBlockerUtils.HideTouchHint(blockerHandler.GetBlockers());
            TouchReleased();
        }
        else
        {
            HandleInputMarkers();
        }
    }

    /// <summary>
    /// Same release and move handling as HandleInput, but the tutorial can block all input, and a
    /// release it does not allow throws the chain away instead of clearing tiles.
    /// </summary>
    public void HandleInputTutorial()
    {
        if (!TutorialHandler.Instance.AllowInput())
        {
            return;
        }

        if ( Input.GetMouseButtonUp(0) ) 
        {
            // A non-null result means the released chain would create a bomb, which decides the
            // check CheckIfTutorialAllowsTouch makes.
            GravityTouchElement checkHitTile = tileHandler.GetElementTouched(tileTouchedBomb);
            List<GravityBlocker> blockers = GetBlockerHandler().GetBlockers();
            if (CheckIfTutorialAllowsTouch(checkHitTile != null))
            {
                TouchReleased();
            }
            else
            {
                markerHandler.Reset();
                tileHandler.ResetHitElements();
            }
            GravityTileUtils.ResetHintedTutorialCubes();
            if (blockers.Count > 0)
            {
                GravityBlockerUtils.HideTouchHint(blockers);
            }
            
        }
        else 
        {
            HandleInputMarkers();
        }
    }

    void HandleInputMarkers()
    {
        // The tile handler gets the world position, while the marker line gets it relative to this
        // object's transform.
        Vector3 mouseWorldPos = CamUtils.MousePosInWorld();
        tileHandler.UpdateInput(mouseWorldPos);
        mouseWorldPos -= gameObject.transform.position;
        markerHandler.UpdateHeldLine (mouseWorldPos);
        blockerHandler.UpdateInput();
    }

    /// <summary>
    /// Static, so it is read through WithMoves without an instance; EndGameMoves and ShowOutro
    /// clear it, and RestoreGameMoves and Awake set it.
    /// </summary>
    static bool withMoves = true;
    void EnableInput()
    {
        GameInput.AllowTouch = true;
    }

    void DisableInput()
    {
        GameInput.AllowTouch = false;
    }

    /// <summary>
    /// Paired with RestoreGameMoves: together they toggle both touch input and withMoves, and
    /// restoring also resets the bomb handler's ending trigger.
    /// </summary>
    public void EndGameMoves()
    {
        DisableInput();
        withMoves = false;
    }

    public void RestoreGameMoves()
    {
        EnableInput();
        withMoves = true;
        bombHandler.ResetEndingTrigger();
    }
    public static bool WithMoves
    {
        get
        {
            return withMoves;
        }
    }

    /// <summary>
    /// Level 1 and any level above 20 always allow the release. On other levels with an active
    /// tutorial, a bomb-making chain is cut down to the expected bomb's cube count, or refused if
    /// shorter; other chains follow the tutorial's bomb-explosion or cube-combination rules.
    /// </summary>
    bool CheckIfTutorialAllowsTouch(bool willCreateBomb)
    {
        if (levelNumber == 1)
        {
            if (TutorialHandler.Instance.ignoreTag)
            {
                tileHandler.HideTouchedHints();
            }
            return true;
        }

        if (levelNumber > 20)
        {
            return true;
        }
        

        bool allowTouch = true;
        if (TutorialHandler.Instance.IsTutorialActive())
        {
            if (willCreateBomb)
            {
                int expectedBomb = TutorialHandler.Instance.GetExpectedBombType();
                int expectedTouch = bombHandler.GetBombCubeRequirement((BombType)expectedBomb);
                // Example: expected bomb needs 4 cubes and 6 are touched, so the last 2 are
                // removed and the release is allowed; with exactly 4 it is allowed, and with 3 it
                // is refused.
                if (tileHandler.CountTouchedElements() > expectedTouch)
                {
                    // trim the extra
                    int extraTouch = tileHandler.CountTouchedElements() - expectedTouch;
                    tileHandler.ReduceHitElements(extraTouch);
                }
                else
                {
                    allowTouch = (tileHandler.CountTouchedElements() >= expectedTouch);
                }
            }
            else 
            {
                // A value of 0 or more is read as the type of a touched bomb about to explode.
                int exploding = tileHandler.CheckTouchedBombToExplode();
                if (exploding >= 0)
                {
                    allowTouch = TutorialHandler.Instance.RequiresBombExplosion((BombType)exploding);
                }
                else
                {
                    allowTouch = TutorialHandler.Instance.AllowCubeCombination();
                }
            }
        }

        return allowTouch;
    }

    /// <summary>
    /// The chain, the bomb position, tile count, type and direction are captured before
    /// tileHandler.TouchReleased runs, because that call acts on the touched elements; the bomb is
    /// created after the release and the level refill is scheduled 0.3 s later.
    /// </summary>
    public void TouchReleased()
    {
        List<GravityTouchElement> hitElements = tileHandler.GetTouchedElements();
        GravityTouchElement colorBomb = tileHandler.GetElementTouched(tileTouchedBomb);

        // A chain of 1 or 2 elements plays one of two disappointed sounds; Random.Range with int
        // arguments excludes the upper bound, so the value is 0 or 1.
        if(hitElements.Count <= 2 && hitElements.Count > 0)
        {
	    	int randomValue = Random.Range (0, 2);
			switch (randomValue)
			{
                case 0:
                    SoundManager.Instance.PlaySFX("CubeSad", 0f, 1f);
                    break;
                case 1:
                    SoundManager.Instance.PlaySFX("CubeDisappointed", 0f, 1f);
                    break;
			}
        }

        bool createColorBomb = (colorBomb != null);
        Vector3 colorBombPos = Vector3.zero;
        int colorBombTileCount = 0;
        TileType colorBombType = TileType.Type1;
        bool isHorizontal = true;
        if (createColorBomb)
        {
            colorBombPos = colorBomb.transform.localPosition;
            colorBombTileCount = hitElements.Count;
            colorBombType = colorBomb.GravityTileType;

            if (hitElements.Count >= 2)
            {
                Vector3 lastPos = hitElements[hitElements.Count - 1].transform.position;
                Vector3 prevPos = hitElements[hitElements.Count - 2].transform.position;
                Vector3 direction = lastPos - prevPos;

                // Direction comes from the last two chain elements; for example a step of (0.5,
                // 1.2) gives a vertical bomb, and equal components count as horizontal.
                isHorizontal = (Mathf.Abs(direction.x) >= Mathf.Abs(direction.y));
            }
            colorBomb = null;
        }

        // Blocker hit flags are kept while a color bomb explosion is in progress.
        if (!GamePlayVariables.BombColorExploded)
            blockerHandler.ResetBlockerHitFlags();

        markerHandler.Reset();

        bool shakeTriggered = false;
        int totalTouched = tileHandler.CountTouchedElements();
        int movesLeft = GameRules.Instance.GetLimits().MovesLeft;
        Vector3 lastTouchedPos = Vector3.zero;
        if (hitElements.Count > 0)
        {
            lastTouchedPos = hitElements[ hitElements.Count-1 ].transform.position;
        }

        // True when the release cleared tiles; only then are the happy sound, the blocker update,
        // the shake trail and the objective check run.
        if ( tileHandler.TouchReleased() )
        {
	    	int randomValue = Random.Range (0, 4);
			switch (randomValue)
			{
                case 0:
                    SoundManager.Instance.PlaySFX("CubeHPY01", 0f, 1f);
                    break;
                case 1:
                    SoundManager.Instance.PlaySFX("CubeHPY02", 0f, 1f);
                    break;
                case 2:
                    SoundManager.Instance.PlaySFX("CubeHPY03", 0f, 1f);
                    break;
                case 3:
                    SoundManager.Instance.PlaySFX("CubeHPY04", 0f, 1f);
                    break;
			}
            shakeTriggered = true;
            blockerHandler.TouchFinished(movesLeft); 
            ShowShakeTrail(lastTouchedPos); 
        }

        if (createColorBomb)
        {
            bombHandler.CreateBombAt(colorBombPos, colorBombTileCount, colorBombType, isHorizontal);
        }

        FillGravityLevelDelayed(0.3f);
        GamePlayMetrics.Instance.LogMoveFinished(totalTouched);

        if (shakeTriggered)
        {
            GameRules.Instance.GetObjectives().CheckComplete(true);
        }
    }

    /// <summary>
    /// Ignored outside the in-game state; otherwise it resets hints and markers, refills after 0.3
    /// s, and checks objectives as a move would.
    /// </summary>
    public void BombTriggered()
    {
        if (StateMachine.InInGameState())
        {
            hintHandler.ForceResetHint();
            collectibleHintHandler.ForceReset();
            blockerHandler.ResetBlockerHitFlags();
            markerHandler.Reset();
            FillGravityLevelDelayed(0.3f);

            GamePlayMetrics.Instance.LogBombTriggeredOnPress(bombTapUsesMoves);
            GameRules.Instance.GetObjectives().CheckComplete(true);
        }
    }

    public void NotifyTouchedObjects(List<GravityTouchElement> touchedElements)
    {
        blockerHandler.TouchedTileInBlocker(touchedElements);
    }

    public void CheckHitObjects(List<GravityTouchElement> hitElements)
    {
        impurityHandler.CheckHitImpurities(hitElements);
        blockerHandler.HitBlocker(hitElements);
    }

    /// <summary>
    /// Discards the current chain without scoring it.
    /// </summary>
    public void TouchCancelled()
    {
        markerHandler.Reset();
        tileHandler.HideTouchedHints();
        bombHandler.HideTouchedHints();
        tileHandler.ResetHitElements();
    }

    /// <summary>
    /// Returns true only when the element was added to the chain. Touches are rejected while
    /// paused, on inactive objects, with no mouse button held unless a simulation runs, after moves
    /// ended, or while a booster is active.
    /// </summary>
    public bool AddHitElement(GravityTouchElement hitElement)
    {
        if (GamePauseHandler.Instance.IsPaused()) 
        {
            return false;
        }

        if (!hitElement.gameObject.activeSelf)
        {
            return false;
        }
		
		if (!Input.GetMouseButton(0) && !GamePlayVariables.SimulationActive )
		{
			return false;
		}

        if (!GamePlayManager.WithMoves)
        {
            return false;
        }

        if (GravityBoosterHandler.Instance.HasActiveBooster)
        {
            return false;
        }

        if (tileHandler.AddHitElement(hitElement))
        {
            if (tileHandler.AllowTouchBurst())
            {
                hintHandler.ForceStopHintTimer();
            }
            isHitTile = true;
            collectibleHintHandler.Stop();
            markerHandler.AddPoint(hitElement.gameObject, tileHandler.GetTouchedElements());

            // Metrics see a new move start only when the chain has its first element.
            if (tileHandler.CountTouchedElements() == 1)
            {
                GamePlayMetrics.Instance.LogTileTouchStarted();
            }

            return true;
        }
        else if (tileHandler.AllowUnTouch(hitElement))
        {
            markerHandler.RemoveLastMarker( tileHandler.GetTouchedElements() );
            tileHandler.RemoveLastHitElement();
        }

        return false;
    }

    public void FillGravityLevelDelayed(float secs = 0.3f)
    {
        StartCoroutine(FillLevelDelayed(secs));
    }

    IEnumerator FillLevelDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
         FillGravityLevel();
    }

    /// <summary>
    /// Returns false without filling during an active tutorial on a tutorial booster level, so
    /// callers can tell that no fill happened.
    /// </summary>
    public bool InitialFillGravityLevel()
    {
        if ( TutorialHandler.Instance.InTutorialBoosterLevel()
            && TutorialHandler.Instance.IsTutorialActive() )
        {
            return false;
        }

        FillGravityLevel();
        return true;
    }

    /// <summary>
    /// While a tutorial is active no cubes are added; level 49 still runs ExecuteDestroyedMeat.
    /// Otherwise the count of valid blockers is passed to the tile fill, and a collectible and
    /// INGAME_CUBES_ADDED follow only when at least one cube was created.
    /// </summary>
    public void FillGravityLevel()
    {
        if ( TutorialHandler.Instance.IsTutorialActive() )
        {
            if (levelNumber == 49)
            {
                blockerHandler.ExecuteDestroyedMeat();
            }
            return;
        }

        int blockerCount = blockerHandler.CountValidBlockers(-1);
        int tileCount = tileHandler.FillLevelTiles(blockerCount);
        GamePlayMetrics.Instance.LogCubesCreated(tileCount);

        if (tileCount > 0)
        {
            collectibleHandler.CreateCollectible();
            EventBroadcaster.Instance.PostEvent(EventNames.INGAME_CUBES_ADDED);
        }

        blockerHandler.ExecuteDestroyedMeat();

        fillLevelCounter++;
        if (fillLevelCounter == 1)
        {
            EventBroadcaster.Instance.PostEvent(EventNames.ON_INGAME_FIRST_CUBE_DROP);
        }
        
    }

    public List<GravityBomb> GetBombsWithTileType(TileType type)
    {
        return bombHandler.GetBombsOfTileType(type);
    }

    /// <summary>
    /// Always returns tiles of the type; bombs of the type are added only when bombTapMechanism is
    /// off.
    /// </summary>
    public List<GravityTouchElement> GetAllGravityElementsOfType(TileType type)
    {
        List<GravityTouchElement> touchElements = new List<GravityTouchElement>();
        List<GravityTile> tiles = GravityTileUtils.GetTilesWithType(type);

        for (int i = 0; i < tiles.Count; i++)
        {
            touchElements.Add(tiles[i]);
        }

        if (!bombTapMechanism)
        {
            List<GravityBomb> bombs = GetBombsWithTileType(type);
            for (int i = 0; i < bombs.Count; i++)
            {
                touchElements.Add(bombs[i]);
            }
        }

        return touchElements;
    }

    /// <summary>
    /// Returns only tiles of the type marked as tutorial objects; bombs are never included.
    /// </summary>
    public List<GravityTouchElement> GetAllTutorialElementOfType(TileType type)
    {
        List<GravityTouchElement> touchElements = new List<GravityTouchElement>();
        List<GravityTile> tiles = GravityTileUtils.GetTilesWithType(type);

        for (int i = 0; i < tiles.Count; i++)
        {
            GravityTouchElement t = tiles[i];
            if (t.isTutorialObject)
            {
                touchElements.Add(t);
            }
        }

        return touchElements;
    }

    public GravityCollectibleHandler GetCollectibleHandler()
    {
        return collectibleHandler;
    }

    public GravityTileHandler GetTileHandler()
    {
        return tileHandler;
    }

    public GravityBlockerHandler GetBlockerHandler()
    {
        return blockerHandler;
    }

    public GravityBombHandler GetBombHandler()
    {
        return bombHandler;
    }

    public HintHandler GetHintHandler()
    {
        return hintHandler;
    }

    public ObstacleHintHandler GetObstacleHintHandler()
    {
        return obstacleHintHandler;
    }

    public CollectibleHintHandler GetCollectibleHintHandler()
    {
        return collectibleHintHandler;
    }

    /// <summary>
    /// Changes only the local field; the saved progression level is not updated.
    /// </summary>
    public void SetLevelNumber(int levelNumber)
    {
        this.levelNumber = levelNumber;
    }

    public int GetLevelNumber()
    {
        return levelNumber;
    }

    public MarkerHandler GetMarkerHandler()
    {
        return markerHandler;
    }

    /// <summary>
    /// These three return the reward flags read once in Start.
    /// </summary>
    public bool GetRewardAvailableWhirlwind()
    {
        return isRewardAvailableWhirlwind;
    }

    public bool GetRewardAvailableLimestone()
    {
        return isRewardAvailableLimestone;
    }

    public bool GetRewardAvailableMagicdust()
    {
        return isRewardAvailableMagicdust;
    }

    /// <summary>
    /// Called from TouchReleased with the last touched element's position when a release clears
    /// tiles.
    /// </summary>
    public void ShowShakeTrail(Vector3 trailStartPosition)
    {
        shakeHandler.ShowTrail(trailStartPosition);
    }

	public ShakeHandler GetShakeHandler()
	{
		return shakeHandler;
	}
}
