namespace LandaRen
{
	/// <summary>
	/// The hand displays of a tutorial.
	/// </summary>
	public enum HandType
	{
		HAND_CUBES,
		HAND_HUD,
		HAND_BOMB1,
		HAND_BOMB2,
		EFFECTS
	}
}
