namespace GravityCore
{
	/// <summary>
	/// Marks a data item kept by id, as levels and chapters are.
	/// </summary>
	public interface IGravityDataItem<T>
	{
	}
}
