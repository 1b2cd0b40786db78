/*
 * Base behaviour for the balance rating calculators. It holds the inspector list of
 * MetricRatingSetting objects that a calculator weights its ratings with, plus the text describing
 * its last result. Subclasses override IsRatingDataUseable to claim a situation and
 * ComputeBalanceRating to produce the rating. The base versions log and return false or 0, so
 * BalanceRating never picks a plain RatingCalculator.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Balancing
{
    public class RatingCalculator : MonoBehaviour
    {
        [SerializeField]
        protected RatingCalculatorType type;
        [SerializeField]
        protected MetricRatingSetting[] ratingSettings;
        protected string ratingString = "ratingString";
        public RatingCalculatorType CalculatorType { get { return type; } }
        public string RatingString { get { return ratingString; } }

        /// <summary>
        /// Linear search that returns the first setting with this type, or null. Callers that use
        /// the result directly depend on every type they need being present.
        /// </summary>
        public MetricRatingSetting GetRatingSettings(MetricType metricType)
        {
            for (int i = 0; i < ratingSettings.Length; i++)
            {
                if (ratingSettings[i].MetricRatingType == metricType)
                {
                    return ratingSettings[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Matches on the game object's name, which lets a calculator pick one specific setting
        /// when several share a type.
        /// </summary>
        public MetricRatingSetting GetRatingSettings(string metricObjectName)
        {
            for (int i = 0; i < ratingSettings.Length; i++)
            {
                if (ratingSettings[i].gameObject.name == metricObjectName)
                {
                    return ratingSettings[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Sums the weighted ratings for each type present; a type with no setting is logged and
        /// adds 0. For example, STREAKS 2 at weight 0.5 and MOVES 3 at weight 0.2 give 1.6.
        /// </summary>
        public float GetTotalRating(Dictionary<MetricType, int> metricRatings)
        {
            float ratingTotal = 0;

            foreach (MetricType metricType in metricRatings.Keys)
            {
                int rating = metricRatings[metricType];
                MetricRatingSetting ratingSetting = GetRatingSettings(metricType);

                if (ratingSetting != null)
                {
                    ratingTotal += ratingSetting.GetWeightedRating(rating);
                }
                else
                {
                    Debug.Log("BalanceRatingCalculation: Cannot find metricRatingSetting - " + metricType);
                }
            }
            return ratingTotal;
        }
        public virtual int ComputeBalanceRating(RatingSettings settings, RatingData ratingData)
        {
            Debug.Log("ComputeBalanceRating() - function not overriden!");
            return 0;
        }

        public virtual bool IsRatingDataUseable(RatingSettings settings, RatingData ratingData)
        {
            Debug.Log("IsRatingDataUseable() - function not overriden!");
            return false;
        }
    }
}
