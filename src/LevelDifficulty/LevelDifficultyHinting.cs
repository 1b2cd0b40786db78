/*
 * Reads the active HINT_PRIORITY level from the balancing difficulty handler as a
 * DC_HintingPriority and passes it to the gameplay hint handler once; later Initialize calls do
 * nothing.
 */
using UnityEngine;
using GravityCore;
using Balancing;

namespace LevelDifficulty
{
	public class LevelDifficultyHinting : LevelDifficultyInterface
	{
		private DC_HintingPriority hintingPriority;
		private bool isInitialized = false;

		public LevelDifficultyHinting()
		{

		}

		public DifficultyControlType GetControlType()
		{
			return DifficultyControlType.HINT_PRIORITY;
		}

		public void Initialize(GravityGameplayData gameplayData)
		{
			if (isInitialized)
				return;

			hintingPriority = (DC_HintingPriority)BalanceManager.Instance.GetDifficultyHandler().GetActiveLevel (DifficultyControlType.HINT_PRIORITY);
			GamePlayManager.Instance.GetHintHandler().SetHintingPriority(hintingPriority);
			isInitialized = true;
		}

		public void Load(int level)
		{

		}

		public void Save()
		{

		}

		public void Reset()
		{
			// Only the stored value changes; the hint handler keeps the priority it was given.
			hintingPriority = DC_HintingPriority.LARGEST;
		}

		public DC_HintingPriority HintPriority
		{
			get
			{
				return hintingPriority;
			}
		}
	}
}
