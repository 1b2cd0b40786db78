namespace GravityCore
{
	/// <summary>
	/// Level limit kinds as limits data stores them: 1 is moves, anything else time.
	/// </summary>
	public enum LimitType
	{
		TIME = 0,
		MOVES = 1
	}
}
