/*
 * Toggle made of two NGUI buttons, only one of which is active at a time: onButton for true and
 * offButton for false. The state starts as true. A click flips it and runs whichever action was
 * registered for the new state.
 */
using UnityEngine;

public class NewToggleButton : MonoBehaviour {
	
	[SerializeField] private UIButton onButton;
	[SerializeField] private UIButton offButton;

	private System.Action toggleOnAction;
	private System.Action toggleOffAction;
	private bool valueFlag = true;
	
	void Start () {
		
	}
	
	public void SetToggleActions (System.Action toggleOnAction, System.Action toggleOffAction) {
		this.toggleOnAction = toggleOnAction;
		this.toggleOffAction = toggleOffAction;
	}
	
	public void OnToggleClicked () {
		
		// The flag flips before the buttons swap and before the callback runs, so an action that
		// calls IsChecked already sees the new value.
		valueFlag = !valueFlag;
		onButton.gameObject.SetActive(valueFlag);
		offButton.gameObject.SetActive(!valueFlag);
		
		if(valueFlag) {
			// No action is required; a null one is skipped.
			if(toggleOnAction != null) {
				toggleOnAction();		
			}	
		}
		else if(!valueFlag) {
			if(toggleOffAction != null) {
				toggleOffAction();
			}
		}
	}
	
	public bool IsChecked () {
		return valueFlag;
	}
	
	/// <summary>
	/// Changes the state and the visible button without running either action.
	/// </summary>
	public void SetValue (bool flag) {
		valueFlag = flag;
		
		onButton.gameObject.SetActive(valueFlag);
		offButton.gameObject.SetActive(!valueFlag);
	}
}
