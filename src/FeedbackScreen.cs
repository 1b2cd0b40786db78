/*
 * Feedback popup with five preset answers. A pick sends its text to analytics in release builds,
 * records a sent flag in PlayerPrefs and closes the screen. Any press, close included, works only
 * once per instance.
 */
using UnityEngine;

public class FeedbackScreen : View 
{
	private const string SENT_FEEDBACK = "SENT_FEEDBACK";

	//Inspector variables
	[SerializeField] private GameObject[] submitSprites;
	
	//Private members
	private bool isPressed = false;
	/// <summary>
	/// Index n here matches the button that calls OnFeedbackSubmitClicked(n) and submitSprites[n],
	/// so both arrays need five entries in the same order.
	/// </summary>
	private string[] feedbackStrings = new string[]{ "It's too difficult", "It's too easy", "The gameplay is confusing", "It's boring", "I love it" };

	//Methods
	public void OnCloseButtonClicked()
	{
		if (isPressed)
			return;
		
		SoundManager.Instance.PlaySFX ("button");
		
		isPressed = true;
		
		Hide();
	}
	
	public void OnFeedback1Clicked()
	{
		OnFeedbackSubmitClicked(0);
	}
	
	public void OnFeedback2Clicked()
	{
		OnFeedbackSubmitClicked(1);
	}
	
	public void OnFeedback3Clicked()
	{
		OnFeedbackSubmitClicked(2);
	}
	
	public void OnFeedback4Clicked()
	{
		OnFeedbackSubmitClicked(3);
	}
	
	public void OnFeedback5Clicked()
	{
		OnFeedbackSubmitClicked(4);
	}
	
	private void OnFeedbackSubmitClicked(int feedbackIndex)
	{
		if(isPressed)
			return;
		
		//Activate selected Submit Sprite
		submitSprites[feedbackIndex].SetActive(true);
		
		if (AnalyticsManager.IsReleaseBuild)
		{
			AnalyticsManager.Instance.GetAnalytics().SendGameFeedback(feedbackStrings[feedbackIndex]);
		}
		
		// Saved in every build, so HasUserSendFeedback reports true even when analytics was
		// skipped.
		PlayerPrefs.SetInt(SENT_FEEDBACK, 1);
		isPressed = true;
		
		Hide();
	}
	
	public static bool HasUserSendFeedback()
	{
		int hasSendFeedback = PlayerPrefs.GetInt(SENT_FEEDBACK, 0);
		
		// Any stored value other than 0 counts as sent.
		if(hasSendFeedback == 0) return false;
		
		return true;
	}	
}
