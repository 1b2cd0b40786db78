/*
 * Turns the stored balance metrics into one rating between -3 and 3 and keeps it saved. Awake
 * loads the last saved rating and finds the settings. CalculateRating first checks that enough
 * metrics exist, then builds a RatingData snapshot. It asks each configured calculator, in array
 * order, whether it can use that data; the first one that accepts computes the rating, which is
 * then clamped and saved. drawGUI shows the status strings in a debug text area.
 */
using UnityEngine;

namespace Balancing
{
    public class BalanceRating : MonoBehaviour
    {
        /// <summary>
        /// Bounds of every balance rating: SetBalanceRating clamps to them and MetricRatingSetting
        /// uses them as inspector ranges.
        /// </summary>
        public const int LOWEST_RATING = -3;
        public const int HIGHEST_RATING = 3;

        [SerializeField]
        private RatingSettings settings;

        [SerializeField]
        private RatingCalculator[] calculators;

        /// <summary>
        /// Current rating, loaded from storage in Awake and replaced only by SetBalanceRating.
        /// </summary>
        private int rating;
        private RatingData ratingData;

        public int Rating { get { return rating; } }

        private int lowerRating = LOWEST_RATING;
        private int higherRating = LOWEST_RATING;

        private string ratingString = string.Empty;
        public string RatingString { get { return ratingString; } }

        private string ratingMetricString = string.Empty;

        private void Awake()
        {
            // If there are no settings assigned, use the ones on this game object
            if (settings == null)
            {
                // Falls back to a RatingSettings component on this game object when none is
                // assigned in the inspector.
                settings = (RatingSettings)this.gameObject.GetComponent<RatingSettings>();
            }

            // Get previously saved rating
            rating = BalancingDataStorage.GetMetricDataInt("balanceRating");

            lowerRating = LOWEST_RATING;
            higherRating = HIGHEST_RATING;

            ratingData = new RatingData();

            ratingString = "Balance Rating not computed";
        }

        public void drawGUI()
        {
            string debugString = "BALANCE RATING DATA: \n\n";
            {
                debugString += ratingString + "\n\n" + ratingMetricString;

                // This check only adds a note to the text; nothing in this class skips the
                // calculation when balancing is off.
                if(BalanceManager.BalancingActive == false)
                {
                    debugString += "\n" + " IN TUTORIAL (will not use rating)";
                }
            }

            GUILayout.TextArea(debugString);
        }

        public void CalculateRating()
        {
            // Without enough metrics the previous rating stays as it is and only the status text
            // changes.
            if (!BalanceMetricsHandler.Instance.HasEnoughMetrics)
            {
                ratingString = "Balance Rating not computed: \n  Not enough metric data.";
                return;
            }

            ratingData = BalanceUtils.CreateRatingData();
            ratingMetricString = ratingData.CreateString();

            // Which calculator is chosen depends on the freshly built ratingData, so this call
            // must come after CreateRatingData.
            RatingCalculator ratingCalculator = GetRatingCalculator();
            
            if (ratingCalculator == null)
            {
                ratingString = "Rating Calculator not found";
                Debug.Log(ratingString);
                return;
            }

            int newRating = ratingCalculator.ComputeBalanceRating(settings, ratingData);
            ratingString = ratingCalculator.RatingString;
            
            SetBalanceRating(newRating);
        }


        /// <summary>
        /// Returns the first calculator whose IsRatingDataUseable accepts the data, so array order
        /// sets priority when several match. Returns null when none match or the array is empty.
        /// </summary>
        private RatingCalculator GetRatingCalculator()
        {
            for (int i = 0; i < calculators.Length; i++)
            {
                if (calculators[i].IsRatingDataUseable(settings, ratingData) == true)
                {
                    return calculators[i];
                }		
            }
            return null;
        }

        private void SetBalanceRating(int newRating)
        {
            // For example, a computed 5 is stored as 3 and a computed -4 as -3.
            newRating = Mathf.Clamp(newRating, LOWEST_RATING, HIGHEST_RATING);
            // Update rating
            rating = newRating;
            BalancingDataStorage.SaveMetricData("balanceRating", rating);
        }


    }
}
