/*
 * Base component for one kind of recorded metric. Subclasses override the virtual type,
 * initialize, load, save, data and text methods; the defaults here only log and return fixed
 * values (STARS, the stored text, or null). Entries live in metricDataSet keyed by slot, and
 * SetAndSaveData records data and then persists it, in that order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Balancing
{
	public class BalanceMetrics : MonoBehaviour
	{
		public const string TAB = "   ";
		
		protected bool isInitialized = false;
		protected Dictionary<int, MetricData> metricDataSet;
		protected string dataString = string.Empty;

		public virtual MetricType GetMetricType()
		{
			Debug.Log("GetMetricType");
			return MetricType.STARS;
		}

		public virtual void Initialize()
		{
			Debug.Log("Initialize");
		}

		public virtual void Load()
		{
			Debug.Log("Load");
		}
		
		public virtual void Save()
		{
			Debug.Log("Save");
		}
		
		public virtual string GetDataString()
		{
			Debug.Log("GetDataString");
			return dataString;
		}

		public virtual void SetData()
		{
			Debug.Log("SetData");
		}
		
		public virtual Dictionary<string, float> GetData()
		{
			Debug.Log("GetData");
			return null;
		}

		/// <summary>
		/// Counts only slots whose level is above zero, because subclasses create every slot with
		/// level 0 until data is pushed. A null set yields false. Example: 10 slots with 4 filled
		/// and requiredAmount 10 gives false.
		/// </summary>
		public virtual bool HasEnoughMetrics(int requiredAmount)
		{
			if (metricDataSet != null)
			{
				int metricsInRecord = 0;
				foreach(int id in metricDataSet.Keys)
				{
					if (metricDataSet[id].level > 0)
					{
						metricsInRecord++;
					}
				}
				
				if (metricsInRecord >= requiredAmount)
					return true;
			}
			return false;
		}

		public virtual void SetDebugData(Dictionary<string, string> data)
		{
			Debug.Log("SetDebugData");
		}

		public void SetAndSaveData()
		{
			SetData();
			Save();
		}

	}

}
