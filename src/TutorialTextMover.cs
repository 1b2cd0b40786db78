/*
 * Slides a text label on and off screen with a GravityTweenMover: it enters from bottomPosition to
 * shownPosition and leaves toward topPosition. Each move ends in OnStopped, which advances the
 * state, and reaching HIDDEN deactivates the object.
 */
using UnityEngine;

public class TutorialTextMover : MonoBehaviour {

	private enum TextMoverState
	{
		HIDDEN,
		ENTERING,
		IDLE,
		LEAVING
	}

	[SerializeField]
	UILabel label;
	[SerializeField]
	GravityTweenMover mover;
	[SerializeField]
	Vector3 topPosition;
	[SerializeField]
	Vector3 shownPosition;
	[SerializeField]
	Vector3 bottomPosition;

	/// <summary>
	/// Defaults to HIDDEN, the first enum member, until ShowText is called.
	/// </summary>
	TextMoverState state;

	public string Text
	{
		get { return label.text; }
		set { label.text = value; }
	}
	
	/// Show text at popup text mover
	public void ShowText(string newText)
	{
		// The running move is stopped and the label restarts from the bottom, so calling it again
		// mid-animation replays the entry.
		mover.StopMoving();
		transform.localPosition = bottomPosition;
		gameObject.SetActive(true);
		
		Text = newText;
		mover.StartMoving(bottomPosition, shownPosition);
		mover.onStopped = OnStopped;
		SetState(TextMoverState.ENTERING);
	}

	public void Hide()
	{
		// Runs only while entering or idle; a hidden or already leaving label is left alone.
		if(IsUsed())
		{
			mover.StartMoving(shownPosition, topPosition);
			mover.onStopped = OnStopped;
			SetState(TextMoverState.LEAVING);
		}
	}
	
	/// Animation flow event
	public void OnStopped()
	{
		if(state == TextMoverState.ENTERING)
		{
			SetState(TextMoverState.IDLE);
		}
		else if(state == TextMoverState.LEAVING)
		{
			SetState(TextMoverState.HIDDEN);
		}
	}

	/// Set the state of the mover.
	/// Hides the gameObject once it's outside the screen
	void SetState(TextMoverState newState)
	{
		state = newState;
		
		if(state ==  TextMoverState.HIDDEN)
		{
			gameObject.SetActive(false);
		}
	}
	
	public bool IsUsed()
	{
		return state == TextMoverState.ENTERING || state == TextMoverState.IDLE;
	}
}
