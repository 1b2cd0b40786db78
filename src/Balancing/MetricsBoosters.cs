/*
 * Records boosters used per finished level in a window of levelsObserved slots, persisted under
 * "boostersMetrics". It keeps an average and a text form in step with the slots.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Balancing
{
	public class MetricsBoosters : BalanceMetrics
	{
		private float averageBoostersUsed = 0;
		[SerializeField] int levelsObserved = 10;
		
		public override MetricType GetMetricType()
		{
			return MetricType.BOOSTERS;
		}
		

		public override void Initialize()
		{
			// Guards against a second call wiping slots that were already loaded.
			if (isInitialized)
				return;

			metricDataSet = new Dictionary<int, MetricData>();
			dataString = string.Empty;
			
			for (int i = 0; i < levelsObserved; i++)
			{
				metricDataSet.Add(i, new MetricData(i, 0, 0));
			}
			
			dataString = BalanceUtils.GetDataString(metricDataSet);

			averageBoostersUsed = 0;
			isInitialized = true;
		}

		public override void Load()
		{
			// Only keys present in both sets are copied, so stored slots beyond levelsObserved are
			// dropped and missing ones stay empty.
			Dictionary<int, MetricData> data = BalancingDataStorage.GetMetricData("boostersMetrics");
			
			foreach (int key in data.Keys)
			{
				if (metricDataSet.ContainsKey(key))
				{
					MetricData obs = metricDataSet[key];
					obs.CopyContent(data[key]);
					metricDataSet[key] = obs;
				}
			}
			
			UpdateDataVariables();
		}
		
		public override void Save()
		{
			BalancingDataStorage.SaveMetricData("boostersMetrics", metricDataSet);
		}
		
		public override string GetDataString()
		{
			string data = "   Average Boosters Used " + averageBoostersUsed + "\n   " + dataString;
			return data;
		}
		
		public override void SetData()
		{
			// The current level number is stored as the slot's level; entries with level 0 are
			// skipped by averages and counts.
			int boostersUsed = GamePlayMetrics.Instance.GetData(GameMetricNames.BOOSTERS_USED);
			
			int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
			
			BalanceUtils.PushNewData(ref metricDataSet, currentLevel, boostersUsed);
			
			UpdateDataVariables();
		}
		
		
		public override Dictionary<string, float> GetData()
		{
			return null;
		}

		public void UpdateDataVariables()
		{
			dataString = BalanceUtils.GetDataString(metricDataSet);
			// Averages only slots with a positive level, so unfilled slots do not pull the average
			// toward zero.
			averageBoostersUsed = BalanceUtils.GetAverage(metricDataSet);
		}

	}
}
