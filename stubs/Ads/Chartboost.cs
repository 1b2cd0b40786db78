// Stands in for the Chartboost SDK's ad locations (ChartboostSDK.CBLocation). No Chartboost ad exists
// here; the game's own wrapper only names locations.
namespace ChartboostSDK
{
	public sealed class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");

		private readonly string name;

		private CBLocation(string name) { this.name = name; }

		public static CBLocation locationFromName(string name) { return new CBLocation(name); }

		public override string ToString() { return name; }
	}
}
