using UnityEngine;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;

namespace GravityCore {
	/// <summary>
	/// class that stores the star levels needed to get stars at the end of the level
	/// </summary>
	[Serializable]
	[JsonFx.Json.JsonName("GravityScoreReqData")]
	public class GravityScoreReqData{
		/// <summary>
		/// one Star requirement value
		/// </summary>
		public int oneStar;
		/// <summary>
		/// second Star requirement value
		/// </summary>
		public int twoStar;
		/// <summary>
		/// third star requirement value
		/// </summary>
		public int threeStar;

		/// <summary>
		/// Public parameterless constructor so JsonFx can build the object when reading.
		/// </summary>
		public GravityScoreReqData ()
		{}

		public GravityScoreReqData Clone(){
			return new GravityScoreReqData{
				oneStar = this.oneStar,
				twoStar = this.twoStar,
				threeStar = this.threeStar
			};
		}

		/// <summary>
		/// Order is one, two, three stars, so index 0 is the lowest threshold.
		/// </summary>
		public List<int> ToList(){
			return new List<int> () {
				oneStar,
				twoStar,
				threeStar
			};
		}
	}
}
