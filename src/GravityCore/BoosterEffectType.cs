namespace GravityCore
{
	/// <summary>
	/// What a booster acts on: AREA puts bombs on the board, TARGET hits one chosen obstacle.
	/// </summary>
	public enum BoosterEffectType
	{
		AREA = 0,
		TARGET = 1
	}
}
