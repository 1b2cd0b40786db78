/*
 * Inspector thresholds that turn individual metrics into integer ratings between -3 and 3. Each
 * method checks its bands from the most extreme inwards and returns the first match, or 0 when no
 * band applies. The calculators then weight these values through MetricRatingSetting.
 */
using UnityEngine;

namespace Balancing
{
    public class RatingSettings : MonoBehaviour
    {
        [SerializeField]
        private int daysInactive1 = 3;
        [SerializeField]
        private int daysInactive2 = 7;
        [SerializeField]
        private int daysInactive3 = 10;
        [SerializeField]
        private int streak3 = 7;
        [SerializeField]
        private int streak2 = 5;
        [SerializeField]
        private int streak1 = 4;
        [SerializeField]
        private float winlossPercent1 = 50f;
        [SerializeField]
        private float winlossPercent2 = 65f;
        [SerializeField]
        private float winlossPercent3 = 80f;

        public int GetPlayerInactiveRating(int daysInactive)
        {
            // A negative day count is treated as its absolute value.
            daysInactive = Mathf.Abs(daysInactive);

            int inactiveRating = 0;

            // Comparisons are strict. With the defaults 3/7/10, 4 days give -1, 8 give -2, 11 give
            // -3, and exactly 10 gives -2.
            if (daysInactive > daysInactive3)
            {
                inactiveRating = BalanceRating.LOWEST_RATING;
            }
            else if (daysInactive > daysInactive2)
            {
                inactiveRating = -2;
            }
            else if (daysInactive > daysInactive1)
            {
                inactiveRating = -1;
            }
            else
            {
                inactiveRating = 0;
            }
            return inactiveRating;
        }

        public int GetStreakRating(RatingData ratingData)
        {
            int streakRating = 0;

            int winStreak = ratingData.winStreak;
            int lossStreak = ratingData.lossStreak;

            // A win streak takes precedence; the loss branch runs only when winStreak is 0 or
            // less.
            if (winStreak > 0)
            {
                // With the defaults 4/5/7, 4 wins give 1, 5 or 6 give 2, and 7 or more give 3,
                // while 1 to 3 wins give 0.
                if (winStreak >= streak3) //long streak
                {
                    streakRating = BalanceRating.HIGHEST_RATING;
                }
                else if (winStreak >= streak2) // medium streak
                {
                    streakRating = 2;
                }
                else if (winStreak >= streak1) // short streak
                {
                    streakRating = 1;
                }
            }
            else if (lossStreak > 0)
            {
                // The loss bands use multiplied thresholds, so with the defaults a loss streak
                // needs 21 for -3 and 10 for -2, while 4 to 9 give -1.
                if (lossStreak >= (streak3 * 3)) //long losing streak
                {
                    streakRating = BalanceRating.LOWEST_RATING;
                }
                else if (lossStreak >= (streak2 * 2)) // medium losing streak
                {
                    streakRating = -2;
                }
                else if (lossStreak >= streak1) // short losing streak
                {
                    streakRating = -1;
                }
            }
            return streakRating;
        }


        public int GetWinLossRating(RatingData ratingData)
        {
            int winRating = 0;

            // Fractions become percentages so they can be compared with the winlossPercent
            // thresholds.
            float latestWins = ratingData.recentWinPercent * 100;
            float latestLosses = ratingData.recentLossPercent * 100;

            // Wins must reach winlossPercent1 and also exceed losses. For example, 70% wins with
            // the defaults gives 2.
            if (latestWins >= winlossPercent1 && latestWins > latestLosses) // high win percentage
            {
                if (latestWins >= winlossPercent3)
                {
                    winRating = BalanceRating.HIGHEST_RATING;
                }
                else if (latestWins >= winlossPercent2)
                {
                    winRating = 2;
                }
                else
                {
                    winRating = 1;
                }
            }
            else if (latestLosses > winlossPercent1) // high loss percentage
            {
                // Reached only when losses are strictly above winlossPercent1. With the defaults,
                // 85% losses give -3 and 55% give -1, while exactly 50% gives 0.
                if (latestLosses >= winlossPercent3)
                {
                    winRating = BalanceRating.LOWEST_RATING;
                }
                else if (latestLosses >= winlossPercent2)
                {
                    winRating = -2;
                }
                else
                {
                    winRating = -1;
                }
            }

            return winRating;
        }


        public int GetLevelCompletionRating(RatingData ratingData)
        {
            int completionRating = 0;

            float lossCompletionAvg = ratingData.averageLossLevelCompletion;

            // A higher average means a smaller penalty: 9 or more gives 0, 5 to under 9 gives -1,
            // 1 to under 5 gives -2, and below 1 gives -3.
            if (lossCompletionAvg >= 9)
            {
                completionRating = 0;
            }
            else if (lossCompletionAvg >= 5)
            {
                completionRating = -1;
            }
            else if (lossCompletionAvg >= 1)
            {
                completionRating = -2;
            }
            else
            {
                completionRating = BalanceRating.LOWEST_RATING;
            }

            return completionRating;
        }

        public int GetMovesLeftRating(RatingData ratingData)
        {
            // Clamped to 0 to 3, the same range that GetLimitsLeftScore in MetricsMoves produces.
            int movesRating = Mathf.Clamp(ratingData.averageMovesleft, 0, 3);
            return movesRating;
        }
    }
}
