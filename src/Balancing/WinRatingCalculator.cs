/*
 * Rates an active player whose data leans towards winning. It adds weighted ratings for the streak
 * (or win/loss), moves left and average winning stars, then rounds the sum.
 */
using UnityEngine;

namespace Balancing
{
    public class WinRatingCalculator : RatingCalculator
    {
        public WinRatingCalculator()
        {

        }

        public override int ComputeBalanceRating(RatingSettings settings, RatingData ratingData)
        {
            ratingString = "WIN RATING CALCULATOR\n";

            int streakRating = 0;
            int rateRating = settings.GetStreakRating(ratingData);
            int winRating = settings.GetWinLossRating(ratingData);

            MetricRatingSetting streakSetting = GetRatingSettings(MetricType.STREAKS);

            // Win streaks shorter than streak1 also give 0 here, so they take the win/loss path.
            if (rateRating == 0) // if there are no streaks, use a winRate style rating instead
            {
                streakRating = winRating;
                // Settings are looked up by game object name here, so the names in the inspector
                // must match these strings.
                streakSetting = GetRatingSettings("WinPercentageRating");
                ratingString += "\n  Win/Loss rating: " + winRating;
            }
            else
            {
                streakRating = rateRating;
                ratingString += "\n  Win Streak rating: " + rateRating;
            }

            // Used as stored in RatingData, with no RatingSettings conversion; only the MOVES
            // setting's clamp bounds it.
            int movesRating = ratingData.averageMovesleft;
            MetricRatingSetting movesSetting = GetRatingSettings(MetricType.MOVES);

            // For example, an average of 2.6 winning stars rounds to 3.
            int starRating = Mathf.RoundToInt(ratingData.averageWinStars);
            MetricRatingSetting starsSetting = GetRatingSettings("StarsMetricRating");

            ratingString += "\n  Average Moves Left rating: " + movesRating;
            ratingString += "\n  Average Stars rating: " + starRating;

            // For example, streak 2 at 0.5, moves 3 at 0.2 and stars 3 at 0.3 give 1 + 0.6 + 0.9 =
            // 2.5, which RoundToInt rounds to the even value 2.
            float ratingTotal = streakSetting.GetWeightedRating(streakRating) + movesSetting.GetWeightedRating(movesRating) + starsSetting.GetWeightedRating(starRating);
            ratingString += ("\n\n Balance Rating : " + ratingTotal);
            return Mathf.RoundToInt(ratingTotal);
        }

        /// <summary>
        /// Inactive players are rejected first. Because IsWinData counts ties as loss data, this
        /// calculator and LossRatingCalculator never both accept the same data.
        /// </summary>
        public override bool IsRatingDataUseable(RatingSettings settings, RatingData ratingData)
        {
            int playerInactiveRating = settings.GetPlayerInactiveRating(ratingData.daysInactive);

            if (playerInactiveRating < 0)
            {
                return false;
            }

            return ratingData.IsWinData();
        }
    }
}
