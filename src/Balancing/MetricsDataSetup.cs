/*
 * Holds inspector-set sample values for every metric and sends them, as strings keyed by metric
 * name, to BalanceMetricsHandler.SetDebugData. That method hands them to each registered metric
 * and saves every metric except inactivity.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Balancing
{
	public class MetricsDataSetup : MonoBehaviour {

		[Range(0, 3)]
		[SerializeField] int stars = 3;

		[Range(0, 100)]
		[SerializeField] int moves = 0;

		[SerializeField]
		[Range(0,1)] int hearts = 0;

		[Range(0, 3)]
		[SerializeField] int completionScore = 3;

		[Range(0, 100)]
		[SerializeField] int daysInactive = 0;

		[Range(0,1)]
		[SerializeField] int boosterUsed = 0;

		[Range(0,10)]
		[SerializeField] int winStreak = 0;

		[Range(0,10)]
		[SerializeField] int lossStreak = 0;

		[Range(0,100)]
		[SerializeField] int totalWins = 0;
	
		[Range(0,100)]
		[SerializeField] int totalLosses = 0;


		void Update()
		{
		}

		private void SaveVariablesInMetrics()
		{
			// Completion is clamped to 0..10, the completion metric's maximum score, which is
			// wider than its inspector range. Days inactive, streaks and totals are not clamped
			// here.
			stars = Mathf.Clamp(stars, 0, 3);
			moves = Mathf.Clamp(moves, 0, 100);
			hearts = Mathf.Clamp(hearts, 0, 1);
			completionScore = Mathf.Clamp(completionScore, 0, 10);
			boosterUsed = Mathf.Clamp(boosterUsed, 0, 1);

			// Keys must match what each metric's SetDebugData reads, such as "heartsMetrics" and
			// "completionMetrics", and int.Parse there expects these numeric strings.
			Dictionary<string, string> debugData = new Dictionary<string, string>();
			debugData.Add("starMetrics", stars.ToString());
			debugData.Add("movesMetrics", moves.ToString());
			debugData.Add("heartsMetrics", hearts.ToString());
			debugData.Add("completionMetrics", completionScore.ToString());
			debugData.Add("inactivityMetrics", daysInactive.ToString());
			debugData.Add("boostersMetrics", boosterUsed.ToString());
			debugData.Add("winStreakMetrics", winStreak.ToString());
			debugData.Add("loseStreakMetrics", lossStreak.ToString());
			debugData.Add("totalWinsMetrics", totalWins.ToString());
			debugData.Add("totalLossesMetrics", totalLosses.ToString());
			
			// Needs a BalanceMetricsHandler that has run Awake, since Instance is set there.
			BalanceMetricsHandler.Instance.SetDebugData(debugData);
			Debug.Log("SaveVariablesInMetrics()");

		}


	}
}
