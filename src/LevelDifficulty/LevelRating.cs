namespace LevelDifficulty
{
	/// <summary>
	/// Difficulty rating of a level; level data names it, parsed by name.
	/// </summary>
	public enum LevelRating
	{
		EASY,
		NEUTRAL,
		HARD
	}
}
