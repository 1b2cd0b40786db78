using AlveTix;
using UnityEngine;

/// <summary>
/// Exit prompt; the cross-promotion shows as soon as the screen loads.
/// </summary>
public class GameExitScreen : View
{
	private void Awake()
	{
		// Needs a CrossPromotionUtil on the same object, or this throws.
		GetComponent<CrossPromotionUtil>().ShowCrossPromote();
	}

	/// <summary>
	/// Continue button
	/// </summary>
	public void OnContinueClick()
	{
		Hide();
	}

	/// <summary>
	/// Exit button click.
	/// </summary>
	public void OnExitClick()
	{
		Application.Quit();
	}
}
