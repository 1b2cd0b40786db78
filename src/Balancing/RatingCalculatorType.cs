namespace Balancing
{
	/// <summary>
	/// The rating calculators: after a win, after a loss, after time away.
	/// </summary>
	public enum RatingCalculatorType
	{
		WIN,
		LOSS,
		INACTIVE
	}
}
