/*
 * Rates a recently active player whose data leans towards losses, combining a streak or win/loss
 * rating with a level-completion rating, each weighted by its MetricRatingSetting.
 */
using UnityEngine;

namespace Balancing
{
    public class LossRatingCalculator : RatingCalculator
    {
        public LossRatingCalculator()
        {

        }

        public override int ComputeBalanceRating(RatingSettings settings, RatingData ratingData)
        {
            Debug.Log("LossRatingCalculator - ComputeBalanceRating()");
            ratingString = "LOSS RATING CALCULATOR\n";

            int streakRating = 0;
            int rateRating = settings.GetStreakRating(ratingData);
            int lossRating = settings.GetWinLossRating(ratingData);

            MetricRatingSetting streakSetting = GetRatingSettings(MetricType.STREAKS);

            // GetStreakRating also returns 0 when a streak is shorter than streak1, so short
            // streaks take the win/loss path too.
            if (rateRating == 0) // if there are no streaks for losing, use win rate
            {
                streakRating = lossRating;
                // The weight then comes from the setting tagged STARS instead of STREAKS.
                streakSetting = GetRatingSettings(MetricType.STARS); // Use win percentage setting
                ratingString += "\n  Win/Loss rating: " + lossRating;
            }
            else
            {
                streakRating = rateRating;
                ratingString += "\n  Loss Streak rating: " + rateRating;
            }

            int completionRating = settings.GetLevelCompletionRating(ratingData);
            MetricRatingSetting completionSetting = GetRatingSettings(MetricType.LEVEL_COMPLETION);

            Debug.Log("streakRating " + rateRating + ", winLossRating " + lossRating + ", completionRating " + completionRating);

            // For example, win/loss -2 at weight 0.5 and completion -1 at weight 0.5 total -1.5,
            // which Mathf.RoundToInt rounds to the even value -2.
            float ratingTotal = streakSetting.GetWeightedRating(streakRating) + completionSetting.GetWeightedRating(completionRating);

            ratingString += ("\n\n  Balance rating: " + ratingTotal);
            return Mathf.RoundToInt(ratingTotal);
        }

        /// <summary>
        /// Inactive players are rejected first so the inactive calculator handles them. After that,
        /// any data IsLossData reports as losing is accepted, including ties.
        /// </summary>
        public override bool IsRatingDataUseable(RatingSettings settings, RatingData ratingData)
        {
            int playerInactiveRating = settings.GetPlayerInactiveRating(ratingData.daysInactive);

            if (playerInactiveRating < 0)
            {
                return false;
            }

            return ratingData.IsLossData();
        }
    }
}
