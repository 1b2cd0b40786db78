namespace Balancing
{
	/// <summary>
	/// The difficulty controls the balancing can turn.
	/// </summary>
	public enum DifficultyControlType
	{
		PRESET_CUBES_CONTROL,
		NEW_CUBES_CONTROL,
		HINT_PRIORITY,
		LIMIT_ADJUSTMENT,
		SHUFFLING_CONTROL,
		ADD_DRAGON_TYPE
	}
}
