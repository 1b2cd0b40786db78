using ChartboostSDK;

/// <summary>
/// The game's own Chartboost locations, where an interstitial may be asked for.
/// </summary>
public static class DNCCBLocation {
	public static readonly CBLocation EndOfLevel = CBLocation.locationFromName("EndOfLevel");
	public static readonly CBLocation ChapterGateScreen = CBLocation.locationFromName("ChapterGateScreen");
	public static readonly CBLocation HeartStoreScreen = CBLocation.locationFromName("HeartStoreScreen");
	public static readonly CBLocation OutOfHeartScreen = CBLocation.locationFromName("OutOfHeartScreen");
}
