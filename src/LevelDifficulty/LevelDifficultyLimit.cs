/*
 * Adjusts a level's limit once and pins it per level in PlayerPrefs. Initialize takes the first
 * limit entry of type 1 from the array given to SetLimitData. It lowers that entry by the level's
 * hard value under a HARD rating, or raises it by the balancing amount otherwise, and stores the
 * result under limitset_ plus the level number. ApplyPastLimits copies the stored value back into
 * the level's limit data on every later play. A stored 0 counts as no limit set.
 */
using System;
using UnityEngine;
using GravityCore;

namespace LevelDifficulty
{
	public class LevelDifficultyLimit : LevelDifficultyInterface
	{
		private const string DIFFICULTY_EASY_COUNTER_KEY = "cubeLimitEasy_";
		private const string DIFFICULTY_HARD_COUNTER_KEY = "cubeLimitHard_";
		private const string LIMIT_SET = "limitset_";

		private int limitEasy;
		private int limitHard;
		private int level = 1;

		private GravityLimitsData.LimitData[] limits;

		private bool isInitialized = false;

		public LevelDifficultyLimit()
		{

		}

		public Balancing.DifficultyControlType GetControlType()
		{
			return Balancing.DifficultyControlType.LIMIT_ADJUSTMENT;
		}

		public void Initialize(GravityGameplayData gameplayData)
		{
			// Without an amount, the balancing control's adjustment is used, as LevelDifficultyHandler
			// passes it.
			Balancing.DiffControlLimitAdjustment limitAdjust = (Balancing.DiffControlLimitAdjustment)Balancing.BalanceManager.Instance.GetDifficultyHandler().GetControl(Balancing.DifficultyControlType.LIMIT_ADJUSTMENT);
			Initialize(gameplayData, limitAdjust != null ? limitAdjust.AdjustmentAmount : 0);
		}

		/// <summary>
		/// SetLimitData must be called first, since the loop reads limits. If a limit is already
		/// stored for the current level, this returns before setting isInitialized and leaves the
		/// entry untouched.
		/// </summary>
		public void Initialize(GravityGameplayData gameplayData, int amount)
		{
			if (isInitialized)
				return;

			limitEasy = gameplayData.lvlDifficultyLimitEasy;
			limitHard = gameplayData.lvlDifficultyLimitHard;
			Debug.Log("LevelDifficultyLimit: Adjusting LIMITS");
			bool hasLimitSet = HasLimitSet();
			if (hasLimitSet)
			{
				Debug.Log("Limits already set for this level = " + GetLimitsOnCurrentLevel());
				return;
			}

			GravityLimitsData.LimitData limit = null;
			for (int i = 0; i < limits.Length; i++)
			{
				if (limits[i].limitType == 1)
				{
					limit = limits[i];
					break;
				}

			}
			if (limit != null)
			{
				bool ratingApplied = false;
				if (!string.IsNullOrEmpty(gameplayData.lvlDifficultyRating))
				{
					// Uses the rating from the level data, not the one CheckHardRating may have
					// lowered. Example: limitValue 30 with HARD and limitHard 5 gives 25; with
					// another rating and amount 3 it gives 33.
					LevelRating rating = (LevelRating)System.Enum.Parse(typeof(LevelRating), gameplayData.lvlDifficultyRating);
					if (rating == LevelRating.HARD)
					{
						limit.limitValue -= limitHard;
						ratingApplied = true;
					}
				}
				if (!ratingApplied)
				{
					int pieceAmount = (int)Balancing.BalanceManager.Instance.GetDifficultyHandler ().GetActiveLevel (Balancing.DifficultyControlType.LIMIT_ADJUSTMENT);
					limit.limitValue += amount;
				}
				// The entry is changed in place, so the limit data the caller passed in sees the
				// new value too.
				SetLevelLimit ((int)limit.limitValue);
			}
			isInitialized = true;
		}

		public void Load(int level)
		{
			this.level = level;
			limitEasy = PlayerPrefs.GetInt(DIFFICULTY_EASY_COUNTER_KEY + this.level.ToString());
			limitHard = PlayerPrefs.GetInt(DIFFICULTY_HARD_COUNTER_KEY + this.level.ToString());
		}

		public void Save()
		{
			PlayerPrefs.SetInt(DIFFICULTY_EASY_COUNTER_KEY + level.ToString(), limitEasy);
			PlayerPrefs.SetInt(DIFFICULTY_HARD_COUNTER_KEY + level.ToString(), limitHard);
			// PlayerPrefs.Save writes pending changes to disk at once.
			PlayerPrefs.Save();
		}

		public void Reset()
		{
			// Deletes the keys of the level last given to Load, or of level 1 if Load was never
			// called.
			PlayerPrefs.DeleteKey(DIFFICULTY_EASY_COUNTER_KEY + level.ToString());
			PlayerPrefs.DeleteKey(DIFFICULTY_HARD_COUNTER_KEY + level.ToString());
		}

		public void SetLimitData(GravityLimitsData.LimitData[] limits)
		{
			this.limits = limits;
		}

		public static void SetLevelLimit(int levelLimit)
		{
			if (!HasLimitSet())
			{
				int level = LevelProgressionManager.Instance.GetCurrentLevel();
				PlayerPrefs.SetInt(LIMIT_SET + level, levelLimit);
			}
		}

		/// <summary>
		/// A stored 0, which is also the default for a missing key, means no limit is set.
		/// </summary>
		public static bool HasLimitSet()
		{
			int level = LevelProgressionManager.Instance.GetCurrentLevel();
			int limit = GetLimitsOnLevel(level);
			return (limit != 0);
		}

		public static int GetLimitsOnLevel(int levelNumber)
		{
			int limit = PlayerPrefs.GetInt(LIMIT_SET + levelNumber, 0);
			return limit;
		}

		public static int GetLimitsOnCurrentLevel()
		{
			int level = LevelProgressionManager.Instance.GetCurrentLevel();
			int limit = PlayerPrefs.GetInt(LIMIT_SET + level, 0);
			return limit;
		}

		public static void ApplyPastLimits(GravityLimitsData limitsData)
		{
			int limit = GetLimitsOnCurrentLevel();
			if (limit > 0)
			{
				for (int i = 0; i < limitsData.limitData.Length; i++)
				{
					if (limitsData.limitData[i].limitType == 1)
					{
						GravityLimitsData.LimitData limitData = limitsData.limitData[i];
						limitData.limitValue = limit;
						break;
					}
				}
			}
			else
			{
				for (int i = 0; i < limitsData.limitData.Length; i++)
				{
					if (limitsData.limitData[i].limitType == 1)
					{
						LevelDifficultyLimit.SetLevelLimit((int)(limitsData.limitData[i].limitValue));
						break;
					}
				}
			}
		}
	}
}
