/*
 * Rates a player who has been away long enough to get a negative inactivity rating, combining that
 * rating with a streak rating or, when there is no streak, a win/loss rating.
 */
using UnityEngine;

namespace Balancing
{
    public class InactiveRatingCalculator : RatingCalculator
    {
        public InactiveRatingCalculator()
        {

        }

        public override int ComputeBalanceRating(RatingSettings settings, RatingData ratingData)
        {
            Debug.Log("InactiveRatingCalculator - ComputeBalanceRating()");
            
            ratingString = "INACTIVE RATING CALCULATOR\n";

            int inactiveRating = settings.GetPlayerInactiveRating(ratingData.daysInactive);

            int streakRating = settings.GetStreakRating(ratingData);

            MetricRatingSetting inActiveSetting = GetRatingSettings(MetricType.TIME_INACTIVE);
            MetricRatingSetting streakRatingSetting = GetRatingSettings(MetricType.STREAKS);

            ratingString += ("\nInactive rating : " + inactiveRating);

            // In this case the streak rating computed above is thrown away and replaced.
            if (ratingData.hasStreak == false)
            {
                // If player has no streaks, use their recent win/loss ratio
                streakRating = settings.GetWinLossRating(ratingData);
                ratingString += ("\nNo Streak, using win/loss rating : " + streakRating);

            }
            else
            {
                ratingString += ("\nStreak rating : " + streakRating);
            }

            // Each part is clamped and weighted by its MetricRatingSetting. For example, inactive
            // -3 at weight 0.5 plus streak 1 at weight 0.5 gives -1.5 + 0.5 = -1.
            float ratingTotal = inActiveSetting.GetWeightedRating(inactiveRating) + streakRatingSetting.GetWeightedRating(streakRating);

            ratingString += ("\n\n Balance Rating : " + ratingTotal);
            return Mathf.RoundToInt(ratingTotal);
        }

        /// <summary>
        /// Usable only when inactivity gives a negative rating, that is, more days away than
        /// daysInactive1 in RatingSettings.
        /// </summary>
        public override bool IsRatingDataUseable(RatingSettings settings, RatingData ratingData)
        {
            int playerInactiveRating = settings.GetPlayerInactiveRating(ratingData.daysInactive);
            return (playerInactiveRating < 0);
        }
    }
}
