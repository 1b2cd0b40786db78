/*
 * Fail view for cube-collecting objectives. It reads the tile counter dictionary from the
 * objective map stored in the parameters and sets the collect fail text. It then turns on one icon
 * per tile type whose goal is still unmet, filling failedIcons from index 0 in dictionary order.
 * Tile types are matched to dragon icons by words in their lowercased names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResultsCollectCubeFailView : AResultsFailView
{
	public ResultsCollectCubeFailView ()
	{
	}
	#region implemented abstract members of AResultsFailView
	public override void UpdateView (Parameters neededData)
	{
		// RESULTS_OBJECTIVE_DATA_KEY is the key ResultsViewPopulator stores the objective map
		// under. An entry of another type makes the cast throw.
		Dictionary<string, object> levelObjective = (Dictionary<string, object>)neededData.GetObjectExtra(ResultsViewPopulator.RESULTS_OBJECTIVE_DATA_KEY);

		Dictionary<TileType, TileCounter> tileCounter = (Dictionary<TileType, TileCounter>)levelObjective["OBJECTIVE_COUNTING_TILE_KEY"];

		failLabel.FormatText("FAIL_COLLECT_STRING");

		ShowFailViewForCollectCube(tileCounter);
	}

	#endregion

	private void ShowFailViewForCollectCube(Dictionary<TileType, TileCounter> tileCounterList){
		
		int arrayCount = 0;

		foreach(TileType type in tileCounterList.Keys){

			TileCounter tempCounter = tileCounterList[type];
			
			TileData tempData = TileDataHandler.Instance.GetData(type);

			// Worked example: a limit of 20 with current at 14 leaves 6, so an icon shows. Current
			// at 20 or more gives 0 or less, and no icon shows.
			int remainingCubeGoal = tempCounter.limit - tempCounter.current;

			// Checks run in this order and stop at the first match. "fairy" also contains "air",
			// but it is caught by the earlier fairy branch. A name matching none of the six words
			// shows nothing and does not advance arrayCount.
			if(tempData.Name.ToLower().Contains("fire") && remainingCubeGoal > 0){
				failedIcons[arrayCount].gameObject.SetActive(true);
				
				
				
				UISpriteUtils.SetIconBasedOnWidth(failedIcons[arrayCount], "ICON_FireDragon", 96);
				// arrayCount grows only for shown icons, so shown icons stay packed from index 0.
				// failedIcons needs at least as many entries as there are unmet matching tile
				// types.
				arrayCount++;
			}
			else if(tempData.Name.ToLower().Contains("water") && remainingCubeGoal > 0){
				failedIcons[arrayCount].gameObject.SetActive(true);
				
				UISpriteUtils.SetIconBasedOnWidth(failedIcons[arrayCount], "ICON_WaterDragon", 96);
				arrayCount++;
				
			}
			else if(tempData.Name.ToLower().Contains("lightning") && remainingCubeGoal > 0){
				failedIcons[arrayCount].gameObject.SetActive(true);
				
				UISpriteUtils.SetIconBasedOnWidth(failedIcons[arrayCount], "ICON_LightningDragon", 96);
				arrayCount++;
				
			}
			else if(tempData.Name.ToLower().Contains("ghost") && remainingCubeGoal > 0){
				failedIcons[arrayCount].gameObject.SetActive(true);
				
				UISpriteUtils.SetIconBasedOnWidth(failedIcons[arrayCount], "ICON_GhostDragon", 96);
				arrayCount++;
				
			}
			else if(tempData.Name.ToLower().Contains("fairy") && remainingCubeGoal > 0){
				failedIcons[arrayCount].gameObject.SetActive(true);
				
				
				UISpriteUtils.SetIconBasedOnWidth(failedIcons[arrayCount], "ICON_FairyDragon", 96);
				arrayCount++;
				
			}
			else if(tempData.Name.ToLower().Contains("air") && remainingCubeGoal > 0){
				failedIcons[arrayCount].gameObject.SetActive(true);
				
				
				UISpriteUtils.SetIconBasedOnWidth(failedIcons[arrayCount], "ICON_AirDragon", 96);
				arrayCount++;
			}
		}

	}
}
