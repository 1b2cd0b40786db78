/*
 * Decides, per level, which difficulty controls run and builds them. Initialize reads the level's
 * rating string and the stored play count and last result, and lets CheckHardRating lower the
 * rating. It then creates the new-cube-type, limit, hinting, cube-drop and shuffle controls in
 * that order. Each is enabled by the level data (only under a HARD rating) or by an active
 * balancing control, and is kept in levelDifficulties for Load and Save. ProcessGameEnd must run
 * when a play ends, because the next Initialize depends on the counter and result it writes.
 */
using UnityEngine;
using GravityCore;
using System.Collections.Generic;
using Balancing;

namespace LevelDifficulty
{
	public class LevelDifficultyHandler : MonoBehaviour 
	{
		//cube type
		[SerializeField]
		private bool newCubeTypeEnabled;
		//..limit
		[SerializeField]
		private bool limitEnabled;
		//..hint
		[SerializeField]
		private bool hintingEnabled;
		//..cube drop
		[SerializeField]
		private bool cubeDropEnabled;
		//..shuffle
		[SerializeField]
		private bool shuffleEnabled;

		/// <summary>
		/// Working rating, which CheckHardRating may lower to NEUTRAL; originalDifficultyRating
		/// keeps the parsed value and is what DifficultyRating returns.
		/// </summary>
		private LevelRating difficultyRating;
		private LevelRating originalDifficultyRating;
		private int levelPlayedCount = 0;
		private bool previousPlayResult;

		private List<LevelDifficultyInterface> levelDifficulties;

		private static LevelDifficultyHandler instance;
		private const string LEVEL_PLAY_COUNT_KEY = "lvldiff_playcounter_";
		private const string LEVEL_RECENT_RESULT_KEY = "lvldiff_result_";

		private bool bypassEasyRating;
		private bool bypassHardRating;
		/// <summary>
		/// Set only on a first play of a HARD or EASY level; together with the level data's flags
		/// it makes controls override their balancing levels.
		/// </summary>
		private bool bypassBalancing = false;

		public LevelRating DifficultyRating
		{
			get
			{
				return originalDifficultyRating;
			}
		}

		public int LevelPlayCount
		{
			get
			{
				return levelPlayedCount;
			}
		}

		public bool PreviousPlayPassed
		{
			get
			{
				return previousPlayResult;
			}
		}

		public static LevelDifficultyHandler Instance
		{
			get
			{
				return instance;
			}
		}

		private void Awake()
		{
			// The serialized toggles are forced off here, so Inspector values are discarded;
			// Initialize sets them per level.
			instance = this;
			levelDifficulties = new List<LevelDifficultyInterface>();
			newCubeTypeEnabled = false;
			limitEnabled = false;
			hintingEnabled = false;
			cubeDropEnabled = false;
			shuffleEnabled = false;
			bypassHardRating = false;
			bypassBalancing = false;
		}

		private void OnDestroy()
		{
			instance = null;
		}


		public void Initialize(GravityGameplayData gameplayData, GravityLevelCreator levelCreator)
		{
			List<GravityObjectivesData> objectiveList = levelCreator.GameObjectivesList;
			GravityLimitsData limitData = levelCreator.GameLimitsData;

			ObjectiveType levelObjective = ObjectiveType.TARGET_SCORE;
			if (objectiveList != null && objectiveList.Count > 0)
			{
				levelObjective = (ObjectiveType)objectiveList[0].type;
			}
			Balancing.BalanceManager.Instance.GetDifficultyHandler().SetLevelObjective(levelObjective);


			List<GravityObjectivesData.RequireCubesData> reqCubes = new List<GravityObjectivesData.RequireCubesData>();

			int level = LevelProgressionManager.Instance.GetCurrentLevel();
			// Number of finished plays before this one; it is 0 on a first play because
			// ProcessGameEnd increments it only when a play ends.
			levelPlayedCount = PlayerPrefs.GetInt(LEVEL_PLAY_COUNT_KEY + level.ToString(), 0);
			previousPlayResult = false;
			// The stored result is read only once two or more plays are recorded, so with one
			// recorded play previousPlayResult stays false; a missing result key reads as passed.
			if (levelPlayedCount > 1)
			{
				int result = PlayerPrefs.GetInt(LEVEL_RECENT_RESULT_KEY + level.ToString(), 1);
				previousPlayResult = (result > 0);
			}
			// An empty rating means NEUTRAL; otherwise Enum.Parse needs the exact name of a
			// LevelRating member and throws on any other text.
			if (string.IsNullOrEmpty(gameplayData.lvlDifficultyRating))
			{
				difficultyRating = LevelRating.NEUTRAL;
				originalDifficultyRating = LevelRating.NEUTRAL;
			}
			else
			{
				difficultyRating = (LevelRating)System.Enum.Parse(typeof(LevelRating), gameplayData.lvlDifficultyRating);
				originalDifficultyRating = difficultyRating;
				CheckHardRating();
			}

			bool gameDataAllowDifficulty = AllowsGameDataDifficulty();
			// AllowsAnyDifficulty is true only for NEUTRAL and HARD, so a level that is still EASY
			// after CheckHardRating gets no controls, and limits from earlier plays are not
			// applied on this path either.
			if (!AllowsAnyDifficulty())
			{
				Debug.Log("Difficulty adjustment not allowed in level - Rating = " + difficultyRating.ToString());
				return;
			}
			if(LandaRen.TutorialHandler.Instance.HasTutorial())
			{
				return;
			}


			//cube type
			bool newCubeTypeEnabled = (gameDataAllowDifficulty && gameplayData.lvlDifficultyCubeTypeEnabled);
			// A result of 0 means the control is inactive or active at level 0. A negative level
			// makes the new control try to remove a tile type; 0 or more makes it add one.
			int newCubeLevel = GetDifficultyActivationLevel(DifficultyControlType.ADD_DRAGON_TYPE);
			if (newCubeTypeEnabled || newCubeLevel != 0)
			{
				if(bypassBalancing && newCubeTypeEnabled)
				{
					// On a first HARD play whose level data enables this control, the balancing
					// level is overridden to 3 before the control reads it.
					BalanceManager.Instance.GetDifficultyHandler().OverrideDifficulty(DifficultyControlType.ADD_DRAGON_TYPE, 3);
				}
				LevelDifficultyNewCubeType newCubeType = new LevelDifficultyNewCubeType();
				newCubeType.IncreaseTileData = newCubeLevel >= 0;
				newCubeType.Initialize(gameplayData, levelCreator);
				levelDifficulties.Add(newCubeType);
			}
			//..limit
			limitEnabled = AllowsBalancingDifficultyControl(DifficultyControlType.LIMIT_ADJUSTMENT);
			if (limitEnabled)
			{
				int adjustAmount = 0;
				DiffControlLimitAdjustment limitAdjust = (DiffControlLimitAdjustment)BalanceManager.Instance.GetDifficultyHandler().GetControl(DifficultyControlType.LIMIT_ADJUSTMENT);
				if(limitAdjust != null)
				{
					adjustAmount = limitAdjust.AdjustmentAmount;
				}
				LevelDifficultyLimit limit = new LevelDifficultyLimit();
				limit.SetLimitData(limitData.limitData);
				limit.Initialize(gameplayData, adjustAmount);
				levelDifficulties.Add(limit);
			}

			// Runs whether or not a limit control was created. It writes the limit stored for this
			// level into limitData, or stores the current one, so the first computed limit stays
			// fixed on replays.
			LevelDifficultyLimit.ApplyPastLimits(limitData);
			//..hint
            bool gameDataEnablesHint = (gameDataAllowDifficulty && gameplayData.lvlDifficultyHintingEnabled);
			hintingEnabled = gameDataEnablesHint || AllowsBalancingDifficultyControl(DifficultyControlType.HINT_PRIORITY);
			if (hintingEnabled)
			{
				if(gameDataEnablesHint && bypassBalancing)
				{
					string priorityString = gameplayData.lvlDifficultyHintingPriority;
					// Only RANDOM and SMALLEST map to override levels, 1 and 3; any other string
					// leaves the balancing level as it is.
					if(priorityString == "RANDOM")
					{
						BalanceManager.Instance.GetDifficultyHandler().OverrideDifficulty(DifficultyControlType.HINT_PRIORITY, 1);
					}
					else if(priorityString == "SMALLEST")
					{
						BalanceManager.Instance.GetDifficultyHandler().OverrideDifficulty(DifficultyControlType.HINT_PRIORITY, 3);
					}
				}


				LevelDifficultyHinting hinting = new LevelDifficultyHinting();
                hinting.Initialize(gameplayData);
				levelDifficulties.Add(hinting);
			}
			//..cube drop
            bool cubeDropGameDataEnabled = (gameDataAllowDifficulty && gameplayData.lvlDifficultyCubeDropEnabled);
            cubeDropEnabled = cubeDropGameDataEnabled || AllowsBalancingDifficultyControl(DifficultyControlType.NEW_CUBES_CONTROL);
			if (cubeDropEnabled)
			{
				if(bypassBalancing && cubeDropGameDataEnabled)
				{
					BalanceManager.Instance.GetDifficultyHandler().OverrideDifficulty(DifficultyControlType.NEW_CUBES_CONTROL, 3);
				}
				LevelDifficultyCubeDrop cubeDrop = new LevelDifficultyCubeDrop();
				// reqCubes is always an empty list at this point.
				cubeDrop.SetRequiredCubes (reqCubes);
				cubeDrop.SetAvoidNeededCubes (gameplayData.lvlDifficultyCubeAdjust);
				cubeDrop.Initialize (gameplayData);
				levelDifficulties.Add(cubeDrop);
			}
			//..shuffle
            bool gameDataAllowShuffle = (gameDataAllowDifficulty && gameplayData.lvlDifficultyShuffleEnabled);
			// Shuffle is set up after cube drop, and its Initialize turns cube drop off and
			// shuffling on, so it overrides the cube drop settings on the shared tile handler.
			shuffleEnabled = gameDataAllowShuffle || AllowsBalancingDifficultyControl(DifficultyControlType.SHUFFLING_CONTROL);
			if (shuffleEnabled)
			{
				if(gameDataAllowShuffle && bypassBalancing)
				{
					BalanceManager.Instance.GetDifficultyHandler().OverrideDifficulty(DifficultyControlType.SHUFFLING_CONTROL, 3);
				}
				LevelDifficultyShuffle shuffle = new LevelDifficultyShuffle();
                shuffle.Initialize(gameplayData);
                levelDifficulties.Add(shuffle);
			}
		}

		/// <summary>
		/// Forwards to every control created by Initialize; before Initialize the list is empty.
		/// </summary>
		public void Load(int level)
		{
			if (levelDifficulties != null)
			{
				for (int i = 0; i < levelDifficulties.Count; i++)
				{
					levelDifficulties[i].Load(level);
				}
			}
		}

		public void Save()
		{
			if (levelDifficulties != null)
			{
				for (int i = 0; i < levelDifficulties.Count; i++)
				{
					levelDifficulties[i].Save();
				}
			}
		}

		public bool AllowsBalancingDifficulty()
		{
			// NEUTRAL and HARD allow balancing controls; EASY allows none.
			return (difficultyRating == LevelRating.NEUTRAL || difficultyRating == LevelRating.HARD);
		}

		public bool AllowsGameDataDifficulty()
		{
			return (difficultyRating == LevelRating.HARD);
		}

		public bool AllowsAnyDifficulty()
		{
			return (AllowsGameDataDifficulty() || AllowsBalancingDifficulty());
		}

		public bool AllowsBalancingDifficultyControl(DifficultyControlType difficultyType)
		{
			if (AllowsBalancingDifficulty())
			{
				return BalanceManager.Instance.GetDifficultyHandler().CheckActive (difficultyType);
			}
			return false;
		}

		public int GetDifficultyActivationLevel(DifficultyControlType difficultyType)
		{
			int level = 0;
			if (BalanceManager.Instance.GetDifficultyHandler().CheckActive(difficultyType))
			{
				level = BalanceManager.Instance.GetDifficultyHandler().GetActiveLevel(difficultyType);
			}
			return level;
		}

		/// <summary>
		/// Uses the current level's stored play count and last result. On a first play, HARD sets
		/// balance rating 0 and EASY sets -2, and both set bypassBalancing. On a replay, a failed
		/// last play drops HARD to NEUTRAL and a passed one drops EASY to NEUTRAL. Example: HARD
		/// with count 2 and last result 0 becomes NEUTRAL, so the level data's flags stop applying.
		/// </summary>
		public void CheckHardRating()
		{
			int level = LevelProgressionManager.Instance.GetCurrentLevel();
			int gamesCount = PlayerPrefs.GetInt(LEVEL_PLAY_COUNT_KEY + level.ToString(), 0);
			if (gamesCount <= 0)
			{
				//this is the first time playing the level
				bypassHardRating = false;
				if (difficultyRating == LevelRating.HARD)
				{
					bypassBalancing = true;
					BalanceManager.Instance.GetDifficultyHandler().SetBalanceRating(0);
					Debug.Log ("DIFFICULTY TO BYPASS BALANCING");
				}
				else if (difficultyRating == LevelRating.EASY)
				{
					bypassBalancing = true;
					BalanceManager.Instance.GetDifficultyHandler().SetBalanceRating(-2);
				}
			}
			else
			{
				int lastResult = PlayerPrefs.GetInt(LEVEL_RECENT_RESULT_KEY + level.ToString(), 1);
				bypassHardRating = (lastResult == 0);
				bypassEasyRating = !(lastResult == 0);
			}

			if (difficultyRating == LevelRating.HARD)
			{
				if (bypassHardRating)
				{
					//disable the rating for this play as the player has failed backtoback
					difficultyRating = LevelRating.NEUTRAL;
					Debug.Log("Bypassing the difficultyRating - setting to normal");
				}
				else
				{
					Debug.Log("Using HARD rating");
				}
			}
			else if (difficultyRating == LevelRating.EASY)
			{
				if (bypassEasyRating)
				{
					difficultyRating = LevelRating.NEUTRAL;
				}
			}

		}

		/// <summary>
		/// Increments the current level's play counter and stores 1 for a pass or 0 for a fail;
		/// CheckHardRating and Initialize read both on the next play.
		/// </summary>
		public void ProcessGameEnd()
		{
			int level = LevelProgressionManager.Instance.GetCurrentLevel();
			int gameResult = (GameEndHandler.Instance.HasPassedLevel()) ? 1 : 0;
			//recently played this level
			int gamesCount = PlayerPrefs.GetInt(LEVEL_PLAY_COUNT_KEY + level.ToString(), 0);
			gamesCount += 1;
			PlayerPrefs.SetInt(LEVEL_PLAY_COUNT_KEY + level.ToString(), gamesCount);
			PlayerPrefs.SetInt(LEVEL_RECENT_RESULT_KEY + level.ToString(), gameResult);
		}
	}
}
