/*
 * Builds small previews of a level's objectives for display and caches them by level number.
 * GravityLevelsPreview holds up to STORAGE_LIMIT previews in a dictionary; on a miss it builds a
 * GravityLevelPeek from the summary data that LevelDataHolder returns, wrapping that data in one
 * GravityObjectivesPeek. GravityObjectivesPeek can also be built from full objective and level
 * data, in which case its icons come from the level's obstacle or collectible parts.
 * GravityLevelPeek picks the icon or icon list to show from its objectives.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace GravityCore
{
	public class GravityObjectivesPeek
	{
		public int type;
		public int target;
		public string[] neededCubeNames;
		public string[] neededIcons;
		public int[] neededType;
		public int[] neededQuantity;
		public string icon = "barrel";

		public GravityObjectivesPeek (GravitySimpleLevelData data)
		{
			type = data.GetObjectiveType ();
			target = data.GetObjectiveTarget ();

			ObjectiveType objType = (ObjectiveType)type;
			// Both fields refer to the same summary array of collect icons, so the cube names here
			// are icon names.
			neededCubeNames = data.objectiveCollectIcons;
			neededIcons = data.objectiveCollectIcons;

			// When collect types are present, amounts and types are parsed from strings with
			// int.Parse, which throws on non-numeric text, and the first icon becomes the preview
			// icon.
			if(data.objectiveCollectType != null && data.objectiveCollectType.Length > 0)
			{
				int count = data.objectiveCollectType.Length;
				neededQuantity = new int[data.objectiveCollectAmounts.Length];
				neededType = new int[data.objectiveCollectType.Length];

				for(int iter = 0 ; iter < data.objectiveCollectAmounts.Length ; iter++)
				{
					neededQuantity[iter] = int.Parse(data.objectiveCollectAmounts[iter]);
				}
				for(int iter = 0 ; iter < data.objectiveCollectType.Length ; iter++)
				{
					neededType[iter] = int.Parse(data.objectiveCollectType[iter]);
				}

				icon = neededIcons[0];				
			}
			else if(objType == ObjectiveType.DEFEAT_BOSS || objType == ObjectiveType.CLEAR_IMPURITIES)
			{
				// Boss preview
				if(neededIcons != null && neededIcons.Length > 0)
				{
					icon = neededIcons[0];
				}
			}
			else
			{
				// Score objective
				icon = "icon_star";
			}

		}

		public GravityObjectivesPeek (GravityObjectivesData objData, GravityLevelData levelData)
		{
			type = objData.type;
			target = (int)objData.target;

			ObjectiveType objType = (ObjectiveType)type;

			if(objData.requiredCubes != null && objData.requiredCubes.Length > 0)
			{
				int count = objData.requiredCubes.Length;
				// The level's whole cube list is stored, not a per-requirement subset, so GetIcons
				// pairs neededType index i with cube i of the level.
				neededCubeNames = levelData.gameplayData.cubesList;
				neededIcons = new string[count];
				neededType = new int[count];
				neededQuantity = new int[count];
				
				for(int iter = 0 ; iter < count ; iter++)
				{
					neededType[iter] = objData.requiredCubes[iter].type;
					neededQuantity[iter] = objData.requiredCubes[iter].quantity;

					// Icons are looked up only for these three objective types; for any other type
					// with required cubes, the entry stays null.
					if(objType == ObjectiveType.DESTROY_BLOCKER)
					{
						neededIcons[iter] = levelData.obstacleData.GetIconForData(neededType[iter]);
					}
					else if(objType == ObjectiveType.COLLECT_OBJECTS)
					{
						neededIcons[iter] = levelData.collectiblesData.GetIconForData(neededType[iter]);
					}
					else if(objType == ObjectiveType.REMOVE_DISEASE)
					{
						neededIcons[iter] = levelData.obstacleData.GetIconForData(neededType[iter]);
					}

					if(iter == 0)
					{
						icon = neededIcons[iter];
					}
				}
			}
			else if(objType == ObjectiveType.DEFEAT_BOSS)
			{
				// Boss and impurity previews ask the obstacle part for types 8 and 9; for type 9,
				// GetIconForData has an extra fallback search.
				icon = levelData.obstacleData.GetIconForData(8);
			}
			else if(objType == ObjectiveType.CLEAR_IMPURITIES)
			{
				icon = levelData.obstacleData.GetIconForData(9);
			}
			else
			{
				icon = "icon_star";
			}
		}
	}

	public class GravityLevelPeek
	{
		// -- identifier
		public int level;

		// -- Level objectives
		public List<GravityObjectivesPeek> objectives;

		public GravityLevelPeek()
		{
			objectives = new List<GravityObjectivesPeek> ();
		}

		public void AddObjectivePeek (GravityObjectivesPeek objPeek)
		{
			objectives.Add (objPeek);
		}

		/// <summary>
		/// Gets the icon.
		/// </summary>
		/// <returns>icon.</returns>
		public string GetIcon()
		{
			string icon = "barrel";

			if(objectives.Count > 0)
			{
				// When the first objective is MAX_SCORE and another one exists, the second
				// objective's icon is shown instead.
				if(objectives[0].type == (int)ObjectiveType.MAX_SCORE && objectives.Count > 1)
				{
					icon = objectives[1].icon;
				}
				else
				{
					icon = objectives[0].icon;
				}
			}
			return icon;
		}

		public string[] GetIcons()
		{
			string icon = "barrel";

			if(objectives.Count > 0)
			{
				GravityObjectivesPeek objective = objectives[0];
				// For collect objectives, each needed type maps to an icon by a substring of the
				// cube name at the same index. "fairy" is tested before "air" because a name
				// containing "fairy" also contains "air". A name that matches none of them leaves
				// a null entry.
				if(objective.type == (int)ObjectiveType.COLLECT_OBJECTS)
				{
					string[] objectiveIcons = new string[objective.neededType.Length];

					for(int iter = 0 ; iter < objective.neededType.Length ; iter++)
					{
						int type = objective.neededType[iter];
						string colName = objective.neededCubeNames[iter];
						if(colName.Contains("fairy"))
						{
							objectiveIcons[iter] = "ICON_FairyDragon";
						}
						else if(colName.Contains("air"))
						{
							objectiveIcons[iter] = "ICON_AirDragon";
						}
						else if(colName.Contains("fire"))
						{
							objectiveIcons[iter] = "ICON_FireDragon";
						}
						else if(colName.Contains("ghost"))
						{
							objectiveIcons[iter] = "ICON_GhostDragon";
						}
						else if(colName.Contains("lightning"))
						{
							objectiveIcons[iter] = "ICON_LightningDragon";
						}
						else if(colName.Contains("water"))
						{
							objectiveIcons[iter] = "ICON_WaterDragon";
						}
					}

					string debugStr = "dragon icons: ";
					for(int iter = 0 ; iter < objectiveIcons.Length ; iter++)
					{
						debugStr += objectiveIcons[iter] + ", ";
					}

					return objectiveIcons;
				}
				else if(objective.type == (int)ObjectiveType.CLEAR_IMPURITIES || 
				        objective.type == (int)ObjectiveType.DEFEAT_BOSS ||
				        objective.type == (int)ObjectiveType.DESTROY_BLOCKER ||
				        objective.type == (int)ObjectiveType.REMOVE_DISEASE)
				{
					if(objective.neededIcons == null)
					{
						return new string[]{icon};
					}

					// Returns a copy of the icon list, so callers can change it without touching
					// the peek.
					string[] iconList = new string[objective.neededIcons.Length];

					for(int iter = 0 ; iter < objective.neededIcons.Length ; iter ++)
					{
						iconList[iter] = objective.neededIcons[iter];
					}

					return iconList;
				}
			}

			return new string[]{icon};
		}

	}

	public class GravityLevelsPreview : MonoBehaviour
	{
		/// <summary>
		/// Maximum number of cached previews; adding one more first evicts an entry.
		/// </summary>
		public const int STORAGE_LIMIT = 16;

		private static GravityLevelsPreview instance;

		private Dictionary<int, GravityLevelPeek> levelPreviews;

		public static GravityLevelsPreview Instance
		{
			get{return instance;}
		}

		void Awake ()
		{
			// The last instance to wake replaces the static reference.
			instance = this;
			levelPreviews = new Dictionary<int, GravityLevelPeek> ();
		}

		void Update ()
		{
			if(Input.GetKeyDown (KeyCode.A))
			{
				GetLevelPeek (6);
			}
		}

		/// <summary>
		/// Add a group of level to dictionary in order to make it a bit faster
		/// </summary>
		/// <param name="startLevel">Start level.</param>
		/// <param name="endLevel">End level.</param>
		public void Populate (int startLevel, int endLevel)
		{
			// Both ends are inclusive; a range longer than STORAGE_LIMIT evicts earlier entries as
			// it goes, so 1 to 20 leaves only 16 cached.
			for(int iter = startLevel ; iter <= endLevel ; iter++)
			{
				AddLevelPreview(iter);
			}
		}
		
		public void OnDestroy()
		{
			levelPreviews.Clear ();
		}

		/// <summary>
		/// Gets the level peek.
		/// </summary>
		/// <returns>level peek.</returns>
		/// <param name="level">Level.</param>
		public GravityLevelPeek GetLevelPeek (int level)
		{
			// Builds the preview on a miss; AddLevelPreview adds it unless it throws, so the
			// second check normally succeeds.
			if(!levelPreviews.ContainsKey(level))
			{
				AddLevelPreview(level);
			}

			if(levelPreviews.ContainsKey(level))
			{
				return levelPreviews [level];
			}
			return null;
		}

		/// <summary>
		/// Adds the level preview to dictionary.
		/// </summary>
		/// <param name="level">Level.</param>
		public void AddLevelPreview (int level)
		{
			if(levelPreviews.ContainsKey(level))
				return;

			// Evicts whichever key the dictionary enumerates first; the log shows the boolean
			// result of Remove, not the key.
			if(levelPreviews.Count == STORAGE_LIMIT)
			{
				Debug.LogWarning ("Removed data in level preview: " + levelPreviews.Remove (levelPreviews.Keys.First ()));
			}

			GravityLevelPeek newPeek = new GravityLevelPeek ();
			newPeek.level = level;

			// Only one objective peek is built from the summary, so previews built here hold a
			// single objective.
			GravitySimpleLevelData data = LevelDataHolder.Instance.GetLevelData(level);
			GravityObjectivesPeek objPeek = new GravityObjectivesPeek(data);

			newPeek.AddObjectivePeek (objPeek);
			levelPreviews.Add (newPeek.level, newPeek);
		}
	}
}
