namespace Balancing
{
	/// <summary>
	/// Limit control per activation level: -1 raises the limit, 1 lowers it.
	/// </summary>
	public enum DC_LimitAdjustment
	{
		INCREASE = -1,
		NONE = 0,
		DECREASE = 1
	}
}
