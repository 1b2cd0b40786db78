/*
 * Loads one level's data by number and exposes its gameplay, limits, objectives, obstacle,
 * impurity and collectible parts. CreateLevel must run before any accessor, since each accessor
 * reads levelData and throws NullReferenceException while it is null.
 */
using System.Collections.Generic;
using UnityEngine;
using GravityCore;

public class GravityLevelCreator : MonoBehaviour
{
	
	GravityLevelData levelData;

	/// <summary>
	/// The number is turned into the string key, so 12 looks up "12". The level's game objects are
	/// loaded right after the data is fetched.
	/// </summary>
	public void CreateLevel(int levelNumber)
	{
		// Retrieve level data
		levelData = GravityLevelData.GetLevelData(levelNumber.ToString());
		levelData.LoadGameObjects();
	}
	
	
	/*
	 * Accessors
	 */
	
	public GravityGameplayData GameplayData
	{
		get	{ 
			return levelData.gameplayData;
		}
	}
	
	public GravityLimitsData GameLimitsData
	{
		get	{ 
			return levelData.limitsData;
		}
	}
	
	public List<GravityObjectivesData> GameObjectivesList
	{
		get	{ 
			// Returns a shallow copy, so callers can add to or remove from it without changing the
			// level's own list.
			return new List<GravityObjectivesData> (levelData.objectivesData);
		}
	}
	
	public GravityObstacleData GameObstacleData
	{
		get	{ 
			return levelData.obstacleData;
		}
	}
	
	public GravityImpurityData GameImpurityData
	{
		get	{ 
			return levelData.impurityData;
		}
	}
	
	public GravityCollectiblesData GameCollectiblesData
	{
		get	{ 
			return levelData.collectiblesData;
		}
	}

	void OnDestroy()
	{
		// Drops the level data reference when this component is destroyed.
		levelData = null;
	}
}
