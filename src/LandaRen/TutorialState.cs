namespace LandaRen
{
	/// <summary>
	/// States of TutorialHandler.
	/// </summary>
	public enum TutorialState
	{
		INACTIVE,
		INTRO_DISPLAY,
		AWAIT_INPUT,
		HIDING
	}
}
