/*
 * Records whether a heart was lost on each finished level, as 1 for a failed level and 0 for a
 * passed one, in a window of levelsObserved slots persisted under "heartsMetrics". The total over
 * the window is kept together with a text form.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Balancing
{
	public class MetricsHearts : BalanceMetrics
	{
		private int heartsInPastLevels = 0;

		[SerializeField] int levelsObserved = 10;

		public override MetricType GetMetricType()
		{
			return MetricType.HEARTS;
		}

		public override void Initialize()
		{
			// Skips re-creating slots so that data already loaded is not wiped.
			if (isInitialized)
				return;
			
			metricDataSet = new Dictionary<int, MetricData>();
			dataString = string.Empty;
			
			for (int i = 0; i < levelsObserved; i++)
			{
				metricDataSet.Add(i, new MetricData(i, 0, 0));
			}
			
			dataString = BalanceUtils.GetDataString(metricDataSet);
			
			isInitialized = true;
		}
		
		public override void Load()
		{
			Dictionary<int, MetricData> data = BalancingDataStorage.GetMetricData("heartsMetrics");
			
			// Only keys present in both sets are copied; stored slots beyond levelsObserved are
			// ignored.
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
			BalancingDataStorage.SaveMetricData("heartsMetrics", metricDataSet);
		}
		
		
		public override string GetDataString()
		{
			string data = "   Hearts Consumed in past levels " + heartsInPastLevels + "\n   " + dataString;
			return data;
		}
		
		public override void SetData()
		{
			int heartCounter = 0;
			
			int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
			
			bool hasPassedLevel = GameEndHandler.Instance.HasPassedLevel();
			
			// A failed level counts as one heart consumed; a passed level pushes 0, so the window
			// still advances.
			if (!hasPassedLevel)
			{
				heartCounter = 1;
			}
			
			BalanceUtils.PushNewData(ref metricDataSet, currentLevel, heartCounter);
			
			UpdateDataVariables();
			
		}
		
		public override Dictionary<string, float> GetData()
		{
			return null;
		}
		
		public override void SetDebugData(Dictionary<string, string> data)
		{
			int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
			
			// Throws KeyNotFoundException if the key is absent and FormatException for a
			// non-numeric value. Any integer is pushed, not only 0 or 1.
			int n = int.Parse(data["heartsMetrics"]);
			BalanceUtils.PushNewData(ref metricDataSet, currentLevel, n);
			
			UpdateDataVariables();
		}
		
		public void UpdateDataVariables()
		{
			dataString = BalanceUtils.GetDataString(metricDataSet);
			
			// Sums every slot regardless of level. Example: three failed levels among ten slots
			// gives 3.
			heartsInPastLevels = 0;
			foreach (int i in metricDataSet.Keys)
			{
				heartsInPastLevels += (int)metricDataSet[i].data;
			}
		}
	}
}
