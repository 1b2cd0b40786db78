namespace GravityCore
{
	/// <summary>
	/// What a gacha does when fired; GachaData.ability holds the int, from 0 without gaps.
	/// </summary>
	public enum GachaAbility
	{
		AREA_BOMB = 0,
		HORIZONTAL_LINE_BOMB = 1,
		VERTICAL_LINE_BOMB = 2,
		MIDDLE_ROW_TO_CUBE = 3,
		MIDDLE_COL_TO_CUBE = 4,
		COLLECT_CUBES = 5
	}
}
