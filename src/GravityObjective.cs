/*
 * Tracks progress toward one level objective on top of the GravityItemCounter base, which holds
 * the overall current, limit and finished state. Either Setup overload copies the objective type
 * from level data and turns the per-type requirements into parallel type and quantity lists for
 * SetupCounters. It then writes a description. Gameplay code reports tile counts, destroyed
 * blockers, collectibles or remaining blockers through the Update methods, and each of these
 * adjusts the matching counters and calls CheckFinished. GetValues, GetStatusString and
 * CreateObjectiveFormatting read the same counters for display, and the small counter classes at
 * the end hold each per-type tally.
 */
using System.Collections.Generic;
using UnityEngine;

public class GravityObjective : GravityItemCounter
{
	public ObjectiveType Type
	{
		get { return type; }
	}

	public string Description
	{
		get { return description; }
	}

	public const string OBJECTIVE_TYPE_KEY = "OBJECTIVE_TYPE_KEY";
	public const string OBJECTIVE_CURRENT_LIMIT_KEY = "OBJECTIVE_CURRENT_LIMIT_KEY";
	public const string OBJECTIVE_MAX_LIMIT_KEY = "OBJECTIVE_MAX_LIMIT_KEY";
	public const string OBJECTIVE_COUNTING_TILE_KEY = "OBJECTIVE_COUNTING_TILE_KEY";
	public const string OBJECTIVE_COUNTING_BLOCKER_KEY = "OBJECTIVE_COUNTING_BLOCKER_KEY";
	public const string OBJECTIVE_COUNTING_COLLECTIBLE_KEY = "OBJECTIVE_COUNTING_COLLECTIBLE_KEY";
	public const string OBJECTIVE_COUNTING_REMOVEITEM_KEY = "OBJECTIVE_COUNTING_REMOVEITEM_KEY";

	[SerializeField] private ObjectiveType type;
	[SerializeField] private string description;

	/// <summary>
	/// The four dictionaries are keyed by the element type being counted. SetupCounters fills only
	/// the one that matches the objective type, and Dictionary.Add throws if the level data lists
	/// the same type twice.
	/// </summary>
	private Dictionary<TileType, TileCounter> tileCounters = new Dictionary<TileType, TileCounter>();
	private Dictionary<BlockerType, ObstacleCounter> obstacleCounters = new Dictionary<BlockerType, ObstacleCounter>();
	private Dictionary<CollectibleType, CollectibleCounter> collectibleCounters = new Dictionary<CollectibleType, CollectibleCounter>();
	private Dictionary<BlockerType, RemoveItemCounter> removeItemCounters = new Dictionary<BlockerType, RemoveItemCounter>();

	/// <summary>
	/// Assigns new dictionaries instead of clearing the existing ones, so dictionaries already
	/// handed out through GetTileCounters, GetBlockerCounters or CreateObjectiveFormatting keep
	/// their old contents. The type falls back to TARGET_SCORE before the base Reset runs.
	/// </summary>
	public void ResetData()
	{
		tileCounters = new Dictionary<TileType, TileCounter>();
		obstacleCounters = new Dictionary<BlockerType, ObstacleCounter>();
		collectibleCounters = new Dictionary<CollectibleType, CollectibleCounter> ();
		removeItemCounters = new Dictionary<BlockerType, RemoveItemCounter> ();
		type = ObjectiveType.TARGET_SCORE;
		description = string.Empty;

		Reset();
	}

	public void Setup(GravityCore.GravityObjectivesData data)
	{
		// The base counter is set up first; the rest of this method fills only type, description
		// and the per-type counters.
		base.Setup(data);

		type = (ObjectiveType)data.type;
		// The id is only a placeholder. SetupDescription overwrites it for each objective type it
		// handles, and any other type keeps the id as its text.
		description = data.id;

		// Each required-cube entry supplies one type and one quantity at the same index, which is
		// the shape SetupCounters expects.
		GravityCore.GravityObjectivesData.RequireCubesData[] dataCubeArray = data.requiredCubes;
		// All counters are cleared first, so calling Setup again starts from an empty set.
		tileCounters.Clear ();
		obstacleCounters.Clear ();
		collectibleCounters.Clear ();
		removeItemCounters.Clear ();
		if (dataCubeArray != null && dataCubeArray.Length > 0)
		{

			List<int> dataCollectTypeList = new List<int> ();
			List<int> dataCollectQuantityList = new List<int> ();

			for (int i = 0; i < dataCubeArray.Length; ++i)
			{
				GravityCore.GravityObjectivesData.RequireCubesData cubeData = dataCubeArray [i];
				dataCollectTypeList.Add (cubeData.type);
				dataCollectQuantityList.Add (cubeData.quantity);
			}

			SetupCounters (dataCollectTypeList, dataCollectQuantityList);

		}

		// The target feeds only the description text, cast to int.
		SetupDescription((int)data.target);
	}

	public void Setup(GravityCore.GravitySimpleLevelData data)
	{
		base.Setup(data);

		// Same flow as the other overload, but the types and amounts arrive as strings in two
		// parallel arrays.
		type = (ObjectiveType)data.GetObjectiveType();
		description = data.GetLevel().ToString();

		string[] objectiveCollectTypeArray = data.objectiveCollectType;
		tileCounters.Clear ();
		obstacleCounters.Clear ();
		collectibleCounters.Clear ();
		removeItemCounters.Clear ();
		if (objectiveCollectTypeArray != null && objectiveCollectTypeArray.Length > 0)
		{

			List<int> dataCollectTypeList = new List<int> ();
			List<int> dataCollectQuantityList = new List<int> ();

			for (int i = 0; i < objectiveCollectTypeArray.Length; ++i)
			{
				// The local named type hides the field inside the loop; the field already holds
				// the objective type set above. int.Parse throws FormatException on a non-numeric
				// entry, and objectiveCollectAmounts must be at least as long as
				// objectiveCollectType or the index throws.
				int type = int.Parse(data.objectiveCollectType[i]);
				int quantity = int.Parse(data.objectiveCollectAmounts[i]);

				dataCollectTypeList.Add (type);
				dataCollectQuantityList.Add (quantity);
			}

			SetupCounters (dataCollectTypeList, dataCollectQuantityList);
		}

		SetupDescription(data.GetObjectiveTarget());
	}

	/// <summary>
	/// Builds per-type counters from two lists read in lockstep, so the quantity list must be at
	/// least as long as the type list. Which dictionary gets filled depends on the type field, so
	/// type must be set before this call. Objective types not listed here get no counters at all.
	/// </summary>
	private void SetupCounters(List<int> dataCollectTypeList, List<int> dataCollectQuantityList)
	{
		int quickCollectType = 0;
		int objectiveTarget = 0;
		if (dataCollectTypeList.Count > 0)
		{
			// The first listed type is kept as quickCollectType for the blocker life lookup below.
			quickCollectType = dataCollectTypeList [0];

		}
		if (dataCollectQuantityList.Count > 0)
		{
			objectiveTarget = dataCollectQuantityList [0];
		}
		
		if (type == ObjectiveType.COLLECT_CUBES)
		{
			for (int i = 0; i < dataCollectTypeList.Count; ++i)
			{
				TileCounter tileCounter = new TileCounter ((TileType)dataCollectTypeList [i], dataCollectQuantityList [i]);
				tileCounters.Add (tileCounter.type, tileCounter);
			}
		}
		else if (type == ObjectiveType.DESTROY_BLOCKER)
		{
			for (int i = 0; i < dataCollectTypeList.Count; ++i)
			{
				ObstacleCounter obstacleCounter = new ObstacleCounter ((BlockerType)dataCollectTypeList [i], dataCollectQuantityList [i]);

				GravityBlockerHandler blockerHandler = null;
				if (GamePlayManager.Instance != null)
				{
					blockerHandler = GamePlayManager.Instance.GetBlockerHandler ();
				}
				if (blockerHandler != null)
				{
					// The life comes from the first listed blocker type, not from this counter's
					// own type: with types [A, B], both counters get A's life. Without a
					// GamePlayManager or blocker handler, the constructor default of 1 stays.
					obstacleCounter.obstacleHP = blockerHandler.GetBlockerLife((BlockerType)quickCollectType);
				}
				obstacleCounters.Add (obstacleCounter.type, obstacleCounter);
			}
		}
		else if (type == ObjectiveType.COLLECT_OBJECTS)
		{
			for (int i = 0; i < dataCollectTypeList.Count; ++i)
			{
				CollectibleCounter collectibleCounter = new CollectibleCounter ((CollectibleType)dataCollectTypeList [i], dataCollectQuantityList [i]);
				collectibleCounters.Add (collectibleCounter.type, collectibleCounter);
			}
		}
		else if (type == ObjectiveType.REMOVE_DISEASE) 
		{
			for (int i = 0; i < dataCollectTypeList.Count; ++i)
			{
				// The quantity from the data is not used here. The limit of 1 only seeds the
				// counter until UpdateRemovalItemCounters replaces it with a live board count.
				RemoveItemCounter removeItemCounter = new RemoveItemCounter ((BlockerType)dataCollectTypeList [i], 1);
				removeItemCounters.Add (removeItemCounter.type, removeItemCounter);
			}
		}
	}

	/// <summary>
	/// Sets the text for each objective type. The target argument is not used for REMOVE_DISEASE
	/// and COLLECT_CUBES, which take their wording from fixed text or from the tile counters.
	/// </summary>
	private void SetupDescription(int target)
	{
		if (type == ObjectiveType.DESTROY_BLOCKER)
		{
			description = "Destroy " + target + " obstacles.";
		}
		else if (type == ObjectiveType.CLEAR_IMPURITIES)
		{
			description = "Destroy " + target + " impurities.";
		}
		else if (type == ObjectiveType.REMOVE_DISEASE)
		{
			description = "Remove all diseases.";
		}
		else if (type == ObjectiveType.TARGET_SCORE)
		{
			description = "Reach a score of " + target;
		}
		else if (type == ObjectiveType.COLLECT_CUBES)
		{
			description = "Collect the following: \n";

			int currentCount = 0;
			int maxCount = tileCounters.Count;

			// Without a TileDataHandler, the text stops after the header with no tiles listed.
			if (TileDataHandler.Instance == null)
				return;

			foreach (TileType tileType in tileCounters.Keys)
			{
				TileData tileData = TileDataHandler.Instance.GetData(tileType);
				string tileTypeName = "tiledata";
				if (tileData != null)
				{
					tileTypeName = tileData.Name;
				}

				// Each entry is the counter's limit and the tile's display name, or the word
				// tiledata when no TileData exists. For example, limits 3 and 5 for tiles named A
				// and B give "Collect the following: \n3 A, 5 B".
				description += tileCounters[tileType].limit.ToString() + " " + tileTypeName;
				currentCount++;

				// The separator is written only between entries, so the text has no trailing
				// comma.
				if (currentCount < maxCount)
					description += ", ";
			}
		}
		else if (type == ObjectiveType.COLLECT_OBJECTS)
		{
			description = "Collect " + target + " meat.";
		}
	}

	/// <summary>
	/// Index i of collectedTiles is read as a TileType value. The value is a total that replaces
	/// the counter's current count rather than adding to it: [0, 4, 2] sets the counter for
	/// TileType 1 to 4 and TileType 2 to 2.
	/// </summary>
	public void UpdateTileCounters(List<int> collectedTiles)
	{
		for (int i = 0; i < collectedTiles.Count; ++i)
		{
			TileType type = (TileType)i;
			if (tileCounters.ContainsKey (type))
			{
				TileCounter counter = tileCounters [type];

				counter.current = collectedTiles [i];
			}
		}

		CheckFinished ();
	}

	public void UpdateBlockerCounters(List<BlockerType> destroyedBlockers)
	{
		// With no per-type blocker counters, the number of destroyed blockers goes straight to the
		// base counter, and CheckFinished is not reached.
		if (obstacleCounters.Count == 0)
		{
			UpdateCurrentValue(destroyedBlockers.Count);
			return;
		}

		for (int i = 0; i < destroyedBlockers.Count; ++i)
		{
			BlockerType type = destroyedBlockers [i];
			if (obstacleCounters.ContainsKey (type))
			{
				ObstacleCounter counter = obstacleCounters [type];

				counter.current += 1;
			}
			else
			{
				// A destroyed blocker with no counter of its own still counts when it is one of
				// the two diamond types and the other diamond type has a counter. Either diamond
				// therefore advances a goal set for the other.
				ObstacleCounter secondCounter = null;
				if (type == BlockerType.DIAMOND_WOOD)
				{
					if (obstacleCounters.ContainsKey(BlockerType.DIAMOND_STONE))
					{
						secondCounter = obstacleCounters[BlockerType.DIAMOND_STONE];
					}
				}
				else if (type == BlockerType.DIAMOND_STONE)
				{
					if (obstacleCounters.ContainsKey(BlockerType.DIAMOND_WOOD))
					{
						secondCounter = obstacleCounters[BlockerType.DIAMOND_WOOD];
					}
				}

				if (secondCounter != null)
				{
					secondCounter.current += 1;
				}
			}
		}

		CheckFinished ();
	}

	/// <summary>
	/// Recounts the blockers of each tracked type still on the board and stores that number as the
	/// amount left. A counter completes when the count reaches zero.
	/// </summary>
	public void UpdateRemovalItemCounters()
	{
		foreach (BlockerType type in removeItemCounters.Keys)
		{
			int numberChainsLeft = GravityBlockerUtils.CountBlockers(type);
			removeItemCounters[type].UpdateAmountLeft(numberChainsLeft);
		}

		CheckFinished ();
	}

	public void UpdateCollectibleCounters(CollectibleType collectedObjectType)
	{
		// With no per-type counters, each call adds one to the base counter and returns without
		// CheckFinished. Otherwise an untracked collectible type is ignored, but the finish check
		// still runs.
		if (collectibleCounters.Count == 0)
		{
			UpdateCurrentValue(1);
			return;
		}

		if (collectibleCounters.ContainsKey (collectedObjectType))
		{
			CollectibleCounter counter = collectibleCounters [collectedObjectType];

			counter.current += 1;
		}

		CheckFinished ();
	}

	/// <summary>
	/// For COLLECT_CUBES, the text starts with a space and lists "name: current/limit, " for each
	/// tile type that has TileData. This leaves a trailing separator and skips tiles without data.
	/// Every other type returns the base counter as current/limit.
	/// </summary>
	public string GetStatusString()
	{
		string finalString = " ";
		if (type == ObjectiveType.COLLECT_CUBES)
		{
			foreach(TileType groupType in tileCounters.Keys)
			{	
				TileCounter groupCounter = tileCounters[groupType];
				string statusText = groupCounter.current.ToString() + "/" + groupCounter.limit.ToString();
				TileData data = TileDataHandler.Instance.GetData(groupType);
				if (data != null)
				{
					finalString += data.Name + ": " + statusText + ", ";
				}
			}
		}
		else
		{
			finalString = CurrentInt + "/" + LimitInt;
		}
		
		return finalString;
	}
	
	/// <summary>
	/// Builds a fresh map on each call, but the counter dictionaries go in by reference. A holder
	/// of the map therefore sees later count changes until ResetData swaps the dictionaries out.
	/// </summary>
	public Dictionary<string, object> CreateObjectiveFormatting()
	{
		Dictionary<string, object> formatting = new Dictionary<string, object > ();
		formatting.Add( OBJECTIVE_TYPE_KEY, type );
		formatting.Add( OBJECTIVE_CURRENT_LIMIT_KEY, CurrentInt );
		formatting.Add( OBJECTIVE_MAX_LIMIT_KEY, LimitInt );
		formatting.Add( OBJECTIVE_COUNTING_TILE_KEY, tileCounters );
		formatting.Add( OBJECTIVE_COUNTING_BLOCKER_KEY, obstacleCounters );
		formatting.Add( OBJECTIVE_COUNTING_COLLECTIBLE_KEY, collectibleCounters );
		formatting.Add(OBJECTIVE_COUNTING_REMOVEITEM_KEY, removeItemCounters);
		return formatting;
	}

	/// <summary>
	/// The early return means a set finished flag is never cleared here. An empty dictionary counts
	/// as complete, so only the dictionaries filled by SetupCounters decide; when none are filled,
	/// the first check marks the objective finished.
	/// </summary>
	private void CheckFinished()
	{
		if (Finished)
			return;
		
		bool isTileComplete = true;
		foreach(TileType groupType in tileCounters.Keys)
		{
			TileCounter groupCounter = tileCounters[groupType];
			
			if (!groupCounter.IsComplete())
			{
				isTileComplete = false;
				break;
			}
		}
		
		bool isObstacleComplete = true;
		foreach(BlockerType groupType in obstacleCounters.Keys)
		{
			ObstacleCounter groupCounter = obstacleCounters[groupType];
			
			if (!groupCounter.IsComplete())
			{
				isObstacleComplete = false;
				break;
			}
		}
		
		bool isCollectibleComplete = true;
		foreach (CollectibleType groupType in collectibleCounters.Keys)
		{
			CollectibleCounter groupCounter = collectibleCounters [groupType];
			
			if (!groupCounter.IsComplete())
			{
				isCollectibleComplete = false;
				break;
			}
		}

		bool isRemoveItemComplete = true;
		foreach (BlockerType groupType in removeItemCounters.Keys)
		{
			RemoveItemCounter groupCounter = removeItemCounters[groupType];
			
			if (!groupCounter.IsComplete())
			{
				isRemoveItemComplete = false;
				break;
			}
		}

		if (isTileComplete && isObstacleComplete && isCollectibleComplete && isRemoveItemComplete)
			finished = true;
	}

	/// <summary>
	/// Returns (current, limit) for progress display. For the three counted types, both values are
	/// sums over the counters, with each current clamped to its own limit, so extra progress on one
	/// type does not make up for another: limits 5 and 3 with currents 7 and 1 give (6, 8).
	/// REMOVE_DISEASE reads the created and destroyed disease metrics instead, and other types keep
	/// the base values.
	/// </summary>
	public Vector2 GetValues()
	{
		int currentValue = CurrentInt;
		int limitValue = LimitInt;
		// In countdown mode, the base start value stands as the limit; the per-type branches below
		// override both values.
		if( Countdown )
			limitValue = StartInt;

		int altCurrent = 0;
		int altMax = 0;

		if (Type == ObjectiveType.COLLECT_CUBES)
		{
			foreach(TileType tileType in tileCounters.Keys)
			{
				TileCounter counter = tileCounters[tileType];
				
				int currentCounter = Mathf.Clamp(counter.current, 0, counter.limit);
				
				altCurrent += currentCounter;
				altMax += counter.limit;
			}
			
			currentValue = altCurrent;
			limitValue = altMax;
		}
		else if (Type == ObjectiveType.DESTROY_BLOCKER)
		{
			foreach(BlockerType blockerType in obstacleCounters.Keys)
			{
				ObstacleCounter counter = obstacleCounters[blockerType];

				int currentCounter = Mathf.Clamp(counter.current, 0, counter.limit);

				altCurrent += currentCounter;
				altMax += counter.limit;
			}
			
			currentValue = altCurrent;
			limitValue = altMax;
		}
		else if (Type == ObjectiveType.COLLECT_OBJECTS)
		{
			foreach (CollectibleType collectibleType in collectibleCounters.Keys)
			{
				CollectibleCounter counter = collectibleCounters[collectibleType];

				int currentCounter = Mathf.Clamp(counter.current, 0, counter.limit);

				altCurrent += currentCounter;
				altMax += counter.limit;
			}

			currentValue = altCurrent;
			limitValue = altMax;
		}
		else if (Type == ObjectiveType.REMOVE_DISEASE)
		{
			limitValue = GamePlayMetrics.Instance.GetData(GameMetricNames.DISEASE_CREATED);
			currentValue = GamePlayMetrics.Instance.GetData(GameMetricNames.DISEASE_DESTROYED);
		}

		return new Vector2(currentValue, limitValue);
	}
	
    /// <summary>
    /// Returns the live dictionary, not a copy. SimulateCollectCubes reads its counters to pick
    /// target colors.
    /// </summary>
    public Dictionary<TileType, TileCounter> GetTileCounters()
    {
        return tileCounters;
    }

    public Dictionary<BlockerType, ObstacleCounter> GetBlockerCounters()
    {
        return obstacleCounters;
    }

	/// <summary>
	/// Unlike the getters above, this returns a new list of the keys, so changes to it do not touch
	/// the counters.
	/// </summary>
	public List<TileType> GetTargetCubeTypes ()
	{
		return new List<TileType> (tileCounters.Keys);
	}
}

/// <summary>
/// Per-blocker-type tally: current counts destroyed blockers of the type against limit.
/// </summary>
public class ObstacleCounter
{
	public BlockerType type;
	public int limit;
	public int current;

	public int obstaclesLeft;

	/// <summary>
	/// Defaults to 1; SetupCounters replaces it with a life from the blocker handler when one is
	/// available.
	/// </summary>
	public int obstacleHP;

    public ObstacleCounter(BlockerType type, int limit)
	{
		this.type = type;
		this.limit = limit;
 
		current = 0;
		obstaclesLeft = this.limit;
		obstacleHP = 1;
	}

	public bool IsComplete()
	{
		return current >= limit;
	}

	/// <summary>
	/// Clamped at zero, so limit 5 and current 7 give 0.
	/// </summary>
	public int GetAmountLeft()
	{
		int left = limit - current;
		if (left < 0)
		{
			left = 0;
		}

		return left;
	}
}

/// <summary>
/// Tracks how many blockers of one type remain. Unlike the other counters, the value is set from
/// outside through UpdateAmountLeft rather than counted up.
/// </summary>
public class RemoveItemCounter
{
	public BlockerType type;
	public int obstaclesLeft;

	public RemoveItemCounter(BlockerType type, int limit)
	{
		this.type = type;
		obstaclesLeft = limit;
	}

	public bool IsComplete()
	{
		return obstaclesLeft <= 0;
	}

	public int GetAmountLeft()
	{
		return obstaclesLeft;
	}

	public void UpdateAmountLeft(int newAmount)
	{
		obstaclesLeft = newAmount;
	}
}

/// <summary>
/// Complete once current reaches limit, so a limit of 0 or less is complete from the start.
/// </summary>
public class TileCounter
{
	public TileType type;
	public int limit;
	public int current;

	public int cubesLeft;

	public TileCounter(TileType type, int limit)
	{
		this.type = type;
		this.limit = limit;
		
		current = 0;
		cubesLeft = this.limit;
	}

	public bool IsComplete()
	{
		return current >= limit;
	}
}

public class GravityObjectiveSummary
{
	private ObjectiveType type;
}
