/*
 * Holds a compact summary of a level as eight integers plus three parallel string arrays that
 * describe the collect objectives. The integers travel as a comma-separated dataString in a fixed
 * order: level, objectiveType, objectiveTarget, score1, score2, score3, limitType, limitAmount.
 * Setup and SetupData fill the fields from such a string. SetupWithLevelData fills them from a
 * full GravityLevelData. Both then rewrite dataString from SaveStringBase, so the string and the
 * fields stay in step.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

namespace GravityCore{
	[Serializable]
	[JsonFx.Json.JsonName("GravitySimpleLevelData")]
	public class GravitySimpleLevelData {

		public string[] objectiveCollectType ;
		public string[] objectiveCollectIcons ;
		public string[] objectiveCollectAmounts;

		public string dataString = "0,0,0,0,0,0,0,0";

		private int level;
		private int objectiveType;
		private int objectiveTarget;
		private int score1;
		private int score2;
		private int score3;
		private int limitType;
		private int limitAmount;

		public GravitySimpleLevelData()
		{
			level = 0;
			objectiveType = 0;
			objectiveTarget = 0;
			score1 = 0;
			score2 = 0;
			score3 = 0;
			limitType = 0;
			limitAmount = 0;
			// This replaces the eight-value initializer with seven values. Parsing it through
			// Setup fills indexes 0 to 6 and leaves limitAmount as it was.
			dataString = "0,0,0,0,0,0,0";

			objectiveCollectType = new string[]{};
			objectiveCollectIcons = new string[]{};
			objectiveCollectAmounts = new string[]{};
		}

		/// <summary>
		/// Uses the same order as the indexes in SetupData. For example, level 12, type 3, target
		/// 40, scores 100/200/300, limit type 1 and amount 25 give "12,3,40,100,200,300,1,25".
		/// </summary>
		public string SaveStringBase
		{
			get{
				return level + "," +
				objectiveType + "," +
				objectiveTarget + "," +
				score1 + "," +
				score2 + "," +
				score3 + "," +
				limitType + "," +
				limitAmount;
			}
		}

		public int GetLevel()
		{
			return level;
		}

		public void SetLevel(int levelNum)
		{
			level = levelNum;
		}

		public int GetObjectiveType()
		{
			return objectiveType;
		}

		public int GetObjectiveTarget()
		{
			return objectiveTarget;
		}

		/// <summary>
		/// Returns score1, which SetupWithLevelData takes from the one-star requirement.
		/// </summary>
		public int GetTargetScore()
		{
			return score1;
		}

		public int GetLimitAmount()
		{
			return limitAmount;
		}

		public int GetLimitType()
		{
			return limitType;
		}

		public void Setup()
		{
			SetupData (dataString);
		}

		public void SetupData(string data)
		{
			// Each field is read by fixed index. An empty or non-numeric entry, such as the middle
			// one in "4,,2", makes int.Parse throw a FormatException. Entries past index 7 are
			// ignored.
			string[] dataType = data.Split(new char[]{',',});

			ParseData (ref level, 0, dataType);
			ParseData (ref objectiveType, 1, dataType);
			ParseData (ref objectiveTarget, 2, dataType);
			ParseData (ref score1, 3, dataType);
			ParseData (ref score2, 4, dataType);
			ParseData (ref score3, 5, dataType);
			ParseData (ref limitType, 6, dataType);
			ParseData (ref limitAmount, 7, dataType);

			dataString = SaveStringBase;
		}

		private void ParseData(ref int dataVariable, int dataIndex,  string[] dataSet)
		{
			// A missing index leaves the field unchanged. For example, "5,2" sets level 5 and
			// objectiveType 2 and keeps the other six fields.
			if (dataIndex < dataSet.Length) {
				dataVariable = int.Parse (dataSet[dataIndex]);
			}
		}

		public void SetupWithLevelData(GravityLevelData levelData)
		{
			if (levelData == null) {
				return;
			}
			// The level number is parsed from the level id, so a non-numeric id throws. Only the
			// first objective and the first limit are read below.
			this.level = int.Parse (levelData.GetLevelId ());
			if (levelData.objectivesData.Length > 0) {
				objectiveType = levelData.objectivesData [0].type;
				objectiveTarget = (int)levelData.objectivesData [0].target;

				// The three arrays get one slot for each required cube of the first objective.
				int length = levelData.objectivesData[0].requiredCubes.Length;
				objectiveCollectType = new string[length];
				objectiveCollectIcons = new string[length];
				objectiveCollectAmounts = new string[length];

				if (length > 0) {
					// For these objective types, the icon comes from the cube list or from the
					// obstacle data. Every other type keeps "icon_star".
					bool blocksAndRopes = objectiveType == (int)LevelTypes.MUD || objectiveType == (int)LevelTypes.SIMPLE_ROPE || objectiveType == (int)LevelTypes.CHOCOLATE || objectiveType == (int)LevelTypes.NORMAL_IMPURITY || objectiveType == (int)LevelTypes.EXPLODING_IMPURITY;
					string[] app_cubes = levelData.gameplayData.cubesList;

					for (int i = 0; i < length; i++) {
						int typeResult = levelData.objectivesData[0].requiredCubes[i].type;
						int quantity = levelData.objectivesData[0].requiredCubes[i].quantity;
						string iconresult = "icon_star";

						if (blocksAndRopes) {
							if (objectiveType == (int)LevelTypes.NORMAL_IMPURITY) {
								// The required cube's type is used as an index into the level's
								// cubesList, so it must lie within that array.
								iconresult = app_cubes[typeResult];
							} else if (objectiveType == (int)LevelTypes.EXPLODING_IMPURITY) {
								iconresult = levelData.obstacleData.GetIconForData (8);
							} else {
								iconresult = levelData.obstacleData.GetIconForData (typeResult);
							}
						}
						objectiveCollectType [i] = typeResult.ToString();
						objectiveCollectIcons [i] = iconresult;
						objectiveCollectAmounts [i] = quantity.ToString();
					}
				} else if (objectiveType == (int)LevelTypes.EXPLODING_IMPURITY) {
					string icon = levelData.obstacleData.GetIconForData (8);
						objectiveCollectIcons = new string[]{icon};
				} else if (objectiveType == (int)LevelTypes.TORCH) {
					string icon = levelData.obstacleData.GetIconForData (9);
						objectiveCollectIcons = new string[]{icon};
				}
			}
			score1 = levelData.gameplayData.scoreReq.oneStar;
			score2 = levelData.gameplayData.scoreReq.twoStar;
			score3 = levelData.gameplayData.scoreReq.threeStar;
			// With no limits defined, limitType and limitAmount keep their earlier values.
			if (levelData.limitsData.limitData.Length > 0) {
				limitType = levelData.limitsData.limitData[0].limitType;
				limitAmount = (int)levelData.limitsData.limitData [0].limitValue;
			}

			dataString = SaveStringBase;
		}

		public void LogContent()
		{
			Debug.Log ("LevelData: " + SaveStringBase);
			string logStr = "objectives: ";
			// The loop runs over the icon count and writes a blank placeholder wherever the type
			// or amount array is shorter. This covers the single-icon case above.
			for (int i = 0; i < objectiveCollectIcons.Length; i++) {
				string dataparams = string.Empty;
				if (objectiveCollectType.Length > i) {
					dataparams += objectiveCollectType [i] + "-";
				}else
				{
					dataparams += " -";
				}
				if (objectiveCollectIcons.Length > i) {
					dataparams += objectiveCollectIcons [i] + "-";
				}else
				{
					dataparams += " -";
				}
				if (objectiveCollectAmounts.Length > i) {
					dataparams += objectiveCollectAmounts [i] + ", ";
				}else
				{
					dataparams += ", ";
				}
				logStr += dataparams;
			}
			Debug.Log (logStr);
		}
	}
}
