namespace GravityCore
{
	/// <summary>
	/// Level kinds compared with the level's first objective type: mud, rope and chocolate levels
	/// are destroy levels, normal impurities are collect-cube levels, torches clear impurities and
	/// exploding impurities remove the disease.
	/// </summary>
	public enum LevelTypes
	{
		MUD = (int)ObjectiveType.DESTROY_BLOCKER,
		SIMPLE_ROPE = (int)ObjectiveType.DESTROY_BLOCKER,
		CHOCOLATE = (int)ObjectiveType.DESTROY_BLOCKER,
		NORMAL_IMPURITY = (int)ObjectiveType.COLLECT_CUBES,
		TORCH = (int)ObjectiveType.CLEAR_IMPURITIES,
		EXPLODING_IMPURITY = (int)ObjectiveType.REMOVE_DISEASE
	}
}
