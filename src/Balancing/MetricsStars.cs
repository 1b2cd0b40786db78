/*
 * Records the star count earned on each recent level, with 0 for a lost level, and works out
 * averages and win/loss ratios from the stored entries. Initialize builds levelsObserved zeroed
 * slots, Load copies saved entries into matching slots, and SetData turns the final score into 0
 * to 3 stars using the level's thresholds before pushing it. The ratio properties walk the
 * dictionary in enumeration order, skip entries with level 0 or below, and stop after
 * averageCounterLimit counted entries. UpdateDataVariables refreshes the cached string and average
 * after each change.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Balancing
{
	[System.Serializable]
	public class MetricsStars : BalanceMetrics
	{
		[SerializeField]
		private int			levelsObserved = 10;
		
		/// <summary>
		/// Caps how many entries the averages and ratios look at; it is also the fixed divisor for
		/// AverageLosses and AverageWins.
		/// </summary>
		[SerializeField]
		private	int			averageCounterLimit = 8;
		
		private float		averageStars;


		public MetricsStars ()
		{
		}

        public float AverageStars { get { return averageStars; } }

        //*************************************************
        //		INITIALIZE
        //*************************************************

        public override MetricType GetMetricType()
        {
            return MetricType.STARS;
        }

        public override void Initialize()
        {
			if (isInitialized)
			{
				return;
			}
			
			metricDataSet = new Dictionary<int, MetricData>();
			dataString = string.Empty;
			
			for (int i = 0; i < levelsObserved; i++) 
			{
				// level count, 0: 0, 1: 0, 2: 0, 3: 0 ...levelsObserved
                metricDataSet.Add(i, new MetricData(i, 0, 0.0f));
			}
			
			dataString = BalanceUtils.GetDataString(metricDataSet, true);
			
			isInitialized = true;
		}
		
		//*************************************************
		//		LOAD / SAVE
		//*************************************************
		
		public override void Load()
		{
            Dictionary<int, MetricData> loadedData = BalancingDataStorage.GetMetricData("starMetrics");

			string debugString = string.Empty;
			
            foreach (int metricID in loadedData.Keys)
			{
                debugString += "id " + metricID + ": level " + loadedData[metricID].level + " stars " + loadedData[metricID].data + ", ";

                // Saved IDs that have no slot from Initialize are dropped.
                if (metricDataSet.ContainsKey(metricID) == true)
                {
					MetricData metricData = metricDataSet[metricID];
					
					metricData.CopyContent(loadedData[metricID]);
					
                    metricDataSet[metricID] = metricData;
				}
			}
			
			UpdateDataVariables();
		}
		
		public override void Save()
		{
            BalancingDataStorage.SaveMetricData("starMetrics", metricDataSet);
		}
		
		
		//*************************************************
		//		DATA UPDATE
		//*************************************************
		
		public override string GetDataString()
		{
			string debugString = "   Average Stars " + averageStars + "\n   " + dataString;
			
			return debugString;
		}

        public override void SetData()
        {
			int level = LevelProgressionManager.Instance.GetCurrentLevel();
            
			int currScore = GamePlayMetrics.Instance.GetScore();
			bool hasPassedLevel = GameEndHandler.Instance.HasPassedLevel();

			int finalStarCount = 0;
 
			// A lost level records 0 stars whatever the score.
			if(hasPassedLevel)
			{
				// Determine star count
				GravityCore.GravityScoreReqData data = GamePlayManager.Instance.ScoreReqData;
				
				// Thresholds are checked from highest to lowest so the best one met decides. For
				// example, with thresholds 1000/2000/3000 a score of 2500 gives 2 stars.
				if(currScore >= data.threeStar)
				{
					finalStarCount = 3;
				}
				else if (currScore >= data.twoStar) 
				{
					finalStarCount = 2;
				}
				else if (currScore >= data.oneStar)
				{
					finalStarCount = 1;
				}
			}			
            // The star count is logged even when it is 0.
            GamePlayMetrics.Instance.LogStarCount(finalStarCount);
            BalanceUtils.PushNewData(ref metricDataSet, level, finalStarCount);

            UpdateDataVariables();
        }
        public override Dictionary<string, float> GetData()
        {
            return null;
        }

        public override void SetDebugData(Dictionary<string, string> data)
        {
            int level = LevelProgressionManager.Instance.GetCurrentLevel();
            int stars = int.Parse(data["starMetrics"]);

            BalanceUtils.PushNewData(ref metricDataSet, level, stars);

            UpdateDataVariables();
        }

        public void UpdateDataVariables()
        {
            dataString = BalanceUtils.GetDataString(metricDataSet, true);
            // Passes averageCounterLimit, unlike the moves metric, which averages without a limit.
            averageStars = BalanceUtils.GetAverage(metricDataSet, averageCounterLimit);
        }

        public float AverageWinningStars
        {
            get
            {
                float averageWinStars = 0;
                float total = 0;
                float count = 0;
                int counter = 0;
                foreach (int key in metricDataSet.Keys)
                {
                    MetricData data = metricDataSet[key];

                    // Entries with level 0 or below are skipped and do not count towards
                    // averageCounterLimit.
                    if (data.level <= 0)
                        continue;

                    if (counter < averageCounterLimit)
                    {
                        // only count the winning levels
                        if (data.data > 0)
                        {
                            total += data.data;
                            count++;
                        }

                        counter++;
                    }
                    else
                    {
                        break;
                    }
                }

                // Averages over winning entries only. For example, stars 3, 0 and 2 give (3 + 2) /
                // 2 = 2.5; with no winning entries the result is 0.
                if (total > 0 && count > 0)
                {
                    averageWinStars = total / count;
                }

                return averageWinStars;
            }
        }	

        public float AverageLosses
        {
            get
            {
                float losses = 0;
                float lossRatio = 0.0f;

                int counter = 0;
                foreach (int key in metricDataSet.Keys)
                {
                    MetricData data = metricDataSet[key];

                    if (data.level <= 0)
                        continue;

                    if (counter < averageCounterLimit)
                    {
                        // only count the lost levels
                        if (data.data <= 0)
                        {
                            losses++;
                        }

                        counter++;
                    }
                    else
                    {
                        break;
                    }
                }

                if (losses > 0)
                {
                    // Divides by averageCounterLimit, not by the number of entries seen. With a
                    // limit of 8 and only 4 entries, 2 of them losses, the ratio is 0.25, not 0.5.
                    lossRatio = losses / averageCounterLimit;
                }

                return lossRatio;
            }
        }

        public float AverageWins
        {
            get
            {
                float wins = 0;
                float winRatio = 0.0f;
                int counter = 0;

                foreach (int key in metricDataSet.Keys)
                {
                    MetricData data = metricDataSet[key];

                    if (data.level <= 0)
                        continue;

                    if (counter < averageCounterLimit)
                    {
                        // only count the winning levels
                        if (data.data > 0)
                        {
                            wins++;
                        }

                        counter++;
                    }
                    else
                    {
                        break;
                    }
                }

                if (wins > 0)
                {
                    // Uses the same fixed divisor: 6 wins with a limit of 8 give 0.75.
                    winRatio = wins / averageCounterLimit;
                }

                return winRatio;
            }
        }
	}
}
