/*
 * Gathers every data part of one level (gameplay settings, objectives, container, limits,
 * obstacles, preset tiles, impurities and collectibles) and moves them between JSON files, the
 * scene and in-memory copies. GetLevelData reads the gameplay part first and uses the ids it holds
 * to load each other part, recording those ids in the loaded* fields. SaveData writes the parts
 * under names derived from the gameplay id, then stores those names back into the gameplay part
 * before saving it, so the part files must be written first. LoadGameObjects and SaveGameObjects
 * push the parts into the scene and pull them back out, and the show flags are kept and copied but
 * not read by this class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GravityCore
{
	public class GravityLevelData : ICloneable, IGravityDataItem<GravityLevelData>
	{
		public GravityGameplayData gameplayData;
		public GravityObjectivesData[] objectivesData;
		public GravityLimitsData limitsData;
		public GravityPhysicalData physicalData;
		public GravityObstacleData obstacleData;
		public GravityPresetTileData tilesData;
		public GravityImpurityData impurityData;
		public GravityCollectiblesData collectiblesData;

		/// <summary>
		/// Names of the files each part came from, filled by GetLevelData; they are not used when
		/// saving, which derives fresh names from the gameplay id.
		/// </summary>
		public string loadedGameplayData = string.Empty;
		public string[] loadedObjectivesData = new string[]{};
		public string loadedContainerData = string.Empty;
		public string loadedLimitsData = string.Empty;
		public string loadedObstacleData = string.Empty;
		public string loadedTileData = string.Empty;
		public string loadedImpurityData = string.Empty;
		public string loadedCollectibleData = string.Empty;

		/// <summary>
		/// Display toggles per section; objectivesShow gets one entry per objective once
		/// GetLevelData sizes it to match objectivesData.
		/// </summary>
		public bool gameplayShow = true;
		public bool[] objectivesShow = new bool[]{};
		public bool objectivesListShow = true;
		public bool containerShow = true;
		public bool limitsShow = true;
		public bool obstacleShow = true;
		public bool tileShow = true;
		public bool impurityShow = true;

		/// <summary>
		/// Every part starts as a new empty object rather than null, so methods that dereference
		/// the parts work on a fresh level.
		/// </summary>
		public GravityLevelData ()
		{
			gameplayData = new GravityGameplayData ();
			objectivesData = new GravityObjectivesData[]{};
			physicalData = new GravityPhysicalData ();
			limitsData = new GravityLimitsData ();
			obstacleData = new GravityObstacleData ();
			tilesData = new GravityPresetTileData ();
			impurityData = new GravityImpurityData ();
			collectiblesData = new GravityCollectiblesData ();

			objectivesListShow = true;
		}

		public GravityLevelData (int idx)
		{
			gameplayData = new GravityGameplayData ();
			objectivesData = new GravityObjectivesData[]{};
			physicalData = new GravityPhysicalData ();
			limitsData = new GravityLimitsData ();
			obstacleData = new GravityObstacleData ();
			tilesData = new GravityPresetTileData ();
			impurityData = new GravityImpurityData ();
			collectiblesData = new GravityCollectiblesData ();
		}

		/// <summary>
		/// Gets an instance of level data for a given levelId.
		/// </summary>
		/// <returns>The level data.</returns>
		public static GravityLevelData GetLevelData(string levelId)
		{
			// The gameplay part is loaded first because every other part is found through ids it
			// holds.
			GravityLevelData newLevelData = new GravityLevelData ();
			newLevelData.gameplayData = GravityGameplayData.LoadData (levelId);
			newLevelData.loadedGameplayData = levelId;
			if (newLevelData.gameplayData == null) {
				Debug.Log("newLevelData.gameplayData is NULL : level " + levelId);
			}

			// Loads one objective file and one show flag for each id in objectivesIDList; an id
			// list of two entries gives two objectives, both shown.
			int objCount = newLevelData.gameplayData.objectivesIDList.Length;
			newLevelData.objectivesData = new GravityObjectivesData[objCount];
			newLevelData.objectivesShow = new bool[objCount];

			for (int iter = 0 ; iter < objCount ; iter++) {
				newLevelData.objectivesData [iter] = GravityObjectivesData.LoadData (newLevelData.gameplayData.objectivesIDList [iter]);
				newLevelData.objectivesShow [iter] = true;
			}
			// The gameplay part's own id array is stored here, so both fields refer to one array.
			newLevelData.loadedObjectivesData = newLevelData.gameplayData.objectivesIDList;

			newLevelData.limitsData = GravityLimitsData.LoadData (newLevelData.gameplayData.limitsID);
			newLevelData.loadedLimitsData = newLevelData.gameplayData.limitsID;

			newLevelData.physicalData = GravityPhysicalData.LoadData (newLevelData.gameplayData.containerID);
			newLevelData.loadedContainerData = newLevelData.gameplayData.containerID;

			newLevelData.obstacleData = GravityObstacleData.LoadData (newLevelData.gameplayData.obstaclesID);
			newLevelData.loadedObstacleData = newLevelData.gameplayData.obstaclesID;

			newLevelData.impurityData = GravityImpurityData.LoadData (newLevelData.gameplayData.impurityID);
			// Unlike the other parts, the loaded names for impurities and collectibles come from
			// the loaded object's id field, not from the gameplay part's reference.
			newLevelData.loadedImpurityData = newLevelData.impurityData.id;

			newLevelData.collectiblesData = GravityCollectiblesData.LoadData (newLevelData.gameplayData.collectiblesID);
			newLevelData.loadedCollectibleData = newLevelData.collectiblesData.id;

			newLevelData.tilesData = GravityPresetTileData.LoadData (newLevelData.gameplayData.presetTileGroupID);
			newLevelData.loadedTileData = newLevelData.gameplayData.presetTileGroupID;

			return newLevelData;
		}

		/// <summary>
		/// Build the game objects in the scene from this data.
		/// </summary>
		public void LoadGameObjects ()
		{
			// The scene parts are built first, and the preset tiles are loaded last, after
			// TileDataHandler has the level's cube list, weights and id.
			physicalData.LoadGameObjects ();
			obstacleData.LoadGameObjects ();
			impurityData.LoadGameObjects ();
			collectiblesData.LoadGameObjects ();

			TileDataHandler.Instance.SetupTileData(gameplayData.cubesList, 
				gameplayData.chanceWeights, 
				gameplayData.id, 
				true);
			
			tilesData.LoadGameObjects ();
		}

		/// <summary>
		/// Repeats only the tile step of LoadGameObjects, passing false instead of true as the last
		/// SetupTileData argument; the other scene parts are left untouched.
		/// </summary>
		public void ReloadTileData()
		{
			TileDataHandler.Instance.SetupTileData(gameplayData.cubesList, 
				gameplayData.chanceWeights, 
				gameplayData.id, 
				false);
			
			tilesData.LoadGameObjects ();
		}

		/// <summary>
		/// Save all objects data in game scene
		/// </summary>
		public void SaveGameObjects ()
		{
			physicalData.SaveGameObjects ();
			obstacleData.SaveGameObjects ();
			tilesData.SaveGameObjects ();
			collectiblesData.SaveGameObjects ();
			impurityData.SaveGameObjects ();
		}

		/// <summary>
		/// Save this instance.
		/// </summary>
		public void SaveData ()
		{
			// Each part's SaveData names its file from this id. For gameplay id 12 this gives
			// objectives_12_0 and objectives_12_1, limits_12 and obstacles_12.
			string baseId = gameplayData.id;
			string[] objectiveIds = new string[objectivesData.Length];

			for (int iter = 0 ; iter < objectivesData.Length ; iter++) {
				GravityObjectivesData item = objectivesData [iter];
				if(item == null)
				{
					Debug.Log("item is null");
				}
				// The loop index becomes the last part of the objective file name, so an
				// objective's position decides which file it is written to.
				item.SaveData (baseId, iter.ToString ());
				objectiveIds [iter] = item.id;
			}

			physicalData.SaveData (baseId);
			limitsData.SaveData (baseId);
			obstacleData.SaveData (baseId);
			tilesData.SaveData (baseId);
			impurityData.SaveData (baseId);
			collectiblesData.SaveData (baseId);

			// These ids are final only after the SaveData calls above have set them, and
			// gameplayData is saved last so that it points at the names just written.
			gameplayData.containerID = physicalData.id;
			gameplayData.limitsID = limitsData.id;
			gameplayData.obstaclesID = obstacleData.id;
			gameplayData.presetTileGroupID = tilesData.id;
			gameplayData.impurityID = impurityData.id;
			gameplayData.collectiblesID = collectiblesData.id;
			gameplayData.objectivesIDList = objectiveIds;
			gameplayData.SaveData ();
		}

		/// <summary>
		/// Delete this instance.
		/// </summary>
		public void Delete()
		{
			// Removes each part's file by the part's current id, which is whatever was last loaded
			// or saved.
			GravityGameplayData.Delete(gameplayData);
			foreach(GravityObjectivesData item in objectivesData)
			{
				GravityObjectivesData.Delete(item);
			}
			GravityPhysicalData.Delete(physicalData);
			GravityLimitsData.Delete(limitsData);
			GravityObstacleData.Delete(obstacleData);
			GravityPresetTileData.Delete(tilesData);
			GravityImpurityData.Delete(impurityData);
			GravityCollectiblesData.Delete(collectiblesData);
		}

		/// <summary>
		/// Load data item of given levelId
		/// </summary>
		/// <param name="levelId">Level identifier.</param>
		public void LoadData (string levelId)
		{
			// Builds a complete fresh level, then copies clones of its parts into this instance,
			// so existing references to this object see the new data.
			GravityLevelData levelData = GetLevelData (levelId);
			CopyFrom (levelData);
		}

		private void CopyFrom (GravityLevelData levelData)
		{
			gameplayData = levelData.gameplayData.Clone ();

			// Array.Clone copies only the array, so the objective objects themselves stay shared
			// with levelData.
			objectivesData = (GravityObjectivesData[])levelData.objectivesData.Clone ();

			physicalData = levelData.physicalData.Clone ();

			limitsData = levelData.limitsData.Clone ();

			obstacleData = levelData.obstacleData.Clone ();

			tilesData = levelData.tilesData.Clone ();

			impurityData = levelData.impurityData.Clone ();

			collectiblesData = levelData.collectiblesData.Clone ();

			loadedGameplayData = levelData.loadedGameplayData;
			// These arrays are assigned, not copied, and remain shared with levelData.
			loadedObjectivesData = levelData.loadedObjectivesData;
			loadedContainerData = levelData.loadedContainerData;
			loadedLimitsData = levelData.loadedLimitsData;
			loadedObstacleData = levelData.loadedObstacleData;
			loadedTileData = levelData.loadedTileData;
			loadedImpurityData = levelData.loadedImpurityData;
			loadedCollectibleData = levelData.loadedCollectibleData;
			objectivesShow = levelData.objectivesShow;
		}

		#region IGravityDataItem implementation
		public string GetId ()
		{
			return gameplayData.id;
		}

		public string GetLevelId()
		{
			return gameplayData.id;
		}

		public string GetChapter()
		{
			return gameplayData.chapter;
		}

		public void Remove ()
		{
			gameplayData.Remove ();
		}
		#endregion

		/// <summary>
		/// Orders by level id, numerically when both ids parse as int. For ids 9 and 10 this
		/// returns 9 - 10 = -1, whereas a string comparison would put 10 first. Otherwise it falls
		/// back to string.Compare.
		/// </summary>
		public int CompareTo (GravityLevelData levelData)
		{
			int compareResult;
			string levelId2 = levelData.gameplayData.id;
			compareResult = AttempToCompareAsInt(gameplayData.id, levelId2);
			
			return compareResult;
		}
		
		private int AttempToCompareAsInt(string str1, string str2){
			int int1 = 0;
			int int2 = 0;
			
			if (int.TryParse(str1, out int1) && int.TryParse(str2, out int2)) {
				return int1 - int2;
			}
			
			return string.Compare(str1, str2);
		}
		
		// convert to SDK LevelData
		public LevelData GetPPLSDKLevelData()
		{
			GravityScoreReqData scoreReqData = gameplayData.scoreReq;

			LevelData ppLevelData = new LevelData ();
			// int.Parse throws FormatException for a non-numeric level id, unlike CompareTo, which
			// falls back to string comparison.
			ppLevelData.id = int.Parse(GetLevelId());
			ppLevelData.name = gameplayData.levelName;
			ppLevelData.scoreTarget = scoreReqData.ToList ();
			ppLevelData.targetNumber = new List<int> ();
			
			// The board and background names reuse the obstacle and container file ids.
			ppLevelData.boardName = obstacleData.id;
			ppLevelData.backgroundName = physicalData.id;
			
			ppLevelData.bgm = string.Empty;
			return ppLevelData;
		}

		public bool HasBoss()
		{
			return !string.IsNullOrEmpty(gameplayData.bossId);
		}

		public static string[] GetLevelList()
		{
			return GravityGameplayData.GetLevelList ();
		}

		public bool HasBossInObjectives()
		{
			// Once any objective reports a boss, || skips HasPossibleBoss for the rest, but the
			// loop still runs to the end.
			bool hasBoss = false;
			for(int iter = 0 ; iter < objectivesData.Length ; iter++)
			{
				hasBoss = hasBoss || objectivesData[iter].HasPossibleBoss();
			}
			return hasBoss;
		}

		public bool HasCollectObjects()
		{
			// Stops at the first objective that reports collectibles, and returns false for an
			// empty objectives array.
			for(int iter = 0 ; iter < objectivesData.Length ; iter++)
			{
				if(objectivesData[iter].HasCollectibleObjects())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the info header.
		/// </summary>
		/// <returns>The info header.</returns>
		public static string GetInfoHeader()
		{
			// Each column is right-aligned to the given width; for example, {0,10} pads the
			// 9-character "Max Cubes" with one leading space.
			string header = string.Format ("{0,10}{1,15}{2,25}{3,30}{4,28}{5,25}{6,17}{7,17}{8,17}", "Max Cubes", "Cube Types", "Objective 1", "Ojbective 2", "Constraint", "Collect", "1 Star", "2 Star", "3 Star");
			return header;
		}

		/// <summary>
		/// Gets the info line.
		/// </summary>
		/// <returns>The info line.</returns>
		public string GetInfo()
		{
			// The first and second objective names fall back to "none" when fewer objectives
			// exist.
			string objType = objectivesData.Length > 0 ? ((ObjectiveType)objectivesData [0].type).ToString () : "none";
			string secondObjType = objectivesData.Length > 1 ? ((ObjectiveType)objectivesData [1].type).ToString () : "none";
			int tabsize = 3;
			// Pads the first objective name with tabs: one fewer tab per 3 characters, and one
			// fewer again when 2 characters remain. MAX_SCORE (9 characters) gets 6 tabs and
			// "none" (4 characters) gets 8.
			int numTabs = 9 - (objType.Length / tabsize);
			int extra = objType.Length % tabsize;
			if(extra == tabsize - 1)
				numTabs--;
			for (int iter = 0; iter < numTabs; iter++)
				objType += "\t";

			// The second name uses a base of 8 and no remainder adjustment, so "none" gets 7 tabs.
			numTabs = 8 - (secondObjType.Length / tabsize);
			extra = secondObjType.Length % tabsize;
			for (int iter = 0; iter < numTabs; iter++)
				secondObjType += "\t";

			// Only the first limit is shown; "no limit" covers both a null limitsData and an empty
			// limit list.
			string limitType = limitsData != null && limitsData.limitData.Length > 0 ? ((LimitType)limitsData.limitData [0].limitType).ToString () : "no limit";

			string result = "\t\t" + gameplayData.id + 
				                    "\t\t\t\t\t" + gameplayData.cubesList.Length +
				                    "\t\t\t\t\t" + gameplayData.lvlDifficultyNewCubeType.Length +
				                    "\t\t\t\t\t" + objType + secondObjType + limitType + 
				                    "\t\t\t" + "collect" + 
				                    "\t\t\t\t" + gameplayData.scoreReq.oneStar + 
				                    "\t\t\t\t" + gameplayData.scoreReq.twoStar +
				                    "\t\t\t\t" + gameplayData.scoreReq.threeStar;

			return result;
		}

		/// <summary>
		/// Parts are cloned through their own Clone methods, but the loaded* names and show flags
		/// are not copied and keep the constructor defaults; the copied objective array shares its
		/// elements with this instance.
		/// </summary>
		public object Clone ()
		{
			return new GravityLevelData () {
				gameplayData = this.gameplayData.Clone (),
				objectivesData = (GravityObjectivesData[])this.objectivesData.Clone (),
				physicalData = this.physicalData.Clone (),
				limitsData = this.limitsData.Clone (),
				obstacleData = this.obstacleData.Clone (),
				tilesData = this.tilesData.Clone (),
				impurityData = this.impurityData.Clone (),
				collectiblesData = this.collectiblesData.Clone ()
			};
		}
	}
}
