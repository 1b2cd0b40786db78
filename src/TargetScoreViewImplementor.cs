/*
 * Drives the single objective slot for target-score and collect-objects objectives. UpdateView
 * reads the current and maximum limits from the objective data, derives what remains, and puts
 * either that or the maximum on the label with a star icon. Other objective types leave the view
 * unchanged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TargetScoreViewImplementor : IObjectiveImplementor {
	
	private UIObjectiveSubView targetObjectiveView;
	private float completeDelay = 1.1f;

	public TargetScoreViewImplementor ()
	{
	}

	public void Initialize (object attachedView)
	{
		// The attached view must be a single UIObjectiveSubView; any other type makes the cast
		// throw.
		targetObjectiveView = (UIObjectiveSubView)attachedView;
		HideView ();
	}

	public void Destroy() {
		targetObjectiveView = null;
	}

	public void UpdateView (Parameters neededData)
	{
		Dictionary<string, object> data = (Dictionary<string, object>)neededData.GetObjectExtra ("OBJECTIVE_DATA_KEY");
		ObjectiveType objType = (ObjectiveType)((int)data["OBJECTIVE_TYPE_KEY"]);
		int currentLimit = (int)data["OBJECTIVE_CURRENT_LIMIT_KEY"];
		int limit = (int)data["OBJECTIVE_MAX_LIMIT_KEY"];

		if (objType == ObjectiveType.TARGET_SCORE) {
			// Remaining is the maximum minus the current limit. For example, 5000 − 3200 gives
			// 1800, and an overshoot such as 5000 − 5200 is clamped to 0.
			int currentScore = limit - currentLimit;
			if(currentScore <= 0) {
				currentScore = 0;
			}

			// The slot's serialized isScoreDecrementing setting decides whether the remaining
			// amount or the fixed maximum is shown.
			if(targetObjectiveView.GetIsScoreDecrementing()){
				targetObjectiveView.SetLabel(currentScore, objType);
			}else{
				targetObjectiveView.SetLabel(limit, objType);
			}
			
			targetObjectiveView.SetIcon("icon_star");
			return;
		}
		else if( objType == ObjectiveType.COLLECT_OBJECTS) {
			// There is no clamp here, but SetLabel shows negative values as 0 anyway.
			int currentScore = limit - currentLimit;
			targetObjectiveView.SetLabel(currentScore, objType);
			targetObjectiveView.SetIcon("icon_star");
			return;
		}

	}
	
	public void HideView() {
		targetObjectiveView.SetVisible(false);
	}

	public void ShowView() {
		targetObjectiveView.SetVisible(true);
	}

	public void MarkComplete() {
		if(targetObjectiveView.isVisible()) {
			targetObjectiveView.MarkIfComplete();
		}
	}

	public float GetCompleteDelay () {
		return completeDelay;
	}
	
	public IEnumerator DelayObjectiveComplete () {
        yield return new WaitForSeconds(completeDelay);
        MarkComplete();
	}
}
