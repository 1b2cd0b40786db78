/// <summary>
/// Tells whether another application is installed on the device. No other application is ever
/// found here.
/// </summary>
public class AppDetection
{
	private static AppDetection instance;

	public static AppDetection GetInstance()
	{
		if (instance == null) {
			instance = new AppDetection();
		}
		return instance;
	}

	public bool HasApplication(string bundleId)
	{
		return false;
	}
}
