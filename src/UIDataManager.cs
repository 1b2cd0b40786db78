using System.Collections.Generic;

/// <summary>
/// Current values of the game data that the UI shows, by key.
/// </summary>
public class UIDataManager
{
	private static UIDataManager instance;
	public static UIDataManager Instance
	{
		get {
			if (instance == null) {
				instance = new UIDataManager();
			}
			return instance;
		}
	}

	private readonly Dictionary<string, string> values = new Dictionary<string, string>();

	public void ChangeValue(string key, string value)
	{
		values[key] = value;
	}
}
