/// <summary>
/// Store items that the promo bundles are priced against.
/// </summary>
public class GameBundleId {
	/// <summary>
	/// The starter package (four in-game boosters of 10 gold each) is worth the 50-gold pack.
	/// </summary>
	public class Starter {
		public static readonly Starter Instance = new Starter();

		public string PackRuntimeId {
			get { return "gold_50"; }
		}
	}
}
