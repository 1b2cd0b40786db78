/*
 * Changes the set of tile types a level spawns and hands it to TileDataHandler.SetupTileData. With
 * IncreaseTileData set, it adds the level's listed new types, or else the first dragon tile type
 * not yet used, each weighted by the average of the existing weights. With it cleared and a level
 * creator given, it removes one random tile type that no obstacle uses. Removal happens only when
 * the level has more than four types and its first objective is not COLLECT_CUBES; otherwise
 * nothing changes. It runs once per instance.
 */
using UnityEngine;
using System.Collections.Generic;
using GravityCore;

namespace LevelDifficulty
{
	public class LevelDifficultyNewCubeType : LevelDifficultyInterface 
	{
		private bool isInitialized = false;
		private bool increaseTileData = true;

		public LevelDifficultyNewCubeType()
		{

		}

		public bool IncreaseTileData
		{
			get { return increaseTileData; }
			set { increaseTileData = value; }
		}

		public Balancing.DifficultyControlType GetControlType()
		{
			return Balancing.DifficultyControlType.ADD_DRAGON_TYPE;
		}

		public void Initialize(GravityGameplayData gameplayData)
		{
            Initialize(gameplayData, null);
        }

        public void Initialize(GravityGameplayData gameplayData, GravityLevelCreator levelCreator)
        {
            if (isInitialized)
                return;
            // The one-argument Initialize passes a null creator, which leaves no objective list,
            // so only adding a tile type is possible then.
            List<GravityObjectivesData> objectiveList = levelCreator != null ? levelCreator.GameObjectivesList : null;

            isInitialized = true;
			bool decreaseAllowed = false;
			List<int> removalIndexes = new List<int>();
			// Removal needs an objective list and more than four types, so at least four types
			// remain afterwards.
			if(!IncreaseTileData && objectiveList != null && gameplayData.cubesList.Length > 4)
			{
				decreaseAllowed = true;
				GravityObjectivesData objData = objectiveList[0];
                if ((ObjectiveType)objData.type == ObjectiveType.COLLECT_CUBES)
                {
                    decreaseAllowed = false;
                    Debug.Log("Disallow decreasing of cubes due to collect cubes goal");
                }
			}
			if(!IncreaseTileData && !decreaseAllowed)
			{
				return;
			}
			if(decreaseAllowed)
			{
				List<string> obstacleTiles = new List<string>();
				GravityObstacleData obsData = levelCreator.GameObstacleData;
				// Collects each distinct non-empty tile name used by obstacles; those types are
				// never removal candidates.
				for (int i = 0; i < obsData.obstacleData.Length; i++)
				{
					ObstacleData obsInfo = obsData.obstacleData[i];
					if(!string.IsNullOrEmpty(obsInfo.tileName) && obsInfo.tileName != string.Empty && !obstacleTiles.Contains(obsInfo.tileName))
					{
						obstacleTiles.Add(obsInfo.tileName);
					}
				}
				// Every tile type is a removal candidate except those used by obstacles.
				for (int i = 0; i < gameplayData.cubesList.Length; i++)
				{
					removalIndexes.Add(i);
				}
				for (int i = 0; i < obstacleTiles.Count; i++)
				{
					// A name that is not in cubesList gives -1, which matches no candidate and
					// removes nothing.
					int tileType = GetTileType(obstacleTiles[i], gameplayData);
					if(removalIndexes.Contains(tileType))
					{
						removalIndexes.Remove(tileType);
					}
				}
				// If obstacles use every type, nothing changes and SetupTileData is not called.
				if(removalIndexes.Count == 0)
				{
					Debug.Log("No tiles to remove: IncreaseTileData " + IncreaseTileData + ", decreaseAllowed " + decreaseAllowed);
					return;
				}
			}

            // When adding, the size is the old count plus the listed new types, or plus one slot
            // for a dragon type when none are listed. When removing, it is one fewer than the old
            // count.
            int count = gameplayData.cubesList.Length + gameplayData.lvlDifficultyNewCubeType.Length;
			if(gameplayData.lvlDifficultyNewCubeType.Length == 0)
			{
				count++;
			}
			if(decreaseAllowed)
			{
				count = gameplayData.cubesList.Length-1;
			}
            string[] colorSetList = new string[count];
            int[] fixedColorCounts = new int[0];
			int[] chanceCounts = new int[count];
			if(decreaseAllowed)
			{
				// Example: five types with an obstacle on index 2 leave candidates 0, 1, 3 and 4.
				// If 3 is picked, types 0, 1, 2 and 4 are copied in order, with their own weights,
				// into four slots.
				int removeIndex = UnityEngine.Random.Range(0, removalIndexes.Count);
				int removeType = removalIndexes[removeIndex];
				int setIndex = 0;
				fixedColorCounts = new int[count];
				for (int i = 0; i < gameplayData.cubesList.Length; i++)
				{
					if(removeType == i)
					{
						continue;
					}
					colorSetList[setIndex] = gameplayData.cubesList[i];
					fixedColorCounts[setIndex] = gameplayData.chanceWeights[i];
					setIndex ++;
				}
			}
			else
			{
				//add new tile
				int index = 0;
				int chanceTotal = 0;
				for (int i = 0; i < gameplayData.cubesList.Length; i++) 
				{
					colorSetList[index] = gameplayData.cubesList[i];
					chanceCounts[index] = gameplayData.chanceWeights[i];
					chanceTotal += chanceCounts[index];
					index ++;
				}
				// The average divides by the new length, so four weights of 10 plus one added type
				// give 40 / 5 = 8; a result of 0 is lifted to 1 by the clamp.
				int averageChance = chanceTotal/colorSetList.Length;
				averageChance = Mathf.Clamp(averageChance,1,averageChance);
				if(gameplayData.lvlDifficultyNewCubeType.Length > 0)
				{
					for (int i = 0; i < gameplayData.lvlDifficultyNewCubeType.Length; i++)
					{
						colorSetList[index] = gameplayData.lvlDifficultyNewCubeType[i];
						chanceCounts[index] = averageChance;
						index ++;
					}
				}
				else
				{
					//check for unused dragon types, add the first found in the list
					List<string> dragonTypes = new List<string>();
					// Candidate dragon types in priority order; the first one absent from
					// cubesList is added.
					dragonTypes.Add("tiledata_air");
					dragonTypes.Add("tiledata_fairy");
					dragonTypes.Add("tiledata_fire");
					dragonTypes.Add("tiledata_ghost");
					dragonTypes.Add("tiledata_lightning");
					dragonTypes.Add("tiledata_water");
					for (int i = 0; i < gameplayData.cubesList.Length; i++)
					{
						string testType = gameplayData.cubesList[i];
						if(dragonTypes.Contains(testType))
						{
							dragonTypes.Remove(testType);
						}
					}
					if(dragonTypes.Count > 0)
					{
						colorSetList[index] = dragonTypes[0];
						chanceCounts[index] = averageChance;
						index ++;
					}
				}

				// fixedColorCounts starts empty on this path, so it is always rebuilt from
				// chanceCounts.
				if(colorSetList.Length != fixedColorCounts.Length)
				{
					fixedColorCounts = new int[colorSetList.Length];
					for (int i = 0; i < colorSetList.Length; i++) 
					{
						if(i < chanceCounts.Length)
						{
							fixedColorCounts[i] = chanceCounts[i];
						}
						else
						{
							fixedColorCounts[i] = averageChance;
						}
					}
				}
			}
			


			// Both paths reach here with colorSetList and fixedColorCounts of equal length.
			TileDataHandler.Instance.SetupTileData(colorSetList, fixedColorCounts, gameplayData.id, true);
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

        private int GetTileType(string tileName, GravityGameplayData gameplayData)
        {
            // Returns the index of tileName in cubesList, or -1 when it is absent or gameplayData
            // is null.
            if (gameplayData == null)
                return -1;
            for (int i = 0; i < gameplayData.cubesList.Length; i++)
            {
                string testType = gameplayData.cubesList[i];
                if (testType == tileName)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
