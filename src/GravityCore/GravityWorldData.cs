using UnityEngine;
using GravityCore;
using System.Collections.Generic;

namespace GravityCore{
	/// <summary>
	/// Gravity class that defines a world for gravity game. It is a list of gravity levels definded for app gameplay
	/// </summary>
	public class GravityWorldData : List<GravityLevelData>{
		/// <summary>
		/// Public parameterless constructor so the list can be built when deserialising.
		/// </summary>
		public GravityWorldData(){}
	}
}
