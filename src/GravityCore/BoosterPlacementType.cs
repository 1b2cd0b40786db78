namespace GravityCore
{
	/// <summary>
	/// Where a booster of the booster data is used: before the level or during it.
	/// </summary>
	public enum BoosterPlacementType
	{
		PRE_LEVEL = 0,
		IN_GAME = 1
	}
}
