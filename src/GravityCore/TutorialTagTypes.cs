namespace GravityCore
{
	/// <summary>
	/// Tutorial tag of a preset tile; focused tags count from 1, so NONE is 0.
	/// </summary>
	public enum TutorialTagTypes
	{
		NONE = 0
	}
}
