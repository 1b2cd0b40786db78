/*
 * Plain value snapshot of the balance metrics that the rating calculators read. ClearData resets
 * every field, setting averageLevelCompletion to 1 rather than 0. CreateString formats the fields
 * for the debug display. IsWinData and IsLossData decide whether the data leans towards winning,
 * which chooses between the win and loss calculators.
 */
using UnityEngine;

namespace Balancing
{
    public struct RatingData
    {
        public int winStreak;
        public int lossStreak;
        public bool hasStreak;
        public int totalWins;
        public int totalLosses;
        public int daysInactive;
        public float averageLevelCompletion;
        public float averageLossLevelCompletion;
        public float averageStars;
        public float averageWinStars;
        /// <summary>
        /// GetWinLossRating reads this as a fraction and multiplies it by 100, so 0.7 means 70%.
        /// </summary>
        public float recentWinPercent;
        public float recentLossPercent;
        public int averageMovesleft;

        public void ClearData()
        {
            hasStreak = false;
            winStreak = 0;
            lossStreak = 0;
            daysInactive = 0;
            averageLevelCompletion = 1f;
            averageLossLevelCompletion = 0f;
            totalWins = 0;
            totalLosses = 0;
            averageWinStars = 0f;

            recentWinPercent = 0f;
            recentLossPercent = 0f;
            averageStars = 0;
            averageMovesleft = 0;
        }

        public string CreateString()
        {
            string dataString = "METRIC DATA:" + "\n\n" + " hasStreak: " + hasStreak + "\n" + " winStreak: " + winStreak
                + "\n" + " lossStreak: " + lossStreak + "\n\n" + " daysInactive: " + daysInactive
                + "\n\n" + " averageLevelCompletion: " + averageLevelCompletion + "\n" + " averageLossLevelCompletion: " + averageLossLevelCompletion
                + "\n\n" + " totalWins: " + totalWins + "\n" + " totalLosses: " + totalLosses + "\n\n" + " averageWinStars: " + averageWinStars
                + "\n" + " recentWinPercent: " + recentWinPercent + "\n" + " recentLossPercent: " + recentLossPercent + "\n\n" + " averageStars: " + averageStars
                + "\n" + " averageMovesleft: " + averageMovesleft;

            return dataString;
        }

        public bool IsWinData()
        {
            bool result = false;

            // With a streak, the current streak lengths decide; otherwise the recent win and loss
            // fractions do. Ties count as not winning: 0.5 against 0.5 returns false.
            if (hasStreak == true)
            {
                result = (winStreak > lossStreak);
            }
            else
            {
                result = (recentWinPercent > recentLossPercent);
            }
            return result;
        }

        public bool IsLossData()
        {
            return !IsWinData();
        }
    }
}
