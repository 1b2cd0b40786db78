/*
 * Records what the player does during a level as named counters in GamePlayData, and passes
 * results on to objectives, move limits, HUD events, analytics and lifetime quest totals. Awake
 * registers the component as the static instance. Start loads the current level's profile data,
 * creates the key lists and subscribes to score changes. SetupEvents reads the minimum combo,
 * clears the store and writes zero to the fixed counters. Log methods add to or overwrite
 * counters, and some also notify GameRules or post EventBroadcaster events. Lists remember which
 * dynamic keys were written, so that SaveQuestMetrics can gather them for GameTotalMetrics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GravityInGame;


public class GamePlayMetrics : MonoBehaviour
{
	/// <summary>
	/// If this is left unassigned in the inspector, Awake looks for the component on the same
	/// GameObject.
	/// </summary>
	[SerializeField] private GamePlayData gameplayData;
	/// <summary>
	/// These five lists hold, without duplicates, the dynamic keys written this level: cube names,
	/// chain lengths, bomb types, blocker types and collectible types. They are created in Start,
	/// so they are null until Start has run.
	/// </summary>
	private List<string> cubeNamesCollected;
	private List<string> bombsCreated;
	private List<int> cubeChains;
	private List<string> blockersCollected;
	private List<string> collectibles;

    // Members
    private static GamePlayMetrics instance;
    /// <summary>
    /// Seconds accumulated by UpdatePlayTime; the stored counter keeps only the whole part.
    /// </summary>
    private float playTime = 0.0f;
    /// <summary>
    /// Updated only by OnPlayerScoreChanged. The star checks in AddScore read this field, not
    /// GetScore.
    /// </summary>
    private int currentScore;
    private int currentLevel;
    private ProfileLevelMetric profileMetric;
    /// <summary>
    /// Chains shorter than this count as failed moves. It stays 3 until SetupEvents reads
    /// CUBE_MINIMUM_COMBO.
    /// </summary>
    private int minimumCombo = 3;
	
	public static GamePlayMetrics Instance
	{
		get
		{
			return instance;
		}
	}
	
	
	
	// Properties - Unity Interface
	// Use this for initialization
	void Awake ()
	{
		instance = this;
        
        playTime = 0.0f;

		if (gameplayData == null)
        {
        	gameplayData = transform.GetComponent<GamePlayData>();
        }
	}
	
	// Use this for initialization
	void Start () 
	{
		// Needs LevelProgressionManager and ProfileLevelSystem to exist already. The profile data
		// for this level is reset before play begins.
		currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();

		profileMetric = ProfileLevelSystem.Instance.GetLevelData(currentLevel);
		profileMetric.Reset();
	    cubeNamesCollected = new List<string>();
	    bombsCreated = new List<string>();
	    cubeChains = new List<int>();
	    blockersCollected = new List<string>();
	    collectibles = new List<string>();
		
		EventBroadcaster.Instance.AddObserver(EventNames.ON_PLAYER_SCORE_CHANGED, OnPlayerScoreChanged);
	}

	void Update()
	{
		
	}

	void OnDestroy()
	{
		// Removes the observer by event name only; no handler is passed.
		EventBroadcaster.Instance.RemoveObserver(EventNames.ON_PLAYER_SCORE_CHANGED);
	}
	
	// Methods
	public void SetupEvents()
	{
		minimumCombo = GameConstants.Instance.Get<int>("CUBE_MINIMUM_COMBO");
		
        // Clears every counter first, including dynamic keys from an earlier level. The fixed keys
        // below are then written as zero, so they exist before any logging happens.
        gameplayData.ResetData();
        
        // important to not to forget to reset everything.
        gameplayData.SetData(GameMetricNames.SCORE, 0);
        gameplayData.SetData(GameMetricNames.PLAY_TIME, 0);

        gameplayData.SetData(GameMetricNames.MOVES_FAILED, 0);
        gameplayData.SetData(GameMetricNames.MOVES_SUCCESS, 0);

        gameplayData.SetData(GameMetricNames.MOVES_STARTED, 0);
        gameplayData.SetData(GameMetricNames.OBJECTIVE_CURRENT, 0);
        gameplayData.SetData(GameMetricNames.OBJECTIVE_TOTAL, 0);
        
        gameplayData.SetData(GameMetricNames.CUBES_CREATED, 0);
        gameplayData.SetData(GameMetricNames.CUBES_DESTROYED, 0);
        
        gameplayData.SetData(GameMetricNames.BOMBS_CREATED, 0);
        gameplayData.SetData(GameMetricNames.BOMBS_TRIGGERED, 0);
        
        gameplayData.SetData(GameMetricNames.BOMBS_CREATED_END, 0);
        gameplayData.SetData(GameMetricNames.BOMBS_TRIGGERED_END, 0);

        gameplayData.SetData(GameMetricNames.COLLECTIBLES_CREATED, 0);
        gameplayData.SetData(GameMetricNames.COLLECTIBLES_DESTROYED, 0);
        
        gameplayData.SetData(GameMetricNames.SHAKE_USED, 0);
        
        gameplayData.SetData(GameMetricNames.BLOCKER_DESTROYED, 0);
        gameplayData.SetData(GameMetricNames.DISEASE_CREATED, 0);
        gameplayData.SetData(GameMetricNames.DISEASE_DESTROYED, 0);
        
        gameplayData.SetData(GameMetricNames.BOSS_DAMAGED, 0);

        // Writes Cube_Collected_0 through Cube_Collected_4.
        for (int i = 0; i < 5; i++)
        {
            gameplayData.SetData(GameMetricNames.CUBE_COLLECTED + i.ToString(), 0);
        }
        
		gameplayData.SetData(GameMetricNames.STARS, 0);
		gameplayData.SetData(GameMetricNames.BOOSTERS_USED, 0);
		
		// Runs last, so contagious impurities already on the board are counted after
		// DISEASE_CREATED has been zeroed.
		PrepareMetricsForLoadedBlockers();
	}
	
	
	public void PrepareMetricsForLoadedBlockers()
	{
		// Impurities that are placed when the level loads count as diseases created. A count of
		// zero logs nothing.
		int diseaseCount = GravityBlockerUtils.CountBlockers(BlockerType.IMPURITY_CONTAGIOUS);
        if (diseaseCount > 0)
        {
            LogDiseaseCreated(diseaseCount);
        }
	}
	
	
	// Analytics Properties
	
	public void LogCubesCreated(int cubesCount)
	{
        gameplayData.AddToData(GameMetricNames.CUBES_CREATED, cubesCount);
    }
    
    
    public void LogTileTouchStarted()
    {
		gameplayData.AddToData(GameMetricNames.MOVES_STARTED, 1);
    }
    
    
    /// <summary>
    /// With minimumCombo 3, a chain of 4 adds one to Chain_Cubes_4, remembers length 4 for
    /// SaveQuestMetrics, adds one to MOVES_SUCCESS and uses up a move in the limits. A chain of 2
    /// only adds one to MOVES_FAILED and uses no move.
    /// </summary>
    public void LogMoveFinished(int tileCount)
	{
		if (tileCount >= minimumCombo)
		{
			string chainCubes = GameMetricNames.CHAIN_CUBES + tileCount;
			gameplayData.AddToData(chainCubes, 1);
			
			if (!cubeChains.Contains(tileCount))
			{
			    cubeChains.Add(tileCount);
			}

		    gameplayData.AddToData(GameMetricNames.MOVES_SUCCESS, 1);
		    
		    // valid move. use up in limited moves game
            GameRules.Instance.GetLimits().MovePerformed(true);
		}
		else
		{
		    gameplayData.AddToData(GameMetricNames.MOVES_FAILED, 1);
		}
    }
    
    
    /// <summary>
    /// Only affects move limits; no counter changes here.
    /// </summary>
    public void LogBombTriggeredOnPress(bool moveUsed)
	{
        if (moveUsed)
        {
            GameRules.Instance.GetLimits().MovePerformed(true);
        }
    }
    
    
    
    public void LogTilesDestroyed(int tileCount)
	{
        gameplayData.AddToData(GameMetricNames.CUBES_DESTROYED, tileCount);
	}
	
	public void LogTileDestroyed()
	{
        gameplayData.AddToData(GameMetricNames.CUBES_DESTROYED, 1);
	}
	
    public void LogBlockerDestroyed()
    {
		LogBlockersDestroyed(null);
    }
    
    /// <summary>
    /// Null stands for a single blocker of unknown type, so it adds one. A list adds its Count.
    /// Either value, null included, is then passed to the objectives.
    /// </summary>
    public void LogBlockersDestroyed(List<BlockerType> blockerTypesDestroyed)
    {
	    if (blockerTypesDestroyed == null)
	    {
		    gameplayData.AddToData(GameMetricNames.BLOCKER_DESTROYED, 1);
	    }
	    else
	    {
		    gameplayData.AddToData(GameMetricNames.BLOCKER_DESTROYED, blockerTypesDestroyed.Count);
	    }
	    
	    GameRules.Instance.GetObjectives().BlockerDestroyed(blockerTypesDestroyed);
    }
    
	
	public void LogImpurityDestroyed(int destroyedImpurities = 1)
	{
		gameplayData.AddToData(GameMetricNames.IMPURITY_DESTROYED, destroyedImpurities);
		
		GameRules.Instance.GetObjectives().ImpurityDestroyed(destroyedImpurities);
	}
	
	/// <summary>
	/// Counts each destroyed blocker under its enum name, in the same store as the fixed keys, and
	/// remembers the name. BLOCKER_DESTROYED is not touched here.
	/// </summary>
	public void LogObstaclesDestroyed(List<BlockerType> blockerTypesDestroyed)
	{
		for (int i = 0; i < blockerTypesDestroyed.Count; i++)
		{
			string obstacleType = blockerTypesDestroyed[i].ToString();

			gameplayData.AddToData(obstacleType, 1);
			
			if (!blockersCollected.Contains(obstacleType))
			{
			    blockersCollected.Add(obstacleType);
			}
		}
	}
	
	
	/// <summary>
	/// Bomb type totals are shared by in-play and end bombs. Analytics runs after the increment, so
	/// the count it reads includes this bomb.
	/// </summary>
	public void LogBombCreated(BombType btype)
	{
		LogBombTypeCreated(btype);
		gameplayData.AddToData(GameMetricNames.BOMBS_CREATED, 1);
		ReportBombAnalytics(true, btype);
    }
    
    public void LogBombTriggered(BombType btype)
    {
        gameplayData.AddToData(GameMetricNames.BOMBS_TRIGGERED, 1);
        ReportBombAnalytics(false, btype);
    }
    
    
    /// <summary>
    /// Same steps as LogBombCreated, but the total goes to the separate end-of-level counter.
    /// </summary>
    public void LogBombCreatedEnd(BombType btype)
    {
    	LogBombTypeCreated(btype);
    	gameplayData.AddToData(GameMetricNames.BOMBS_CREATED_END, 1);
    	ReportBombAnalytics(true, btype);
    }
	
	public void LogBombTriggeredEnd(BombType btype)
	{
	    gameplayData.AddToData(GameMetricNames.BOMBS_TRIGGERED_END, 1);
	    ReportBombAnalytics(false, btype);
	}
	
	
	
	public void LogShakeUsed()
	{
        gameplayData.AddToData(GameMetricNames.SHAKE_USED, 1);
	}
	
	
	/// <summary>
	/// Builds one slot per tile type, sized by TileDataHandler. It then counts only the elements
	/// that LogTileCollected accepts, and collects their GravityTile components for the quest
	/// totals.
	/// </summary>
	public void LogTilesCollected(List<GravityTouchElement> elementsCollected)
	{
        if (elementsCollected == null || elementsCollected.Count <= 0)
        {
            return;
        }

        List<int> tilesCollected = new List<int>();
        List<GravityTile> tiles = new List<GravityTile>();
        
        for (int i = 0; i < TileDataHandler.Instance.GetMaxData(); i++)
		{
            tilesCollected.Add(0);
		}
        
        for (int i = 0; i < elementsCollected.Count; i++)
        {
       	 	if (LogTileCollected(elementsCollected[i]))
       	 	{
				int type = (int)elementsCollected[i].GravityTileType;

				// Types outside the slot range are still counted in the store by LogTileCollected;
				// they are only left out of the event below.
				if (type >= 0 && type < tilesCollected.Count)
				{
					tilesCollected[type]++;
				}

				if (elementsCollected[i].IsTile())
				{
					GravityTile tile = elementsCollected[i].GetComponent<GravityTile>();
					tiles.Add(tile);
				}
			}
        }

		LogCubesCollected(tiles);
		
        Parameters parameters = new Parameters();

        for (int i = 0; i < tilesCollected.Count; i++)
        {
            // Event keys are cubeType0, cubeType1 and so on, in the order of tile type.
            parameters.PutExtra("cubeType" + i, tilesCollected[i]);
        }
        
        
		EventBroadcaster.Instance.PostEvent(EventNames.ON_LOG_CUBES_COLLECTED, parameters);

		
		Parameters parameters2 = new Parameters();
		// Sends the full element count, including elements that LogTileCollected rejected.
		parameters2.PutExtra("cubes", elementsCollected.Count);
		EventBroadcaster.Instance.PostEvent(EventNames.SHAKE_CUBE_COLLECT_UPDATE, parameters2);
    }

    
    /// <summary>
    /// A tile is rejected if it is attached to an obstacle or if HasNoDelayDestroy is false.
    /// Elements that are not tiles are always accepted. An accepted type 2 adds one to
    /// Cube_Collected_2.
    /// </summary>
    public bool LogTileCollected(GravityTouchElement element)
    {
        int type = (int) element.GravityTileType;
        bool collected = false;
        bool notAttached = true;
        if (element.IsTile())
        {
            GravityTile tile = element.gameObject.GetComponent<GravityTile>();
            if (tile.IsAttachedToObstacle() || !tile.HasNoDelayDestroy())
            {
                notAttached = false;
            }
        }
        
        
        if (notAttached)
        {
            string name = GameMetricNames.CUBE_COLLECTED + type;
            gameplayData.AddToData(name, 1);

            collected = true;
        }

        return collected;
    }
    
    
    public void LogCollectibleCreated()
	{
        gameplayData.AddToData(GameMetricNames.COLLECTIBLES_CREATED, 1);
	}
    
    
    /// <summary>
    /// The collectible is counted three ways: in the shared total, under its enum name, and in the
    /// objectives. The HUD is then refreshed from the cube counters.
    /// </summary>
    public void LogCollectibleDestroyed(CollectibleType objectTypeCollected)
    {
        gameplayData.AddToData(GameMetricNames.COLLECTIBLES_DESTROYED, 1);
	    GameRules.Instance.GetObjectives().UpdateObjectsCollected(objectTypeCollected);
	    
	    // get the enum type as string.
	    string collectibleType = objectTypeCollected.ToString();

	    if (!collectibles.Contains(collectibleType))
		{
			collectibles.Add(collectibleType);
		}
	    
	    gameplayData.AddToData(collectibleType, 1);
	    
	    UpdateGameHud();
    }
    
	
	public void LogBossDamaged()
	{
		gameplayData.AddToData(GameMetricNames.BOSS_DAMAGED, 1);
		GameRules.Instance.GetObjectives().BossDamaged();
		
		
		// Randomly select which boss damaged sound will be played
		int i = UnityEngine.Random.Range(0, 3);
		switch (i)
		{
		case 0:
			SoundManager.Instance.PlaySFX("boss_damaged01", 0.0f, 1f);
			break;
		case 1:
			SoundManager.Instance.PlaySFX("boss_damaged02", 0.0f, 1f);
			break;
		case 2:
			SoundManager.Instance.PlaySFX("boss_damaged03", 0.0f, 1f);
			break;
		}
	}
	
	
	public void LogGachaUsed(string gachaName)
	{
		gameplayData.AddToData(GameMetricNames.GACHA + "_" + gachaName, 1);
	}
	
	
	
	
	
	
	/// <summary>
	/// Adds this frame's deltaTime, so the caller has to call it once per frame. For example, 12.7
	/// seconds is stored as 12.
	/// </summary>
	public void UpdatePlayTime()
	{
        playTime += Time.deltaTime;

        gameplayData.SetData(GameMetricNames.PLAY_TIME, (int) playTime);
    }
    
    
    public void UpdateObjectiveStats(int current, int goal)
    {
        gameplayData.SetData(GameMetricNames.OBJECTIVE_CURRENT, current);
        gameplayData.SetData(GameMetricNames.OBJECTIVE_TOTAL, goal);

    	// Objective counters are overwritten, not added to. The completion sent to analytics is
    	// clamped to 0 to 1.
    	float completion = GravityAnalytics.Instance.GetObjectivePercentageComplete(current, goal);
	    GravityAnalytics.Instance.SetData(GravityAnalyticsKeys.OBJECTIVE_GOAL, goal);
	    GravityAnalytics.Instance.SetData(GravityAnalyticsKeys.OBJECTIVE_CURRENT, current);
	    GravityAnalytics.Instance.SetData(GravityAnalyticsKeys.COMPLETION, Mathf.Clamp(completion, 0.0f, 1.0f));
    }
    
    /// <summary>
    /// Returns x as the current value and y as the goal. Unset counters read as 0.
    /// </summary>
    public Vector2 GetObjectiveStats()
    {
        int current = gameplayData.GetData(GameMetricNames.OBJECTIVE_CURRENT);
        int goal = gameplayData.GetData(GameMetricNames.OBJECTIVE_TOTAL);
        
        return new Vector2((float)current, (float)goal);
    }
    
    public void LogDiseaseCreated(int diseases = 1)
    {
        gameplayData.AddToData(GameMetricNames.DISEASE_CREATED, diseases);
    }
    
    
    public void LogDiseaseDestroyed(int diseases = 1)
    {
        gameplayData.AddToData(GameMetricNames.DISEASE_DESTROYED, diseases);
	
	    GameRules.Instance.GetObjectives().UpdateRemoveItemCounters();
	
	    UpdateGameHud();
    }
    
    
    /// <summary>
    /// Clamps the count to the range 0 to 3, so 5 is stored as 3 and -1 as 0. Quest totals gain
    /// stars only when the level was passed.
    /// </summary>
    public void LogStarCount(int starCount)
    {
	    starCount = Mathf.Clamp(starCount, 0, 3);
        gameplayData.SetData(GameMetricNames.STARS, starCount);

        bool isWin = GameEndHandler.Instance.HasPassedLevel();
	    
	    if (isWin)
	    {
	    	GameTotalMetrics.AddToMetric(QuestMetricNames.STARS_COLLECTED, starCount);
	    }
    }
    
    
    public void LogBoosterUsed()
    {
        gameplayData.AddToData(GameMetricNames.BOOSTERS_USED, 1);
    }

    /// <summary>
    /// Counts the booster, posts a hint-hide event carrying the booster type as an int when asked
    /// to, and then refreshes the booster amounts.
    /// </summary>
    public void LogIngameBoosterUsed(BoosterConstants.MainGameBoosterType boosterType, bool hideBoosterHint = true)
    {
	    LogBoosterUsed();

	    if (hideBoosterHint)
	    {
		    Parameters param = new Parameters();
		    param.PutExtra("type", (int)boosterType);
		    EventBroadcaster.Instance.PostEvent(EventNames.BOOSTER_HIDE_HINT, param);
	    }
	    
	    
	    // similar process exists in BoosterManager.LogBoosterUsed...
	    // make sure these methods are not messing with each other's methods and proper methods are used.
	    GravityBoosterHandler.Instance.UpdateBoosterAmounts();
    }


    public void LogMovesLeft(int movesLeft)
    {
        gameplayData.SetData(GameMetricNames.MOVES_LEFT, movesLeft);
    }


	/// <summary>
	/// Builds the cube list from the counters, pushes it to the objectives, and then posts
	/// ON_UPDATE_OBJECTIVE so the HUD can redraw.
	/// </summary>
	private void UpdateGameHud()
	{
	    List<int> cubesCollected = GetCollectedCubes();
        
        GameRules.Instance.GetObjectives().UpdateTilesCollected(cubesCollected);
        
        EventBroadcaster.Instance.PostEvent(EventNames.ON_UPDATE_OBJECTIVE);
	}
    
    
    public void OverrideScore(int score)
    {
        gameplayData.SetData(GameMetricNames.SCORE, score);
    }
    
    
    /// <summary>
    /// Adds to the counter and passes the new total to the objectives. It then posts
    /// ON_PLAYER_SCORE_CHANGED, which OnPlayerScoreChanged on this component also receives to set
    /// currentScore.
    /// </summary>
    public void AddScore(int additionalScore)
    {
        int prevScore = GetScore();
        
        gameplayData.AddToData(GameMetricNames.SCORE, additionalScore);
	    GameRules.Instance.GetObjectives().SetScore(GetScore());

		Parameters parameters = new Parameters();
	    parameters.PutExtra(GameHudScreen.PLAYER_SCORE_KEY, GetScore());
		EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_SCORE_CHANGED, parameters);

	    // Analytics keeps the highest score seen; a lower total leaves it unchanged.
	    int maxScore = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.SCORE);
	    int newScore = GetScore();
	    if (newScore > maxScore)
	    {
	        GravityAnalytics.Instance.SetData(GravityAnalyticsKeys.SCORE, newScore);
	    }
	    
	    Parameters starParam = new Parameters();
		// The star effect appears at the last stored interaction position.
		Vector3 pos = GravityInGame.GamePlayVariables.lastInteractedElementPosition;
	    starParam.PutExtra("x", pos.x);
	    starParam.PutExtra("y", pos.y);
	    starParam.PutObjectExtra("rotation", Quaternion.identity);
	    
	    
	    // Each of the three star checks runs on every call, independently of the others. A star
	    // that is earned posts its own event plus INGAME_STARSCORE_REACHED.
	    if (profileMetric.IsFirstStarEarned(currentScore))
	    {
                   EventBroadcaster.Instance.PostEvent(EventNames.SCORE_FIRST_STAR_REACHED, starParam);
                   EventBroadcaster.Instance.PostEvent(EventNames.INGAME_STARSCORE_REACHED, starParam);
	    }
	    if (profileMetric.IsSecondStarEarned(currentScore))
	    {
                   EventBroadcaster.Instance.PostEvent(EventNames.SCORE_SECOND_STAR_REACHED, starParam);
                   EventBroadcaster.Instance.PostEvent(EventNames.INGAME_STARSCORE_REACHED, starParam);
               }
	    if (profileMetric.IsThirdStarEarned(currentScore))
	    {
                   EventBroadcaster.Instance.PostEvent(EventNames.SCORE_THIRD_STAR_REACHED, starParam);
                   EventBroadcaster.Instance.PostEvent(EventNames.INGAME_STARSCORE_REACHED, starParam);
               }
	    
        UpdateGameHud();
    }

	public void OnPlayerScoreChanged(Parameters parameters)
	{
		int score = parameters.GetIntExtra(GameHudScreen.PLAYER_SCORE_KEY, 0);
		currentScore = score;
	}
    
    
    /// <summary>
    /// The base AddScore runs first, so any star events it posts use the previously stored
    /// position. The new position takes effect from the next call.
    /// </summary>
    public void AddScore(int additionalScore, Vector3 position)
    {
        AddScore(additionalScore);
        
        GravityInGame.GamePlayVariables.UpdateLastPosition(position);
        
        GravityEffectsHandler.Instance.CreateScoreEffect(additionalScore, position);
    }

    /// <summary>
    /// Same steps as the positioned AddScore.
    /// </summary>
    public void AddExtraScore(int additionalScore, Vector3 position)
    {
        AddScore(additionalScore);

        GravityInGame.GamePlayVariables.UpdateLastPosition(position);

        GravityEffectsHandler.Instance.CreateScoreEffect(additionalScore, position);
    }
    
    public int GetScore()
    {
        return gameplayData.GetData(GameMetricNames.SCORE);
    }
    
    
    /// <summary>
    /// True only when all four counters are zero or below. Counters that are missing read as 0.
    /// </summary>
    public bool NoSuccessfulPlayerInteraction()
    {
        int movesSuccess = gameplayData.GetData(GameMetricNames.MOVES_SUCCESS);
        int impuritiesDestroyed = gameplayData.GetData(GameMetricNames.IMPURITY_DESTROYED);
        int blockersDestroyed = gameplayData.GetData(GameMetricNames.BLOCKER_DESTROYED);
        int bombsCreated = gameplayData.GetData(GameMetricNames.BOMBS_CREATED);
        
        return (movesSuccess <= 0 && impuritiesDestroyed <= 0 && blockersDestroyed <= 0 && bombsCreated <= 0);
    }
    
    /// <summary>
    /// Returns six entries, where the index is the tile type, for Cube_Collected_0 through
    /// Cube_Collected_5. Keys that were never written read as 0.
    /// </summary>
    public List<int> GetCollectedCubes()
    {
        List<int> cubesList = new List<int>();

        for (int i = 0; i <= 5; i++)
        {
            string cubeName = GameMetricNames.CUBE_COLLECTED + i.ToString();
            int count = gameplayData.GetData(cubeName);
            
            cubesList.Add(count);
        }
        
        return cubesList;
    }
    
	/// <summary>
	/// The label is Created_ or Triggered_ followed by the type. The key ID appends the combined
	/// in-play and end count. For example, with 2 in-play bombs and 1 end bomb created, the next
	/// in-play bomb gives count 4, so each bomb event gets its own analytics key.
	/// </summary>
	private void ReportBombAnalytics(bool created, BombType btype)
	{
		string bombType = string.Empty;
		
		int bombTypeCount = 0;
		string bombTypeKeyID = string.Empty;

		if (created)
		{
		    bombType += "Created_" + btype.ToString();
		
			bombTypeCount = gameplayData.GetData(GameMetricNames.BOMBS_CREATED) +
					gameplayData.GetData(GameMetricNames.BOMBS_CREATED_END);

			bombTypeKeyID = GravityAnalyticsKeys.KEY_CREATED + bombTypeCount;
	    }
	    else
	    {
	        bombType += "Triggered_" + btype.ToString();
	        
			bombTypeCount = gameplayData.GetData(GameMetricNames.BOMBS_TRIGGERED) +
					gameplayData.GetData(GameMetricNames.BOMBS_TRIGGERED_END);

	        bombTypeKeyID = GravityAnalyticsKeys.KEY_TRIGGERED + bombTypeCount;
	    }

		AnalyticsManager.Instance.LevelDesignGameBoardAction(bombType);
		GravityAnalytics.Instance.SetData(bombTypeKeyID, bombType);
    }

    /// <summary>
    /// Reads any counter directly; an unknown key gives 0.
    /// </summary>
    public int GetData(string dataKey)
    {
	    return gameplayData.GetData(dataKey);
    }
    
    
    // QUEST METRICS
    
    public void LogCubesCollected(List<GravityTile> tiles)
    {
        if (tiles != null && tiles.Count > 0)
        {
            for (int i = 0; i < tiles.Count; i++)
            {
                GravityTile tile = tiles[i];
                if (tile.Data != null)
                {
                    gameplayData.AddToData(tile.Data.Name, 1);
                    
                    if (!cubeNamesCollected.Contains(tile.Data.Name))
                    {
                        cubeNamesCollected.Add(tile.Data.Name);
                    }
                }
            }
        }
    }
    
    
    /// <summary>
    /// The counter key is the enum name, so this shares the store with the fixed keys.
    /// </summary>
    public void LogBombTypeCreated(BombType btype)
    {
        if (!bombsCreated.Contains(btype.ToString()))
        {
            bombsCreated.Add(btype.ToString());
        }
        
        gameplayData.AddToData(btype.ToString(), 1);
    }
    
    
    /// <summary>
    /// For each group, reads the current count of every remembered key and sends it to
    /// GameTotalMetrics. Dictionary.Add does not meet duplicate keys here, because each list holds
    /// every key only once.
    /// </summary>
    public void SaveQuestMetrics()
    {
        Dictionary<string, int> collected = new Dictionary<string, int>();

        for (int i = 0; i < cubeNamesCollected.Count; i++)
        {
            string cubeName = cubeNamesCollected[i];
            int count = gameplayData.GetData(cubeName);

            collected.Add(cubeName, count);
        }

        GameTotalMetrics.LogDragonsCollected(collected);
        
        
        Dictionary<int, int> collectedChains = new Dictionary<int, int>();

        for (int i = 0; i < cubeChains.Count; i++)
        {
            int tileNum = cubeChains[i];
            // Rebuilds the same key that LogMoveFinished wrote, for example Chain_Cubes_4 for
            // length 4.
            int count = gameplayData.GetData(GameMetricNames.CHAIN_CUBES + tileNum);

	        collectedChains.Add(tileNum, count);
        }
        
        GameTotalMetrics.LogCubeChains(collectedChains);
        
        
        
        Dictionary<string, int> bombsData = new Dictionary<string, int>();

        for (int i = 0; i < bombsCreated.Count; i++)
        {
            string bombType = bombsCreated[i];
            int count = gameplayData.GetData(bombType);

	        bombsData.Add(bombType, count);
        }
        
        GameTotalMetrics.LogBombsCreated(bombsData);
        
        
        Dictionary<string, int> blockersData = new Dictionary<string, int>();

        for (int i = 0; i < blockersCollected.Count; i++)
        {
            string blockerType = blockersCollected[i];
            int count = gameplayData.GetData(blockerType);

	        blockersData.Add(blockerType, count);
        }
        
        GameTotalMetrics.LogBlockersCollected(blockersData);
        
        
        Dictionary<string, int> collectibleData = new Dictionary<string, int>();

        for (int i = 0; i < collectibles.Count; i++)
        {
            string collectible = collectibles[i];
            int count = gameplayData.GetData(collectible);

	        collectibleData.Add(collectible, count);
        }
        
        GameTotalMetrics.LogCollectibles(collectibleData);
    }
}
