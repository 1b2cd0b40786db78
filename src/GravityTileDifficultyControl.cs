/*
 * Chooses types and spawn positions for newly dropped tiles, and lays out existing elements again,
 * according to the tile handler's cube-control mode. CreateNewTiles spawns tiles and snapshots the
 * board. It may then count the simulated possible moves and either steer new tiles toward a likely
 * match or away from one. Both strategies sample the highest board tiles through GetTopTiles.
 * AdjustPresetTiles may randomize preset tile types from the level rating and the previous result.
 * RedropTiles places cubes, bombs, collectibles and non-kinematic impurities on a six-column grid,
 * and can bias each row toward matching types.
 */
using System.Collections.Generic;
using UnityEngine;
using Balancing;
using System;
using LevelDifficulty;
using GravityPlayerSimulation;


public static class GravityTileDifficultyControl
{
	public const int MINIMUM_ENSURED_MOVES = 3;
	public const int MATCH_COUNT = 3;

	public enum CubeControlType
	{
		NONE,
		EASIER,
		HARDER
	}

	// this checks if the current difficulty mode allows cube type analyzation
	// then generates cubes and adjusts them
	public static List<GravityTile> CreateNewTiles (int tileAmount)
	{
		// This returns null when there is no GamePlayManager or tile handler, so callers must
		// handle null.
		if (!InGamePlay())
			return null;

		GravityTileHandler tileHandler = GamePlayManager.Instance.GetTileHandler();
		// The board is snapshotted before any new tile is spawned, so the comparison uses the
		// board as it was.
		List<GravityTile> oldTiles = new List<GravityTile>();
		oldTiles.AddRange(tileHandler.GetTileList());
		List<GravityTile> newTiles = CreateInitialElements(tileAmount);

		// For example, spawning 8 tiles onto a board of 5 skips adjustment, and the tiles keep
		// whatever CreateAtRandomPosition gave them.
		bool excessiveTiles = tileAmount > oldTiles.Count;

		DC_CubesControl cubesControl = tileHandler.CubesControl;
		// With RANDOM control and cube drop enabled, GetControlType returns NONE. AdjustCubeTypes
		// treats NONE like HARDER.
		if (cubesControl != DC_CubesControl.RANDOM || tileHandler.CubeDropEnabled)
		{
			if (!excessiveTiles && GamePlayManager.Instance.AllowInput())
			{
				CubeControlType cubeControlType = GetControlType();
				AdjustCubeTypes(ref newTiles, oldTiles, cubeControlType);
			}
		}

		return newTiles;
	}

	static bool InGamePlay ()
	{
		if (GamePlayManager.Instance == null)
			return false;
		if (GamePlayManager.Instance.GetTileHandler() == null)
			return false;
		
		return true;
	}

	/// <summary>
	/// ADJUST_POSITION modes map to HARDER and ENSURE modes map to EASIER. Every other mode gives
	/// NONE.
	/// </summary>
	static CubeControlType GetControlType ()
	{
		DC_CubesControl targetLevel = GamePlayManager.Instance.GetTileHandler().CubesControl;
		CubeControlType cubeControl = CubeControlType.NONE;

		if (targetLevel == DC_CubesControl.ADJUST_POSITION 
			|| targetLevel == DC_CubesControl.ADJUST_POSITION_TYPE)
		{
			cubeControl = CubeControlType.HARDER;
		}
		else if (targetLevel == DC_CubesControl.ENSURE_MATCH
			|| targetLevel == DC_CubesControl.ENSURE_BOMB_MATCH)
		{
			cubeControl = CubeControlType.EASIER;
		}

		return cubeControl;
	}

	private static List<GravityTile> CreateInitialElements(int tileAmount)
    {
		List<GravityTile> newitems = new List<GravityTile>();
		GravityTileHandler tileHandler = GamePlayManager.Instance.GetTileHandler();
		for (int i = 0; i < tileAmount; i++)
		{
			// Each spawned object is expected to carry a GravityTile component.
			GameObject newCube = tileHandler.CreateAtRandomPosition();
			GravityTile Data = newCube.GetComponent<GravityTile>();

			newitems.Add(Data);
		}

		return newitems;
    }
		
	static void AdjustCubeTypes (ref List<GravityTile> newTiles, List<GravityTile> oldTiles, CubeControlType controlType)
	{
		if (newTiles == null || newTiles.Count <= 0 || oldTiles == null || oldTiles.Count <= 0)
			return;

		List<SimulationMove> cubemoves = SimulationUtils.GetPossibleMoves();
		List<SimulationMove> bombmoves = SimulationUtils.GetPossibleBombMoves();
		int moveCount = cubemoves.Count + bombmoves.Count;

		// With no cube or bomb moves left, a match is ensured whatever the control type, even
		// HARDER.
		if (moveCount <= 0)
		{
			EnsureMatchOnCubes(ref newTiles, oldTiles, cubemoves);
		}
		else
		{
			if (controlType == CubeControlType.EASIER)
			{	
				// EASIER steps in only for 1 or 2 moves. The other branch avoids matches only from
				// 4 moves up, so exactly 3 moves leaves tiles untouched.
				if (moveCount < MATCH_COUNT)
				{
					EnsureMatchOnCubes(ref newTiles, oldTiles, cubemoves);
				}
			}
			else if (moveCount > MATCH_COUNT)
			{
				AvoidMatchOnCubes(ref newTiles, oldTiles, cubemoves);
			}
		}

		cubemoves.Clear();
		bombmoves.Clear();
	}

	static void AvoidMatchOnCubes (ref List<GravityTile> newTiles, List<GravityTile> oldTiles, List<SimulationMove> cubemoves)
	{
		const int tileCheckCount = 15;
		// Only the 15 highest tiles are examined, because new tiles land on top of them.
		List<GravityTile> topTiles = GetTopTiles(oldTiles, tileCheckCount);
		if (topTiles == null || topTiles.Count <= 0)
			return;

		float checkRadius = topTiles[0].ConnectRadius * 2f * 0.999999f;
		// This list has one slot per tile type, indexed by the TileType's integer value. Every
		// tile's type must be below GetMaxData.
		List<int> typeCounts = new List<int>();
		for (int i = 0; i < TileDataHandler.Instance.GetMaxData(); i++)
		{
			typeCounts.Add(0);
		}

		for (int i = 0; i < topTiles.Count; i++)
		{
			int type = (int)topTiles[i].GravityTileType;
			int count = typeCounts[type];
			typeCounts[type] = ++count;
		}

		// check for cubes that can fall down to line in the near future
		for (int i = 0; i < cubemoves.Count; i++)
		{
			SimulationMove move = cubemoves[i];
			for (int j =0; j < topTiles.Count; j++)
			{
				GravityTouchElement element = topTiles[j].gameObject.GetComponent<GravityTouchElement>();
				if (move.ContainsElement(element))
				{
					int type = (int)topTiles[j].GravityTileType;
					int count = typeCounts[type];
					count += move.Elements.Count;
					typeCounts[type] = count;
				}
			}
		}

		List<int> selectableTypes = new List<int>();
		int selectedType = 0;
		int maxCount = 0;
		int chancingMoveCount = 0; // sum of moves for the cubes that has chance
		// Only types with positive weight can be chosen. selectedType is the most frequent one,
		// and a tie keeps the lower index because of the strict comparison.
		for (int i = 0; i < typeCounts.Count; i++)
		{
			float typeWeight = TileDataHandler.Instance.GetDataWeight((TileType)i);
			if (typeWeight <= 0)
				continue;

			selectableTypes.Add(i);
			int typeCount = typeCounts[i];
			chancingMoveCount += typeCount;

			if (typeCount > maxCount)
			{
				maxCount = typeCount;
				selectedType = i;
			}
		}

		// With fewer than 5 new tiles, the most frequent type is removed. mergeVal is the rounded
		// average over all type slots: a sum of 20 over 6 slots gives 3. If more than 3 types
		// still remain, the first one at or above that average is dropped as well.
		if (newTiles.Count < 5)
		{
			int mergeVal = Mathf.RoundToInt((float)chancingMoveCount / (float)typeCounts.Count);
			TileData selectedTile = TileDataHandler.Instance.GetData((TileType)selectedType);
			selectableTypes.Remove(selectedType);

			if (selectableTypes.Count > 3)
			{
				for (int i = 0; i < selectableTypes.Count; i++)
				{
					int typeVal = selectableTypes[i];
					if (typeCounts[typeVal] >= mergeVal)
					{
						selectableTypes.RemoveAt(i);
						break;
					}
				}
			}
		}
			

		// Types are drawn from the reduced list only under ADJUST_POSITION_TYPE. Otherwise each
		// tile gets fully random data and only its position is adjusted.
		bool adjustTypeOnly = selectableTypes.Count > 0 && GamePlayManager.Instance.GetTileHandler().CubesControl == DC_CubesControl.ADJUST_POSITION_TYPE;
		Vector3 tilePosition = GamePlayManager.Instance.GetTileHandler().GetRandomSpawnPosition();
		float cubeY = tilePosition.y;

		for (int i = 0; i < newTiles.Count; i++)
		{
			GravityTile tile = newTiles[i];
			if (adjustTypeOnly)
			{
				// randomized version
				int index = UnityEngine.Random.Range(0, selectableTypes.Count);
				tile.Data = TileDataHandler.Instance.GetData((TileType)selectableTypes[index]);
			}
			else
			{
				tile.Data = TileDataHandler.Instance.GetRandomData();
			}

			Vector3 tileLocalPosition = GetPositionAvoidingSameCubes(topTiles, tile.GravityTileType);
			// New tiles are stacked one diameter apart from a single spawn height. For a spawn y
			// of 10 and a radius of 0.5, the tiles get y values of 10, 11 and 12.
			tileLocalPosition.y = cubeY;
			tile.gameObject.transform.localPosition = tileLocalPosition;
			cubeY += tile.ConnectRadius * 2f;
		}
	}
		
	static void EnsureMatchOnCubes (ref List<GravityTile> newTiles, List<GravityTile> oldTiles, List<SimulationMove> cubemoves)
	{
		const int tileCheckCount = 10;
		// The top 10 tiles are sampled here, fewer than the 15 used when avoiding matches.
		List<GravityTile> topTiles = GetTopTiles(oldTiles, tileCheckCount);
		if (topTiles == null || topTiles.Count <= 0)
			return;

		// The value is just under one tile diameter. It is used below as the horizontal jitter
		// around the anchor.
		float checkRadius = topTiles[0].ConnectRadius * 2f * 0.999999f;
		List<int> typeCounts = new List<int>();
		for (int i = 0; i < TileDataHandler.Instance.GetMaxData(); i++)
		{
			typeCounts.Add(0);
		}

		int newCubeCount = newTiles.Count;
		// By default two new tiles are given the chosen type.
		int tileCountToBeBoosted = 2;
		int selectedType = 0;
		int maxMatchCount = 0;
		Vector3 topCubePosition = Vector3.zero;
		bool boosted = false;
		DC_CubesControl controlType = GamePlayManager.Instance.GetTileHandler().CubesControl;
		// In the bomb mode, the first move containing a positive-weight top tile sets the type.
		// The anchor becomes the highest top tile by local y, and both loops then stop.
		if (controlType == DC_CubesControl.ENSURE_BOMB_MATCH)
		{
			for (int i = 0; i < cubemoves.Count; i++)
			{
				bool iterate = false;

				SimulationMove move = cubemoves[i];
				for (int j = 0; j < topTiles.Count; j++)
				{
					GravityTouchElement element = topTiles[j].gameObject.GetComponent<GravityTouchElement>();
					float typeWeight = TileDataHandler.Instance.GetDataWeight(element.GravityTileType);
					if (typeWeight <= 0)
						continue;

					if (move.ContainsElement(element))
					{
						selectedType = (int)topTiles[j].GravityTileType;

						GravityTile topTile = GetTopPosition(topTiles);

						topCubePosition = topTile.gameObject.transform.position;
						iterate = true;
						boosted = true;
						break;
					}
				}

				if (iterate)
					break;
			}

			// The lower bound equals the value, so the result is 2 unless newCubeCount * 2 / 3 is
			// below 2. Three new tiles give 2, two give 1, and one gives 0.
			tileCountToBeBoosted = Mathf.Clamp(tileCountToBeBoosted, 2, newCubeCount * 2 / 3);
		}
			
		// Without a bomb pick, the anchor is the tile whose type count just reached a new maximum.
		// If every top tile has zero weight, the type stays 0 and the anchor stays at the origin.
		if (!boosted)
		{
			for (int i = 0; i < topTiles.Count; i++)
			{
				int type = (int)topTiles[i].GravityTileType;

				float typeWeight = TileDataHandler.Instance.GetDataWeight(topTiles[i].GravityTileType);
				if (typeWeight <= 0)
					continue;

				int count = typeCounts[type];
				typeCounts[type] = ++count;
				if (count > maxMatchCount)
				{
					maxMatchCount = count;
					selectedType = type;
					topCubePosition = topTiles[i].gameObject.transform.position;
				}
			}		
		}


		// tiles with highest match potentials are distributed
		for (int i = 0; i < tileCountToBeBoosted; i++)
		{
			if (i >= newTiles.Count)
				break;

			GravityTile tile = newTiles[i];
			tile.Data = TileDataHandler.Instance.GetData((TileType)selectedType);
			Vector3 topPosition = tile.gameObject.transform.position;
			topPosition.x = topCubePosition.x + UnityEngine.Random.Range(-checkRadius, checkRadius);
			tile.gameObject.transform.position = topPosition;
		}

		// others are randomly created
		for (int i = tileCountToBeBoosted; i < newTiles.Count; i++)
		{
			GravityTile tile = newTiles[i];
			tile.Data = TileDataHandler.Instance.GetRandomData();
		}
	}

	static List<GravityTile> GetTopTiles (List<GravityTile> oldTiles, int range = 10)
	{
		// This returns null for an empty board. It returns an empty list when no tile lies above
		// the midpoint.
		if (oldTiles == null || oldTiles.Count <= 0)
			return null;

		// first we have to find the top point
		float maxY = 0;
		float avgY = 0;
		float minY = 0f;
		for (int i = 0; i < oldTiles.Count; i++)
		{
			Vector3 pos = oldTiles[i].gameObject.transform.position;
			if (pos.y > maxY)
				maxY = pos.y;			
			else if (pos.y < minY)
				minY = pos.y;
		}

		avgY = (maxY + minY)/ 2f;

		List<GravityTile> topTiles = new List<GravityTile>();

		for (int i = 0; i < oldTiles.Count; i++)
		{
			GravityTile tile = oldTiles[i];
			Vector3 pos = tile.gameObject.transform.position;
			if (pos.y > avgY)
			{
				// The first range tiles above the midpoint fill the list. After that, each higher
				// tile replaces the current lowest one, and the list stays unsorted.
				if (topTiles.Count < range)
				{
					// fill the first slots
					topTiles.Add(tile);
				}
				else
				{
					// try to find the lowest one, than compare with it
					int index = -1;
					float lowestY = 9999f;
					for (int j = 0; j < topTiles.Count; j++)
					{
						float individualY = topTiles[j].gameObject.transform.position.y;
						if (individualY < lowestY)
						{
							lowestY = individualY;
							index = j;
						}
					}
						
					if (lowestY < pos.y)
					{
						topTiles.RemoveAt(index);
						topTiles.Add(tile);
					}
				}
			} 
		}
			
		return topTiles;
	}

	/// <summary>
	/// Compares localPosition, unlike GetTopTiles, which uses world position. It returns null for
	/// an empty list.
	/// </summary>
	static GravityTile GetTopPosition (List<GravityTile> tiles)
	{
		GravityTile topTile = null;
		Vector3 pos = new Vector3(0, -9999, 0);

		for (int i = 0; i < tiles.Count; i++)
		{
			if (pos.y < tiles[i].gameObject.transform.localPosition.y)
			{
				topTile = tiles[i];
				pos = topTile.gameObject.transform.localPosition;	
			}
		}

		return topTile;
	}
		
	static Vector3 GetPositionAvoidingSameCubes (List<GravityTile> topTiles, TileType selectedType)
	{
		// This random spawn position is returned unchanged when no top tile shares the type.
		Vector3 newPosition = GamePlayManager.Instance.GetTileHandler().GetRandomSpawnPosition();

		List<Vector3> sameCubes = new List<Vector3>();
		for (int i = 0; i < topTiles.Count; i++)
		{
			if (topTiles[i].GravityTileType == selectedType)
				sameCubes.Add(topTiles[i].gameObject.transform.position);
		}

		if (sameCubes.Count > 0)
		{
			List<Vector2> availableIntervals = new List<Vector2>();
			List<SpawnPoint> spawnPoints = GamePlayManager.Instance.GetTileHandler().GetSpawnPoints();

			// The bounds start at 0, so the scanned range always includes x = 0.
			float minSpawnX = 0;
			float maxSpawnX = 0;

			for (int i = 0; i < spawnPoints.Count; i++)
			{
				SpawnPoint sp = spawnPoints[i];
				if (sp.MinPosition.x < minSpawnX)
					minSpawnX = sp.MinPosition.x;
				if (sp.MaxPosition.x > maxSpawnX)
					maxSpawnX = sp.MaxPosition.x;
			}

			// order
			for (int i = 0; i < sameCubes.Count; i++)
			{
				for (int j = i + 1; j < sameCubes.Count; j++)
				{
					Vector3 v1 = sameCubes[i];
					Vector3 v2 = sameCubes[j];
					if (v1.x > v2.x)
					{
						sameCubes[i] = v2;
						sameCubes[j] = v1;
					}
				}
			}

			Vector2 availableInterval = Vector2.zero;
			float maxInterval = 0;
			float cubeRadius = topTiles[0].ConnectRadius;

			// calculate intervals
			float prev = minSpawnX;
			// Each gap ends one radius before a same-type cube, and the next gap starts one radius
			// after it. No gap is added after the last cube. For a minimum x of -3, cubes at -1
			// and 2 and a radius of 0.5, the gaps are (-3, -1.5) and (-0.5, 1.5), and the second
			// is widest.
			for (int i = 0; i < sameCubes.Count; i++)
			{
				float intervalMin = prev;
				float intervalMax = sameCubes[i].x - cubeRadius;
				if (intervalMax > minSpawnX && intervalMin < maxSpawnX)
				{
					Vector2 interval = new Vector2(intervalMin, intervalMax);
					float intervalLimit = intervalMax - intervalMin;
					if (intervalLimit > maxInterval)
					{
						availableInterval = interval;
						maxInterval = intervalLimit;
					}
					availableIntervals.Add(interval);
					prev = sameCubes[i].x + cubeRadius;
				}
			}

			// On an even draw, 50 of the 99 values, a random gap is used instead of the widest
			// one. With no gaps, the chosen interval is zero and x becomes 0.
			int rand = UnityEngine.Random.Range(0, 99);
			Vector2 chosenInterval = availableInterval;

			if (rand % 2 == 0 && availableIntervals.Count > 0)
			{
				int intervalInd = UnityEngine.Random.Range(0, availableIntervals.Count);
				chosenInterval = availableIntervals[intervalInd];
			}

			newPosition.x = UnityEngine.Random.Range(chosenInterval.x, chosenInterval.y);
		}

		return newPosition;
	}

	public static void AdjustPresetTiles(ref List<GravityTile> balancingTiles)
    {
        // FLOW: It considers balancing against the tile adjusting, and chooses one of them
        if (balancingTiles.Count <= 0)
            return;

        // A level's first play keeps its preset tiles untouched.
        bool firstPlay = LevelDifficultyHandler.Instance.LevelPlayCount == 0;
		if (firstPlay)
			return;
			
		Debug.Log("AdjustPresetTiles-  processing");
		{
			bool considerBalancing = BalanceManager.Instance != null && BalanceManager.BalancingActive;
			LevelRating rating = LevelDifficultyHandler.Instance.DifficultyRating;

			bool presetCubeActive = considerBalancing && BalanceManager.Instance.GetDifficultyHandler().CheckActive(DifficultyControlType.PRESET_CUBES_CONTROL);
			// The level is read whenever a BalanceManager exists, even if balancing is inactive.
			// It defaults to RANDOM otherwise.
			DC_CubesControl presetCubeControl = BalanceManager.Instance != null ? (DC_CubesControl)BalanceManager.Instance.GetDifficultyHandler().GetActiveLevel(DifficultyControlType.PRESET_CUBES_CONTROL) : DC_CubesControl.RANDOM;

			bool randomized = false;
			Debug.Log("rating: " + rating.ToString() + ", considerBalancing : " + considerBalancing + ", diffCubeControl " + presetCubeControl.ToString());
			// Under balancing, an EASY rating randomizes unless the preset mode ensures matches,
			// and HARD randomizes unless it adjusts positions. Without balancing, EASY randomizes
			// after a pass and HARD after a failure. Other ratings never randomize.
			if (considerBalancing && presetCubeActive)
			{
				if (rating == LevelRating.EASY && presetCubeControl != DC_CubesControl.ENSURE_MATCH && presetCubeControl != DC_CubesControl.ENSURE_BOMB_MATCH)
				{
					randomized = true;
				}
				else if (rating == LevelRating.HARD && presetCubeControl != DC_CubesControl.ADJUST_POSITION && presetCubeControl != DC_CubesControl.ADJUST_POSITION_TYPE)
				{
					randomized = true;
				}
			}
			else
			{
				if (rating == LevelRating.EASY && LevelDifficultyHandler.Instance.PreviousPlayPassed)
				{
					randomized = true;
				}
				else if (rating == LevelRating.HARD && !LevelDifficultyHandler.Instance.PreviousPlayPassed)
				{
					randomized = true;
				}
			}

            if (randomized)
            {
                RandomizeCubeTypes(ref balancingTiles);
            }
        }
				
        return;
    }

	/// <summary>
	/// Only each tile's data is replaced; positions are left as they are.
	/// </summary>
	public static void RandomizeCubeTypes(ref List<GravityTile> balancingTiles)	
	{
		Debug.Log("RandomizeCubeTypes");
		for (int i = 0; i < balancingTiles.Count; i++)
        {
            GravityTile tile = balancingTiles[i];
			tile.Data = TileDataHandler.Instance.GetRandomData();
        }
	}

	public static void RedropTiles(List<GravityElement> candidateElements, List<SpawnPoint> spawnAreas, float slowLandingPercent, 
		DC_CubesControl cubeControl)
	{
		List<GravityElement> shuffleableElements = new List<GravityElement>();

		// Impurities are included only when their GravityBlocker is not kinematic, along with
		// cubes, bombs and collectibles. Other element types are left in place.
		for (int i = 0; i < candidateElements.Count; i++)
		{
			if (candidateElements[i].ElementType == GravityElementType.IMPURITY)
			{
				GravityBlocker blocker = candidateElements[i].gameObject.GetComponent<GravityBlocker>();
				if (!blocker.IsKinematic)
					shuffleableElements.Add(candidateElements[i]);
			}
			else if (
				candidateElements[i].ElementType == GravityElementType.CUBE ||
				candidateElements[i].ElementType == GravityElementType.BOMB ||
				candidateElements[i].ElementType == GravityElementType.COLLECTIBLE)
			{
				shuffleableElements.Add(candidateElements[i]);
			}
		}

		if (shuffleableElements == null || shuffleableElements.Count <= 0)
			return;

		List<GravityTile> shuffleTiles = new List<GravityTile>();
		int elementCount = shuffleableElements.Count;
		// The loop walks backwards so that RemoveAt does not skip items. Afterwards
		// shuffleableElements holds only elements without a GravityTile.
		for (int i = elementCount - 1; i >= 0; i--)
		{
			GravityTile tile = shuffleableElements[i].gameObject.GetComponent<GravityTile>();
			if (tile != null)
			{
				shuffleTiles.Add(tile);
				shuffleableElements.RemoveAt(i);
			}
		 }

		const int ColumnsPerRow = 6;
		const int ImpurityStartRowInd = 3;
		// spawnAreas must be non-empty. Only the first area sets the grid: six equal columns
		// across its x range, with rows one unit tall from its minimum y.
		float minY = spawnAreas[0].MinPosition.y;
		float minX = spawnAreas[0].MinPosition.x;
		float maxX = spawnAreas[0].MaxPosition.x;
		float height = 1f;
		float width = (maxX - minX) / ColumnsPerRow;

		// Rows are counted at four elements each, since the edge columns stay empty of non-tile
		// elements, plus one extra row.
		int predictedRowCount = Mathf.CeilToInt((float)elementCount / (float)(ColumnsPerRow - 2)) + 1;
		// For example, 3 non-tile elements out of 12 give 25.
		float impurityPercent = (100f * shuffleableElements.Count) / elementCount;
		// slowLandingPercent is used as a fraction: 0.5 with 10 tiles lets 5 tiles keep their
		// current fall. Tiles past the cap get a random gravity scale and start falling.
		int kinematicCountCap = Mathf.RoundToInt(slowLandingPercent * shuffleTiles.Count);
		int kinematicCount = 0;
		int predictedPlaceCount = shuffleTiles.Count;
		bool allowTypedColumns = false;

		for (int i = 0; i < predictedRowCount; i++)
		{
			List<GravityTile> currentRowTiles = new List<GravityTile>();

			DC_CubesControl rowDropControl = cubeControl;
			// Rows 0 and 1 are always random. From row 2 on, each row has about an even chance of
			// using the requested control.
			if (i > 1)
			{
				int rand = UnityEngine.Random.Range(0, 99);
				allowTypedColumns = rand % 2 == 0;
			}

			if (!allowTypedColumns)
			{
				rowDropControl = DC_CubesControl.RANDOM;
			}
				
			for (int j = 0; j < ColumnsPerRow; j++)
			{
				// Once both pools are empty, each remaining row ends at once.
				if (shuffleTiles.Count == 0 && shuffleableElements.Count == 0)
					break;

				// delta position
				Vector3 pos = new Vector3(minX + j * width, minY + (i*height), 0);
				GameObject selectedObj = null;
				bool fromEdge = j == 0 || j == ColumnsPerRow - 1;
				bool tileFrom = true;

				// Rows 0 to 2 take tiles whenever any are left. From row 3, a slot goes to a
				// non-tile element with a probability equal to impurityPercent.
				if (i >= ImpurityStartRowInd && shuffleTiles.Count > 0)
				{
					if (shuffleableElements.Count == 0)
					{
						// don't allow impure cube once all of them are randomly placed
						tileFrom = true;
					}
					else
					{
						float rand = UnityEngine.Random.Range(0f, 100f);
						tileFrom = rand > impurityPercent;
					}
				}

				// no tiles left, so we jump to the other element types
				if (tileFrom && shuffleTiles.Count == 0)
					tileFrom = false;

				// edge columns are kept for tiles only
				if (fromEdge && !tileFrom)
					continue;

				if (tileFrom){
					if (shuffleTiles.Count <= 0)
						continue;

					int tileInd = GetRandomShuffleTile(shuffleTiles, currentRowTiles, rowDropControl);
					selectedObj = shuffleTiles[tileInd].gameObject;
					kinematicCount++;
					// kinematicCount counts every placed tile, so the cap applies in placement
					// order.
					if (kinematicCount > kinematicCountCap)
					{
						// and if there are too much of them, not to delay the level
						// set the rest of them not as slow (no need to become falling anyway)
						shuffleTiles[tileInd].AssignRandomGravityScale();
						shuffleTiles[tileInd].PlayFalling();
					}
					currentRowTiles.Add(shuffleTiles[tileInd]);
					shuffleTiles.RemoveAt(tileInd);
				}
				else
				{
					if (shuffleableElements.Count <= 0)
						continue;

					int elementInd = UnityEngine.Random.Range(0, shuffleableElements.Count);
					selectedObj = shuffleableElements[elementInd].gameObject;
					shuffleableElements.RemoveAt(elementInd);
				}
					
				selectedObj.transform.position = pos;
			}
		}
	}

	public static int GetRandomShuffleTile (List<GravityTile> shuffleTiles, List<GravityTile> rowTiles, DC_CubesControl controlType)
	{
		// if the array is empty OR the level type is random, return random
		if (rowTiles.Count < 2 || controlType == DC_CubesControl.RANDOM)
			return UnityEngine.Random.Range(0, shuffleTiles.Count);

		// else, lets explore the row and see if we bump into anything
		Dictionary<TileType, int> typeCountDict = new Dictionary<TileType, int>();
		Dictionary<TileType, int> shuffleDict = new Dictionary<TileType, int>();
		
		for (int i = 0; i < TileDataHandler.Instance.GetMaxData(); i++)
		{
			TileType type = (TileType )i;
			typeCountDict.Add(type, 0);
			shuffleDict.Add(type, 0);
		}
	
		int maxTypeCount = 0;
		TileType selectedType = TileType.Type1;
		// The row's most frequent type wins, and on a tie the type reaching the count first is
		// kept.
		for (int i = 0; i < rowTiles.Count; i++)
		{
			int count = typeCountDict[rowTiles[i].GravityTileType];
			typeCountDict[rowTiles[i].GravityTileType] = ++count;
			if (count > maxTypeCount)
			{
				maxTypeCount = count;
				selectedType = rowTiles[i].GravityTileType;
			}
		}


		for (int i = 0; i < shuffleTiles.Count; i++)
		{
			int count = shuffleDict[shuffleTiles[i].GravityTileType];
			shuffleDict[shuffleTiles[i].GravityTileType] = ++count;
		}

		// Under ADJUST modes, minInARow stays 2 and the row already has 2 or more tiles, so those
		// modes always fall through to a uniform pick.
		int minInARow = 2;
		if (controlType == DC_CubesControl.ENSURE_BOMB_MATCH)
			minInARow = MATCH_COUNT + 2; /* which is at least 5 */
		else if (controlType == DC_CubesControl.ENSURE_MATCH)
			minInARow = MATCH_COUNT;


		// For example, under ENSURE_MATCH a row holding 2 tiles of type A is below 3, so another
		// type A tile is preferred if one remains.
		if (rowTiles.Count < minInARow)
		{
			return GetRandomTypeInList(selectedType, shuffleTiles);
		}

		return UnityEngine.Random.Range(0, shuffleTiles.Count);
	}

	public static int GetRandomTypeInList(TileType type, List<GravityTile> tiles)
	{
		int selectedTileInd = 0;
		List<int> sameTiles = new List<int>();

		for (int i = 0; i < tiles.Count; i++)
		{
			if (type == tiles[i].GravityTileType)
				sameTiles.Add(i);
		}

		// If no tile has the type, any index is drawn. An empty list yields 0.
		if (sameTiles.Count > 0)
		{
			selectedTileInd = sameTiles[UnityEngine.Random.Range(0, sameTiles.Count)];
		}
		else
		{
			selectedTileInd = UnityEngine.Random.Range(0, tiles.Count);
		}


		return selectedTileInd;
	}
	
}
