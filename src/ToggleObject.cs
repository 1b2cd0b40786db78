/*
 * A map object that, on release, hides its normal object and shows the next of several
 * pressed-state objects. After the pressed animation stops, or after a fixed duration, it restores
 * the normal look.
 */
using UnityEngine;
using System.Collections;

public class ToggleObject : WorldMapObject {
	[SerializeField] private GameObject normalObject;
	[SerializeField] private GameObject[] pressedObjectStates;

	[SerializeField] private bool toggleAutomatic = true;
	[SerializeField] private float duration = 2.0f;

	private int index = 0;
	private int rootIndex = 0;
	private UIEventTrigger eventTrigger;

	void Start() { 
		AttachEventTrigger();
	}

	/// <summary>
	/// Enabling or showing the object always resets it to the normal state, even if a press was
	/// still showing.
	/// </summary>
	void OnEnable() {
		SetNormalObjectVisibility(true); 
		SetPressedObjectVisibility(false);
	}

	public override void OnObjectShown() {
		SetNormalObjectVisibility(true); 
		SetPressedObjectVisibility(false);
	}

	void AttachEventTrigger() { 
		eventTrigger = gameObject.AddComponent<UIEventTrigger>();
		eventTrigger.onRelease.Add(new EventDelegate(OnObjectClicked));

	}

	public void OnObjectClicked() {
		// Ignores clicks while any pressed state is active, so a press cannot restart
		// mid-animation.
		if(IsInteracting())
			return;

		SetNormalObjectVisibility(false);
		SetPressedObjectVisible(true, index);
		
		if(toggleAutomatic)
			StartCoroutine(EndPressedState());

		else
			StartCoroutine(EndPressedStateForSeconds(duration));

		// Cycles through the states; with three states the index runs 0, 1, 2, 0.
		if(index + 1 < pressedObjectStates.Length)
			index ++;

		else
			index = rootIndex;
	}

	bool IsInteracting() {
		for(int i = 0; i < pressedObjectStates.Length; i ++)
		{
			if(pressedObjectStates[i].activeSelf)
			{
				return true;
			}
		}

		return false;
	}

	bool IsPressedAnimationPlaying() {
		for(int i = 0; i < pressedObjectStates.Length; i ++)
		{
			Animation anim = pressedObjectStates[i].GetComponent<Animation>();
			if(anim != null && anim.isPlaying)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// If no pressed object has a playing Animation at the first check, the normal state returns
	/// without waiting a frame.
	/// </summary>
	IEnumerator EndPressedState() {
		while(IsPressedAnimationPlaying())
		{
			yield return null;
		}

		SetNormalObjectVisibility(true); 
		SetPressedObjectVisibility(false);
	}

	IEnumerator EndPressedStateForSeconds(float seconds) {
		yield return new WaitForSeconds(seconds);
		SetNormalObjectVisibility(true); 
		SetPressedObjectVisibility(false);
	}
		
	private void SetNormalObjectVisibility(bool flag) { 
		normalObject.SetActive(flag);
	}
	private void SetPressedObjectVisibility(bool flag) { 
		for(int i = 0; i < pressedObjectStates.Length; i ++)
		{
			SetPressedObjectVisible(flag, i);
		} 
	}
	private void SetPressedObjectVisible(bool flag, int index) { 
		pressedObjectStates[index].SetActive(flag);
	}
}
