/*
 * Shows a heart refill countdown as "minutes:seconds", or the text "FULL" after Hide. Show
 * activates the GameObject only on the first call after Hide resets hasFirstTick.
 */
using UnityEngine;

public class HeartTimerView : MonoBehaviour
{
	#region public variables

	#endregion

	#region private variables

	[SerializeField]
	private UILabel timerLabel;

	private bool hasFirstTick;

	#endregion

	#region private/other methods

	// Use this for initialization
	void Start ()
	{
	
	}

	/// <summary>
	/// Both parts are inserted exactly as given, and no padding is added here.
	/// </summary>
	public void SetTime(string minutes, string seconds){
		timerLabel.text = string.Format("{0}:{1}", minutes, seconds);
	}

	public void Hide(){
		hasFirstTick = false;
		timerLabel.text = "FULL";
	}


	public void Show(){
		if(!hasFirstTick){
			gameObject.SetActive(true);
			hasFirstTick = true;
		}
	}

	#endregion

	#region event handling

	#endregion

	#region public methods

	#endregion


}
