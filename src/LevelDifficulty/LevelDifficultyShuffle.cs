/*
 * Switches the gameplay tile handler from cube drop to shuffling on the first Initialize; the
 * other members do nothing. Because it turns cube drop off, running it after
 * LevelDifficultyCubeDrop leaves cube drop disabled.
 */
using UnityEngine;
using GravityCore;

namespace LevelDifficulty
{
	public class LevelDifficultyShuffle : LevelDifficultyInterface 
	{
		private bool isInitialized = false;

		public LevelDifficultyShuffle()
		{

		}

		public Balancing.DifficultyControlType GetControlType()
		{
			return Balancing.DifficultyControlType.SHUFFLING_CONTROL;
		}

		public void Initialize(GravityGameplayData gameplayData)
		{
			if (isInitialized)
				return;

			Debug.Log("LevelDifficultyShuffle: Initialized");
			GamePlayManager.Instance.GetTileHandler().CubeDropEnabled = false;
			GamePlayManager.Instance.GetTileHandler().SetShuffleEnabled(true);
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
			
		}
	}
}
