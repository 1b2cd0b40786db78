/*
 * Tracks how much of the move or time limit the player had left at the end of recent levels, as a
 * percentage from 0 to 100. Initialize sets up a fixed set of zeroed slots, Load copies saved
 * values into those slots, and SetData pushes a new entry after each level, optionally only for
 * wins. UpdateDataVariables must follow every change so the debug string and averageMovesLeft stay
 * in step with metricDataSet. GetLimitsLeftScore maps a percentage onto a score from 0 to 3.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Balancing
{
    public class MetricsMoves : BalanceMetrics
    {
        /// <summary>
        /// Number of slots created by Initialize; Load ignores saved IDs outside 0 to
        /// levelsObserved - 1.
        /// </summary>
        [SerializeField]
        private int levelsObserved = 10;
        [SerializeField]
        private bool countWinsOnly = true;

        /// <summary>
        /// Mean of the stored percentages, refreshed only by UpdateDataVariables.
        /// </summary>
        private float averageMovesLeft;

        public MetricsMoves()
        {

        }

        public override MetricType GetMetricType()
        {
            return MetricType.MOVES;
        }

        public float AverageMovesLeft { get { return averageMovesLeft; } }


        //*************************************************
        //		INITIALIZE
        //*************************************************

        public override void Initialize()
        {
            // Returns early on repeated calls so an existing data set is not wiped.
            if (isInitialized)
            {
                return;
            }

            metricDataSet = new Dictionary<int, MetricData>();
            dataString = string.Empty;
            averageMovesLeft = 0;

            for (int i = 0; i < levelsObserved; i++)
            {
                // level count, 0: 0, 1: 0, 2: 0, 3: 0 ...levelsObserved
                metricDataSet.Add(i, new MetricData(i, 0, 0.0f));
            }

            dataString = BalanceUtils.GetDataString(metricDataSet, false);
            
            isInitialized = true;
        }

        //*************************************************
        //		LOAD / SAVE
        //*************************************************

        public override void Load()
        {
            Dictionary<int, MetricData> loadedData = BalancingDataStorage.GetMetricData("movesMetrics");

            // Only IDs that Initialize already created are updated, so Load depends on Initialize
            // having built the slots first.
            foreach (int metricID in loadedData.Keys)
            {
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
            BalancingDataStorage.SaveMetricData("movesMetrics", metricDataSet);
        }


        //*************************************************
        //		DATA UPDATE
        //*************************************************

        public override string GetDataString()
        {
            string moveLeftSt = string.Format("{0:0.0}", averageMovesLeft);
            string debugString = "   Average MovesLeft " + moveLeftSt + "\n   " + dataString;

            return debugString;
        }

        public override void SetData()
        {
            if (countWinsOnly)
            {
                // Only count the metric if the player had won the level
                bool hasWin = GameEndHandler.Instance.HasPassedLevel();
                if (!hasWin)
                {
                    return;
                }
            }

            int level = LevelProgressionManager.Instance.GetCurrentLevel();
            float movesLeftPercent = 0;

			if(GameRules.Instance.GetLimits().HasMovesLimit())
			{
                int movesLimit = GameRules.Instance.GetLimits().MovesLeft;
                // This value is moves used plus moves left, so the ratio is the share of moves
                // remaining. For example, 5 left and 15 used gives 5 / 20 = 0.25.
                int movesUsed = GameRules.Instance.GetLimits().MovesUsed + movesLimit;

                movesLeftPercent = movesLimit / (float)movesUsed;
			}
			else if(GameRules.Instance.GetLimits().HasTimeLimit())
			{
				float timeLeft = GameRules.Instance.GetLimits().TimeLeft;
				float totalTime = GameRules.Instance.GetLimits().TotalTime;
                
				// Time limits follow the same idea: time left divided by total time.
				movesLeftPercent = timeLeft / totalTime;
			}
            
            // When the level has neither limit the ratio stays 0. The clamp keeps the result
            // between 0 and 100; for example, 0.25 becomes 25.
            movesLeftPercent = Mathf.Clamp(100f * movesLeftPercent, 0, 100f);

            // Stored under the current level number.
            BalanceUtils.PushNewData(ref metricDataSet, level, movesLeftPercent);
            
            UpdateDataVariables();
        }
        public override Dictionary<string, float> GetData()
        {
            return null;
        }

        public override void SetDebugData(Dictionary<string, string> data)
        {
            int level = LevelProgressionManager.Instance.GetCurrentLevel();
            // The debug value is pushed as it is, without the scaling to a percentage that SetData
            // applies.
            int movesLeft = int.Parse(data["movesMetrics"]);

            BalanceUtils.PushNewData(ref metricDataSet, level, movesLeft);

            UpdateDataVariables();
        }

        public void UpdateDataVariables()
        {
            dataString = BalanceUtils.GetDataString(metricDataSet, false);
            averageMovesLeft = BalanceUtils.GetAverage(metricDataSet);
        }


        public int GetLimitsLeftScore(float limitsLeftPercent)
        {
            int limitsScore = 0;

            // The thresholds are strict: exactly 75 scores 2 and exactly 25 scores 0.
            if (limitsLeftPercent > 75f) // more than 75%
            {
                limitsScore = 3;
            }
            else if (limitsLeftPercent > 50f) // more than 50 %
            {
                limitsScore = 2;
            }
            else if (limitsLeftPercent > 25f) // more than 25%
            {
                limitsScore = 1;
            }

            return limitsScore;
        }

        public int AverageMovesLeftScore
        {
            get
            {
                // GetLimitsLeftScore already returns an int, so rounding changes nothing here. For
                // example, an average of 60 scores 2.
                int score = Mathf.RoundToInt(GetLimitsLeftScore(averageMovesLeft));
                return score;
            }
        }
    }
}
