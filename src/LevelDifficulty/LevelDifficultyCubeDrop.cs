/*
 * Applies the new-cubes difficulty control to the gameplay tile handler. It takes the active
 * NEW_CUBES_CONTROL level from the balancing difficulty handler as a DC_CubesControl, then turns
 * on cube drop, cube type adjustment and the required-cube list. SetRequiredCubes and
 * SetAvoidNeededCubes must be called before Initialize, because Initialize reads both fields once
 * and ignores any later call.
 */
using UnityEngine;
using GravityCore;
using System.Collections.Generic;

namespace LevelDifficulty
{
	public class LevelDifficultyCubeDrop : LevelDifficultyInterface 
	{
		private bool avoidNeededCubes = false;
		private bool isInitialized = false;
		private List<GravityObjectivesData.RequireCubesData> reqCubes = new List<GravityObjectivesData.RequireCubesData>();

		public LevelDifficultyCubeDrop()
		{

		}

		public Balancing.DifficultyControlType GetControlType()
		{
			return Balancing.DifficultyControlType.NEW_CUBES_CONTROL;
		}

		public void Initialize(GravityGameplayData gameplayData)
		{
			if (isInitialized)
				return;

			Debug.Log("LevelDifficultyCubeDrop : Initialize");
			GravityTileHandler tileHandler = GamePlayManager.Instance.GetTileHandler();
			Balancing.DC_CubesControl cubesControl = (Balancing.DC_CubesControl)Balancing.BalanceManager.Instance.GetDifficultyHandler().GetActiveLevel (Balancing.DifficultyControlType.NEW_CUBES_CONTROL);
			tileHandler.CubesControl = cubesControl;

			tileHandler.CubeDropEnabled = true;
			// Shuffling follows the avoid-needed-cubes flag here, but a later
			// LevelDifficultyShuffle.Initialize on the same tile handler forces it on.
			tileHandler.SetShuffleEnabled (avoidNeededCubes);
			tileHandler.CubeTypeAdjust = true;
			tileHandler.SetRequiredCubes (reqCubes);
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

		public void SetRequiredCubes(List<GravityObjectivesData.RequireCubesData> cubes)
		{
			reqCubes = cubes;
		}

		public void SetAvoidNeededCubes(bool avoid)
		{
			avoidNeededCubes = avoid;
		}
	}
}
