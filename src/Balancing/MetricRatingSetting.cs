/*
 * Holds the inspector-tuned clamp range and weight that turn one metric's integer rating into its
 * weighted share of a balance rating.
 */
using UnityEngine;

namespace Balancing
{
    public class MetricRatingSetting : MonoBehaviour
    {
        [SerializeField]
        private MetricType type;
        [SerializeField]
        [Range(BalanceRating.LOWEST_RATING, BalanceRating.HIGHEST_RATING)]
        private int minRating;
        [SerializeField]
        [Range(BalanceRating.LOWEST_RATING, BalanceRating.HIGHEST_RATING)]
        private int maxRating;
        [SerializeField]
        [Range(0, 1)]
        private float ratingWeight;

        public MetricType MetricRatingType
        {
            get
            {
                return type;
            }
        }

        public int MinRating { get { return minRating; } }
        public int MaxRating { get { return maxRating; } }
        public float Weight { get { return ratingWeight; } }

        /// <summary>
        /// Clamps to this metric's own min and max before weighting. For example, rating -3 with
        /// min -2 and weight 0.4 gives -0.8.
        /// </summary>
        public float GetWeightedRating(int meterRating)
        {
            meterRating = Mathf.Clamp(meterRating, MinRating, MaxRating);
            return meterRating * Weight;
        }

        /// <summary>
        /// Uses the same clamp, but the caller's weight replaces the configured one.
        /// </summary>
        public float GetWeightedRating(int meterRating, float newWeight)
        {
            meterRating = Mathf.Clamp(meterRating, MinRating, MaxRating);
            return meterRating * newWeight;
        }
    }
}
