/*
 * Shared helpers for the metrics. MetricData holds one slot's id, level and value, and the static
 * methods push a new entry into a fixed-size slot set, average the slots that carry a level,
 * format slots as text, and copy values from the registered metrics into a RatingData. PushNewData
 * writes the newest entry into slot 0 and moves older entries up one key.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Balancing
{
	public struct MetricData
	{
		public int id;
		public int level;
		public float data;

		public MetricData(int key, int Level, float Data)
		{
			id = key;
			level = Level;
			data = Data;
		}
		
		/// <summary>
		/// Copies level and value but keeps this slot's own id, so ids stay equal to their keys
		/// while contents shift.
		/// </summary>
		public void CopyContent(MetricData referenceData)
		{
			level = referenceData.level;
			data = referenceData.data;
		}
		
		public void SetData(int Level, float Data)
		{
			level = Level;
			data = Data;
		}
		
	}

	public class BalanceUtils
	{

		public static void PushNewData(ref Dictionary<int, MetricData> dataSet, int newLevel, float newData)
		{
			if (dataSet == null)
				return;

			// Assumes keys run from 0 to Count-1 with slot 0 present; an empty set reaches the
			// slot 0 read and throws KeyNotFoundException. Example with 10 slots: slot 9 takes
			// slot 8's content, and so on down to slot 1 taking slot 0's, so the oldest entry in
			// slot 9 is dropped.
			int indexGoal = dataSet.Count - 1;
			
			// copy data down in set
			for (int i = indexGoal; i > 0; i--) 
			{
				if (dataSet.ContainsKey(i) && dataSet.ContainsKey(i - 1))
				{
					MetricData dataCurrent = dataSet[i];
					MetricData dataReference = dataSet[i - 1];
					
					dataCurrent.CopyContent(dataReference);
					// MetricData is a struct, so the modified copy must be written back or the
					// dictionary keeps the old value.
					dataSet[i] = dataCurrent;
				}
				else
				{
					Debug.Log("Problem setting data from " + i + " to " + (i -1));
				}
			}
			
			// push new data into set
			MetricData data = dataSet[0];
			data.SetData(newLevel, newData);
			dataSet[0] = data;
		}
		
		
		/// <summary>
		/// Only slots with a level above zero count. Example: values 2 and 4 in filled slots plus
		/// eight empty slots gives 3; no filled slots gives 0.
		/// </summary>
		public static float GetAverage(Dictionary<int, MetricData> dataSet)
		{
			float total = 0;
			float div = 0;
			if (dataSet != null && dataSet.Count > 0)
			{
				foreach (int i in dataSet.Keys)
				{
					if (dataSet[i].level > 0)
					{
						div++;
						total += dataSet[i].data;
					}
				}
			}
			
			float average = 0;
			if (div > 0)
			{
				average = total/div;
			}
			return average;
		}
		
		/// <summary>
		/// Takes the first limit filled slots in key enumeration order but divides by limit, not by
		/// how many were found. Example: limit 8 with four filled slots totalling 20 gives 2.5.
		/// </summary>
		public static float GetAverage(Dictionary<int, MetricData> dataSet, int limit)
		{
			float total = 0;
			int counter = 0;
			if (dataSet != null && dataSet.Count > 0)
			{
				foreach (int i in dataSet.Keys)
				{
					if (dataSet[i].level > 0)
					{
						if (counter < limit)
						{
							total += dataSet[i].data;
							counter++;
						}
						else
						{
							break;
						}
					}
				}
			}
			
			float average = 0;
			if (limit > 0)
			{
				average = total/limit;
			}
			return average;
		}
		
		/// <summary>
		/// Writes "level_value, " for every slot, empty ones included, leaving a trailing
		/// separator. Level 12 with value 3.4 becomes "12_3, ", or "12_3.4, " when intFormat is
		/// false.
		/// </summary>
		public static string GetDataString(Dictionary<int, MetricData> dataSet, bool intFormat = true)
		{
			string dataString = string.Empty;
			if (dataSet != null && dataSet.Count > 0)
			{
				foreach (int i in dataSet.Keys)
				{
					string dataSubString = string.Empty;
					if (intFormat)
						dataSubString = string.Format("{0}_{1}, ", dataSet[i].level, (int)dataSet[i].data);
					else
						dataSubString = string.Format("{0}_{1:0.0}, ", dataSet[i].level, dataSet[i].data);
					
					dataString = dataString  + dataSubString;
				}
			}
			return dataString;
		}

		/// <summary>
		/// Starts from cleared data and returns it unchanged when no handler exists. Each metric
		/// found overwrites only its own fields, so a missing metric leaves its fields cleared.
		/// </summary>
		public static RatingData CreateRatingData()
		{
			RatingData ratingData = new RatingData();
			ratingData.ClearData();
			
			BalanceMetricsHandler handler = BalanceMetricsHandler.Instance;
			if (handler == null)
				return ratingData;

			BalanceMetrics metric = handler.GetMetric(MetricType.STREAKS);
			if (metric != null)
			{
				MetricsStreaks d = (MetricsStreaks)metric;
				if (d != null)
				{
					ratingData.hasStreak = d.HasStreak;
					ratingData.winStreak = d.WinStreak;
					ratingData.lossStreak = d.LossStreak;
					ratingData.totalWins = d.TotalWins;
					ratingData.totalLosses = d.TotalLosses;
				}
			}
			
			
			metric = handler.GetMetric(MetricType.TIME_INACTIVE);
			if (metric != null)
			{
				MetricsTimeInactive d = (MetricsTimeInactive)metric;
				if (d != null)
				{
					ratingData.daysInactive = d.DaysInactive;
				}
			}
			
			metric = handler.GetMetric(MetricType.LEVEL_COMPLETION);
			if (metric != null)
			{
				MetricsLevelCompletion d = (MetricsLevelCompletion)metric;
				if (d != null)
				{
					ratingData.averageLevelCompletion = d.AverageCompletionScore;
					ratingData.averageLossLevelCompletion = d.AverageLossCompletionScore;
				}
			}
			
			metric = handler.GetMetric(MetricType.STARS);
			if (metric != null)
			{
				MetricsStars d = (MetricsStars)metric;
				if (d != null)
				{
					ratingData.averageStars = d.AverageStars;
					ratingData.averageWinStars = d.AverageWinningStars;
					ratingData.recentWinPercent = d.AverageWins;
					ratingData.recentLossPercent = d.AverageLosses;
				}
			}
			
			
			metric = handler.GetMetric(MetricType.MOVES);
			if (metric != null)
			{
				MetricsMoves d = (MetricsMoves)metric;
				if (d != null)
				{
					ratingData.averageMovesleft = d.AverageMovesLeftScore;
				}
			}
			
			
			return ratingData;
		}
		
	}

}
