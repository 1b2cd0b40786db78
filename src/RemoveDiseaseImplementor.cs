/*
 * Drives a row of objective slots for a remove-disease objective, one slot for each blocker type
 * still counted. Initialize takes the slot array and hides every slot. UpdateView then shows one
 * slot for each counter with its remaining amount and icon, or marks every slot complete when
 * there are no counters. Completion can be marked directly or after the fixed delay through
 * DelayObjectiveComplete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RemoveDiseaseImplementor : IObjectiveImplementor {
	
	private UIObjectiveSubView[] collectCubeListView;
	private float completeDelay = 1.1f;
	
	public RemoveDiseaseImplementor() {
		
	}
	
	public void Initialize(object attachedView) {
		// The attached view must be a UIObjectiveSubView array; any other type makes this cast
		// throw.
		collectCubeListView = (UIObjectiveSubView[])attachedView;
		HideView();
	}
	
	public void Destroy() {
		collectCubeListView = null;
	}
	
	public void UpdateView(Parameters neededData) {
		Dictionary<string, object> data = (Dictionary<string, object>)neededData.GetObjectExtra("OBJECTIVE_DATA_KEY");
		ObjectiveType objType = (ObjectiveType)((int)data["OBJECTIVE_TYPE_KEY"]);

		Dictionary<BlockerType, RemoveItemCounter> removeItemCounter = (Dictionary<BlockerType, RemoveItemCounter>)data["OBJECTIVE_COUNTING_REMOVEITEM_KEY"];
		int i = 0;
		
		// A null counter dictionary means the objective is over, so every slot is marked complete,
		// including hidden ones, because MarkIfComplete makes them visible.
		if (removeItemCounter == null) {
			for(int j=0; j<collectCubeListView.Length; j++) {
				collectCubeListView[j].MarkIfComplete();
			}
		}
		else {
			// Each blocker type fills the next slot in the dictionary's enumeration order. More
			// types than slots makes the index run past the array, and slots beyond the count keep
			// their current visibility.
			foreach (BlockerType type in removeItemCounter.Keys) {
				RemoveItemCounter counter = removeItemCounter[type];
				int currentWater = counter.GetAmountLeft();
				
				collectCubeListView[i].SetVisible(true);
				collectCubeListView[i].SetLabel(currentWater, ObjectiveType.REMOVE_DISEASE);

				string iconName = GamePlayManager.Instance.GetBlockerHandler().GetIcon(type);
				// SetIcon only takes effect the first time on a slot, so a slot keeps its first
				// icon even if a different type later maps to it.
				collectCubeListView[i].SetIcon(iconName);
				i++;
			}

			// The grid is repositioned after visibility changes so the shown slots are laid out
			// without gaps.
			UIGrid grid = collectCubeListView[0].transform.GetComponentInParent<UIGrid>();
			if (grid != null) {
				grid.Reposition();
			}
		}
	}

	public void HideView() {
		for(int i=0; i<collectCubeListView.Length; i++) {
			collectCubeListView[i].SetVisible(false);
		}
	}

	public void ShowView() {
		// Shows only the first slot; the others keep their current visibility.
		collectCubeListView[0].SetVisible(true);
		
		UIGrid grid = collectCubeListView[0].transform.GetComponentInParent<UIGrid>();
		if (grid != null) {
			grid.Reposition();
		}
	}

	public void MarkComplete() {
		for(int i=0; i<collectCubeListView.Length; i++) {
			// Only visible slots are marked, so hidden ones stay hidden.
			if(collectCubeListView[i].isVisible()) {
				collectCubeListView[i].MarkIfComplete();
			}
		}
	}

	public float GetCompleteDelay () {
		return completeDelay;
	}

	public IEnumerator DelayObjectiveComplete () {
        // Waits completeDelay seconds (1.1 by default) before marking; the caller must run this as
        // a coroutine.
        yield return new WaitForSeconds(completeDelay);
        MarkComplete();
	}
}
