/*
 * Shows a level's target icons before play. UpdateView hides all icons, then chooses one source. A
 * special icon for the level comes first. Otherwise the level's objective type chooses between a
 * row of collect icons from the level preview and a single icon. With no objectives data, it
 * returns early. The holding grid is repositioned at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetViewPopulator : MonoBehaviour
{
	#region public variables

	#endregion

	#region private variables

	[SerializeField]
	private UIGrid holdingGrid;
	[SerializeField]
	private  UISprite singleViewIcon;
	[SerializeField]
	private  UISprite[] collectViewIcons;

	#endregion

	#region private/other methods

	// Use this for initialization
	void Start ()
	{
	
	}

	public void UpdateView(int levelToPlay){

		HideAllIcons();

		SpecialLevelIconConstants specLevelIconConstants = new SpecialLevelIconConstants();
		// A special icon takes priority over the objectives data and uses its own intended width
		// instead of 96.
		if(specLevelIconConstants.HasSpecialIcon(levelToPlay)){
			SpecialLevelIconConstants.SpecialLevelIconHolder hold = specLevelIconConstants.GetSpecialIcon(levelToPlay);

			singleViewIcon.gameObject.SetActive(true);
			SetIcon(singleViewIcon, hold.spriteName, hold.intendedWidth);
		}
		else if(!LevelDataHolder.Instance.HasObjectivesData(levelToPlay)){
			// This early return skips repositionNow, so the grid keeps its old layout with every
			// icon hidden.
			return;
		}
		else{

			GravityCore.GravityLevelPeek levelPeek = GravityCore.GravityLevelsPreview.Instance.GetLevelPeek(levelToPlay);

			Dictionary<string, object> objectivesData = LevelDataHolder.Instance.GetObjectivesData(levelToPlay);
			int levelObjectiveType = (int) objectivesData["OBJECTIVE_TYPE_KEY"];
			if(levelObjectiveType == (int)MultiProgressionRule.LEVEL_OBJECTIVES.COLLECT_CUBE){
				Dictionary<TileType, TileCounter> levelCubeGoal = (Dictionary<TileType, TileCounter>)objectivesData["OBJECTIVE_COUNTING_TILE_KEY"];
				PopulateViewForMultipleObjectives(levelPeek);
			}
			else if(levelObjectiveType == (int)MultiProgressionRule.LEVEL_OBJECTIVES.DESTROY_BLOCKER){
				Dictionary<BlockerType, ObstacleCounter> levelCubeGoal = (Dictionary<BlockerType, ObstacleCounter>)objectivesData["OBJECTIVE_COUNTING_BLOCKER_KEY"];
				PopulateViewForMultipleObjectives(levelPeek);
			}
			else if(levelObjectiveType == (int)MultiProgressionRule.LEVEL_OBJECTIVES.COLLECT_OBJECT){

				PopulateViewForMultipleObjectives(levelPeek);
			}
			else if(levelObjectiveType == (int)MultiProgressionRule.LEVEL_OBJECTIVES.CLEAR_THE_IMPURITY){

				PopulateViewForSingleObjective(levelPeek.GetIcon());
			}
			else if(levelObjectiveType == (int)MultiProgressionRule.LEVEL_OBJECTIVES.REMOVE_DISEASE){

				PopulateViewForSingleObjective(levelPeek.GetIcon());
			}
			else if(levelObjectiveType == (int)MultiProgressionRule.LEVEL_OBJECTIVES.HIT_SCORE){
				// The score objective uses a fixed star sprite instead of the preview's icon.
				PopulateViewForSingleObjective("icon_star");
			}
			else if(levelObjectiveType == (int)MultiProgressionRule.LEVEL_OBJECTIVES.DEFEAT_BOSS){
				PopulateViewForSingleObjective(levelPeek.GetIcon());
			}
		}

		// Asks the NGUI grid to lay out its now-visible children again.
		holdingGrid.repositionNow = true;

	}

	private void PopulateViewForMultipleObjectives(GravityCore.GravityLevelPeek levelPeek){

		// Icons beyond the collectViewIcons slots are dropped. For example, 5 preview icons with 3
		// slots show only the first 3.
		string[] sprites = levelPeek.GetIcons();
		for(int i = 0; i < sprites.Length; i++){
			if(i < collectViewIcons.Length){
				SetIcon(collectViewIcons[i], sprites[i], 96);

				collectViewIcons[i].gameObject.SetActive(true);
			}
		}

	}


	private void PopulateViewForSingleObjective(string spriteName){

		singleViewIcon.gameObject.SetActive(true);
		SetIcon(singleViewIcon, spriteName, 96);
		
	}

	/// <summary>
	/// Works as a sequence of steps. With Free aspect, MakePixelPerfect first sizes the widget to
	/// the sprite's native size. Switching to BasedOnWidth then ties height to width, so setting
	/// the width keeps the native ratio. For example, a 128×64 sprite at width 96 becomes 96×48.
	/// </summary>
	public void SetIcon(UISprite iconToChange, string name, int width){

		iconToChange.spriteName = name;
		iconToChange.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		iconToChange.MakePixelPerfect();
		iconToChange.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		iconToChange.width = width;
	}

	/// <summary>
	/// All slots are hidden so that only the slots filled by the current level show.
	/// </summary>
	private void HideAllIcons(){

		singleViewIcon.gameObject.SetActive(false);
		for(int i = 0; i < collectViewIcons.Length; i++){
			collectViewIcons[i].gameObject.SetActive(false);
		}
	}

	#endregion

	#region event handling

	#endregion

	#region public methods

	#endregion


}
