/// <summary>
/// A UI step run by the world map after a level transition; the classes in UICommands.cs implement it.
/// </summary>
public interface UICommand
{
	void ShowUI();
}
