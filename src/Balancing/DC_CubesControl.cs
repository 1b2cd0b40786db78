namespace Balancing
{
	/// <summary>
	/// Cube control per activation level: 0 none, 1 and 2 harder, 3 and 4 easier.
	/// </summary>
	public enum DC_CubesControl
	{
		RANDOM = 0,
		ADJUST_POSITION = 1,
		ADJUST_POSITION_TYPE = 2,
		ENSURE_MATCH = 3,
		ENSURE_BOMB_MATCH = 4
	}
}
