using System;
using JsonFx.Json;

namespace GravityCore
{
	/// <summary>
	/// One booster of the booster data: name is its inventory key, cost its gold price, amount how
	/// many bombs (or uses) one booster gives, placement and effectType the BoosterPlacementType
	/// and BoosterEffectType ints.
	/// </summary>
	[Serializable]
	[JsonName("BoosterData")]
	public class BoosterData
	{
		public string name = string.Empty;
		public string ingameName = string.Empty;
		public int cost;
		public int amount = 1;
		public int placement;
		public int effectType;

		public int GetAmount()
		{
			return amount;
		}
	}
}
