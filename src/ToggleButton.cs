/*
 * Two-state switch that shows onObject when checked and offObject when not. It starts checked, and
 * every change goes through UpdateDisplay so the objects always match the flag.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour {
	
	[SerializeField] private GameObject onObject;
	[SerializeField] private GameObject offObject;
	
	private bool toggled = true;
	
	void Start () {
		// Applies the initial checked state, so the scene's starting object visibility does not
		// matter.
		UpdateDisplay();
	}
	
	public void Toggle () {
		toggled = !toggled;
		
		UpdateDisplay();
	}
	
	public void SetChecked(bool flag){
		toggled = flag;
		UpdateDisplay();
	}
	
	public bool IsChecked () {
		return toggled;
	}
	
	private void UpdateDisplay () {
		
		onObject.SetActive(toggled);
		offObject.SetActive(!toggled);
	}
}
