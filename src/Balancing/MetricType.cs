namespace Balancing
{
	/// <summary>
	/// Player metrics the balancing records and rates.
	/// </summary>
	public enum MetricType
	{
		STARS,
		HEARTS,
		TIME_INACTIVE,
		STREAKS,
		MOVES,
		LEVEL_COMPLETION,
		BOOSTERS
	}
}
