/*
 * Checks how GravityObjective counts progress, in-process on the game's own component. A helper
 * turns (type, quantity) pairs into objective data, creates the component inside EngineHost.Build
 * and calls Setup. Each test resets the host, feeds lists of destroyed blockers or per-colour tile
 * counts, then reads Finished and the counters.
 */
using System.Collections.Generic;
using GravityCore;
using UnityEngine;
using Xunit;

// The rules obstacles and goals count with, in-process on the game's own classes: objective counters per type.
public class GameplayRuleTests
{
	/// <summary>
	/// The entries keep the order of the pairs; o is only set by the Build callback, so Setup runs
	/// after Build returns.
	/// </summary>
	static GravityObjective Objective(ObjectiveType type, params (int type, int quantity)[] required)
	{
		var data = new GravityObjectivesData { type = (int)type, requiredCubes = new GravityObjectivesData.RequireCubesData[required.Length] };
		for (int i = 0; i < required.Length; i++) data.requiredCubes[i] = new GravityObjectivesData.RequireCubesData { type = required[i].type, quantity = required[i].quantity };
		GravityObjective o = null;
		EngineHost.Build(() => o = new GameObject("objective").AddComponent<GravityObjective>());
		o.Setup(data);
		return o;
	}

	[Fact]
	public void BlockerObjectiveCountsItsTypeOnlyAndDiamondsCountForEachOther()
	{
		EngineHost.Reset();
		var boxes = Objective(ObjectiveType.DESTROY_BLOCKER, ((int)BlockerType.WOOD_BOX, 2));
		// The stone box is ignored and the wood box counts once: 1 of 2.
		boxes.UpdateBlockerCounters(new List<BlockerType> { BlockerType.STONE_BOX, BlockerType.WOOD_BOX });
		Assert.Equal(1, boxes.GetBlockerCounters()[BlockerType.WOOD_BOX].current);
		Assert.False(boxes.Finished);
		// A second wood box makes 2 of 2, which finishes the objective.
		boxes.UpdateBlockerCounters(new List<BlockerType> { BlockerType.WOOD_BOX });
		Assert.True(boxes.Finished);

		var diamonds = Objective(ObjectiveType.DESTROY_BLOCKER, ((int)BlockerType.DIAMOND_WOOD, 2));
		// One stone diamond plus one wood diamond reach 2 of 2 on a wood-diamond goal.
		diamonds.UpdateBlockerCounters(new List<BlockerType> { BlockerType.DIAMOND_STONE, BlockerType.DIAMOND_WOOD });
		Assert.True(diamonds.Finished);
	}

	[Fact]
	public void CubeObjectiveFinishesWhenEveryColourHasItsCount()
	{
		EngineHost.Reset();
		var cubes = Objective(ObjectiveType.COLLECT_CUBES, (0, 5), (2, 3));
		// Collected counts come per colour index; a colour not asked for (index 1) counts for nothing.
		cubes.UpdateTileCounters(new List<int> { 5, 9, 2 });
		// Colour 2 has 2 of its 3, so the goal stays open although colour 0 has its 5.
		Assert.False(cubes.Finished);
		cubes.UpdateTileCounters(new List<int> { 5, 0, 3 });
		Assert.True(cubes.Finished);
		// Colour index 0 maps to TileType.Type1, whose limit is the quantity asked for.
		Assert.Equal(5, cubes.GetTileCounters()[TileType.Type1].limit);
	}
}
