namespace Balancing
{
	/// <summary>
	/// Which group a hint shows, per activation level 0..2.
	/// </summary>
	public enum DC_HintingPriority
	{
		LARGEST = 0,
		RANDOM = 1,
		SMALLEST = 2
	}
}
