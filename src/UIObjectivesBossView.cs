/*
 * Boss-level objective slot that adds a progress bar to the base slot and shows completion by
 * emptying the bar and showing the check icon.
 */
using UnityEngine;

public class UIObjectivesBossView : UIObjectiveSubView {
	
	[SerializeField]
	private UIProgressBar progressBar;

    private float max;
	
	void Start () {
		
	}
	
	/// <summary>
	/// This empty OnEnable is the one Unity calls for this type, so the base slot's icon reset and
	/// label refresh do not run on enable.
	/// </summary>
	void OnEnable () {
		
	}
	
	public void SetProgressBar(float current, float max, ObjectiveType objType) {
      
        this.max = max;
        // The bar shows current over max; for example, 30 of 120 gives 0.25.
        progressBar.value = current / max;
        Debug.Log("SetProgressBar value: " + progressBar.value);
	}
	
	public void BossMarkComplete () {
		SetVisible(true);
		
		// Marking complete empties the bar. Unlike the base marking methods, it sets no completion
		// flag and leaves the counter label as it is.
		progressBar.value = 0/max;
		GetCompleteIcon().gameObject.SetActive(true);
	}
}
