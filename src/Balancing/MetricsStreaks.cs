/*
 * Keeps the player's current and longest winning and losing streaks plus total wins and losses,
 * each saved under its own storage key. SetData runs once per finished level: a pass extends the
 * win streak and resets the loss streak, and a fail does the reverse. Within SetData the longest
 * values only grow. HasStreak reports a streak once either current streak reaches minimumStreak.
 * UpdateDataVariables rebuilds the debug text after loading, updating or setting debug values.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Balancing
{
	[System.Serializable]
	public class MetricsStreaks:BalanceMetrics
	{
		private int 		winningStreak = 0;
		private int 		winningStreakLongest = 0;
		private int 		losingStreak = 0;
		private int 		losingStreakLongest = 0;
		
		private int 		totalWins = 0;
		private int 		totalLoss = 0;
		
		[SerializeField]
		private int 		minimumStreak = 3;


		public MetricsStreaks ()
		{
		}

		//*************************************************
		//		PROPERTIES
		//*************************************************
		public int WinStreak {get{return winningStreak;}}
		public int WinStreakLargest {get{return winningStreakLongest;}}
		public int LossStreak {get{return losingStreak;}}
		public int LossStreakLargest {get{return losingStreakLongest;}}
		/// <summary>
		/// After SetData at most one current streak is non-zero, so at most one of these checks can
		/// pass then.
		/// </summary>
		public bool HasStreak 
		{
			get
			{
				if(WinStreak >= minimumStreak)
				{
					return true;
				}
				if(LossStreak >= minimumStreak)
				{
					return true;
				}
				
				return false;
			}
		}
		
		public int TotalWins {get{return totalWins;}}
		public int TotalLosses {get{return totalLoss;}}

		//*************************************************
		//		INITIALIZE
		//*************************************************

		public override MetricType GetMetricType()
		{
			return MetricType.STREAKS;
		}

		/// <summary>
		/// Initializes the metrics winning/losing streaks
		/// </summary>
		public override void Initialize()
		{
			if (isInitialized)
			{
				return;
			}
			
			dataString = string.Empty;
			
			winningStreak = 0;
			winningStreakLongest = 0;
			
			losingStreak = 0;
			losingStreakLongest = 0;
			
			totalWins = 0;
			totalLoss = 0;
			
			isInitialized = true;
		}
		
		//*************************************************
		//		LOAD / SAVE
		//*************************************************
		
		public override void Load()
		{
			// These keys must match the ones written by Save.
			winningStreak = BalancingDataStorage.GetMetricDataInt("winStreakMetrics");
			winningStreakLongest = BalancingDataStorage.GetMetricDataInt("winStreakLargestMetrics");
			
			losingStreak = BalancingDataStorage.GetMetricDataInt("loseStreakMetrics");
			losingStreakLongest = BalancingDataStorage.GetMetricDataInt("loseStreakLargestMetrics");
			
			totalWins = BalancingDataStorage.GetMetricDataInt("totalWinsMetrics");
			totalLoss = BalancingDataStorage.GetMetricDataInt("totalLossesMetrics");
			
			UpdateDataVariables();
		}
		
		public override void Save()
		{			
			BalancingDataStorage.SaveMetricData("winStreakMetrics", winningStreak);
			BalancingDataStorage.SaveMetricData("winStreakLargestMetrics", winningStreakLongest);

			BalancingDataStorage.SaveMetricData("loseStreakMetrics", losingStreak);
			BalancingDataStorage.SaveMetricData("loseStreakLargestMetrics", losingStreakLongest);
			
			BalancingDataStorage.SaveMetricData("totalWinsMetrics", totalWins);
			BalancingDataStorage.SaveMetricData("totalLossesMetrics", totalLoss);
		}
		
		//*************************************************
		//		DATA UPDATE
		//*************************************************
		
		public override string GetDataString()
		{
			return dataString;
		}

        public override void SetData()
        {
            int level = LevelProgressionManager.Instance.GetCurrentLevel();
			bool hasPassedLevel = GameEndHandler.Instance.HasPassedLevel();
			
			// For example, a win streak of 2 and loss streak of 0 followed by a loss become a win
			// streak of 0 and a loss streak of 1.
			if(hasPassedLevel == true)
			{
				winningStreak += 1;
				losingStreak = 0;
				
				totalWins += 1;
			}
			else
			{
				winningStreak = 0;
				losingStreak += 1;
				
				totalLoss += 1;
			}
			
			
			// Records survive the end of a streak because only the current counter is reset.
			if(winningStreak > winningStreakLongest)
			{
				winningStreakLongest = winningStreak;
			}
			if(losingStreak > losingStreakLongest)
			{
				losingStreakLongest = losingStreak;
			}		

    		UpdateDataVariables();
        }
        public override Dictionary<string, float> GetData()
        {
            Debug.Log("GetData");
            return null;
        }

        public override void SetDebugData(Dictionary<string, string> data)
        {
            winningStreak = int.Parse(data["winStreakMetrics"]);
            // The longest values are overwritten with the debug streaks, so a debug call can lower
            // a record.
            winningStreakLongest = winningStreak;

            losingStreak = int.Parse(data["loseStreakMetrics"]);
            losingStreakLongest = losingStreak;

            totalWins = int.Parse(data["totalWinsMetrics"]);
            totalLoss = int.Parse(data["totalLossesMetrics"]);

            UpdateDataVariables();
        }

        public void UpdateDataVariables()
        {
            dataString = "  Win Streak: " + winningStreak + "\n";
            dataString += "  Largest Win Streak: " + winningStreakLongest + "\n";
            dataString += "  Losing Streak: " + losingStreak + "\n";
            dataString += "  Largest Losing Streak: " + losingStreakLongest + " \n";
            dataString += "  Total Wins: " + totalWins + "    Total Losses: " + totalLoss;
        }
	}
}
