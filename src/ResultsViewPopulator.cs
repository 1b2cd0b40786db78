/*
 * Fills in the results fail screen. UpdateFailView hides every fail icon, takes the first
 * unfinished objective from the game rules, and builds the fail view subclass that matches its
 * objective type. It hands that view the serialized icons and label, wraps the objective map in a
 * Parameters under RESULTS_OBJECTIVE_DATA_KEY, and calls UpdateView. HideLabel and ShowLabel
 * switch the label on its own.
 */
using UnityEngine;
using SMASH.GameInfo;
using System.Collections.Generic;
using SMASH.UI;

public class ResultsViewPopulator : MonoBehaviour 
{
	#region public variables

	/// <summary>
	/// Shared key: the fail views read the objective map back with GetObjectExtra under this same
	/// name.
	/// </summary>
	public const string RESULTS_OBJECTIVE_DATA_KEY = "RESULTS_OBJECTIVE_DATA_KEY";

	#endregion

	#region private variables

	[SerializeField]
	private UISprite[] failedIcons;
	[SerializeField]
	private LocalizedLabel failLabel;

	/// <summary>
	/// Holds the most recently built fail view. Each matching UpdateFailView call replaces it with
	/// a new instance, and the old one's Destroy is not called.
	/// </summary>
	private AResultsFailView resultsFailView;

	#endregion

	#region private/other methods

	// Use this for initialization
	void Start ()
	{	

	}

	public void HideLabel(){
		failLabel.gameObject.SetActive(false);

	}

	public void ShowLabel(){
		failLabel.gameObject.SetActive(true);

	}

	private void HideIcons(){


		for(int i = 0; i < failedIcons.Length; i++){
			failedIcons[i].gameObject.SetActive(false);
		}

	}

	public void UpdateFailView(int levelToPlay){

		// Icons are hidden first so each view only turns on what it needs. On the early return, or
		// when no type matches, all icons stay hidden.
		HideIcons();

		Dictionary<string, object> levelObjective = GameRules.Instance.GetObjectives().GetFirstUnfinishedObjective();

		// A null map means no unfinished objective is left. The method logs and returns, leaving
		// the label and resultsFailView as they were.
		if(levelObjective == null)
        {
			Debug.LogWarning("There is no more unfinished objective!");
			return;
		}

		// The boxed OBJECTIVE_TYPE_KEY value is unboxed to int and compared against each
		// LEVEL_OBJECTIVES value in turn. A type that matches no branch builds no view.
		if((int)levelObjective["OBJECTIVE_TYPE_KEY"] == (int)MultiProgressionRule.LEVEL_OBJECTIVES.DEFEAT_BOSS){
			
			resultsFailView = new ResultsBossFailView();
			// Initialize runs before UpdateView in every branch. It also reactivates the label, so
			// a label turned off through HideLabel becomes visible again here.
			resultsFailView.Initialize(failedIcons, failLabel);
			Parameters bossParam = new Parameters();
			bossParam.PutObjectExtra(RESULTS_OBJECTIVE_DATA_KEY, levelObjective);

			resultsFailView.UpdateView(bossParam);
		}
		else if((int)levelObjective["OBJECTIVE_TYPE_KEY"] == (int)MultiProgressionRule.LEVEL_OBJECTIVES.CLEAR_THE_IMPURITY){

            resultsFailView = new ResultsImpurityFailView();
			resultsFailView.Initialize(failedIcons, failLabel);

			Parameters impParam = new Parameters();
			impParam.PutObjectExtra(RESULTS_OBJECTIVE_DATA_KEY, levelObjective);

			resultsFailView.UpdateView(impParam);
		}
        else if((int)levelObjective["OBJECTIVE_TYPE_KEY"] == (int)MultiProgressionRule.LEVEL_OBJECTIVES.REMOVE_DISEASE){

            resultsFailView = new ResultsRemoveDiseaseFailView();
			resultsFailView.Initialize(failedIcons, failLabel);

			Parameters impParam = new Parameters();
			impParam.PutObjectExtra(RESULTS_OBJECTIVE_DATA_KEY, levelObjective);

			resultsFailView.UpdateView(impParam);
		}
		else if((int)levelObjective["OBJECTIVE_TYPE_KEY"] == (int)MultiProgressionRule.LEVEL_OBJECTIVES.DESTROY_BLOCKER){

            resultsFailView = new ResultsDestroyFailView();
			resultsFailView.Initialize(failedIcons, failLabel);

			Parameters destroyParam = new Parameters();
			destroyParam.PutObjectExtra(RESULTS_OBJECTIVE_DATA_KEY, levelObjective);

			resultsFailView.UpdateView(destroyParam);
		}
		else if((int)levelObjective["OBJECTIVE_TYPE_KEY"] == (int)MultiProgressionRule.LEVEL_OBJECTIVES.COLLECT_CUBE){

            resultsFailView = new ResultsCollectCubeFailView();
			resultsFailView.Initialize(failedIcons, failLabel);

			Parameters collectCubeParam = new Parameters();
			collectCubeParam.PutObjectExtra(RESULTS_OBJECTIVE_DATA_KEY, levelObjective);

			resultsFailView.UpdateView(collectCubeParam);
		}
		else if((int)levelObjective["OBJECTIVE_TYPE_KEY"] == (int)MultiProgressionRule.LEVEL_OBJECTIVES.COLLECT_OBJECT){

            resultsFailView = new ResultsCollectObjectFailView();
			resultsFailView.Initialize(failedIcons, failLabel);

			Parameters collectObjParam = new Parameters();
			collectObjParam.PutObjectExtra(RESULTS_OBJECTIVE_DATA_KEY, levelObjective);

			resultsFailView.UpdateView(collectObjParam);
		}
		else if((int)levelObjective["OBJECTIVE_TYPE_KEY"] == (int)MultiProgressionRule.LEVEL_OBJECTIVES.HIT_SCORE){

			resultsFailView = new ResultsScoreFailView();
			resultsFailView.Initialize(failedIcons, failLabel);

			Parameters scoreParam = new Parameters();
			scoreParam.PutObjectExtra(RESULTS_OBJECTIVE_DATA_KEY, levelObjective);

			resultsFailView.UpdateView(scoreParam);
		}
	}

	#endregion

	#region event handling

	#endregion

	#region public methods

	#endregion


}
