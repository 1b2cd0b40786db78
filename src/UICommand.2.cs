/// <summary>
/// A UI step run by the world map after a level transition; the classes in UICommand.cs implement it.
/// </summary>
public interface UICommand
{
	void ShowUI();
}
