/*
 * Measures how many whole days have passed since the last recorded session. Save stores the
 * current local time as a string, and Load parses that string, subtracts it from now and keeps the
 * days part of the span. SetData only saves, so each finished level resets the reference time.
 * SetDebugData stores a time moved back by a given number of days so that the next Load reports
 * that gap.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Balancing
{
	public class MetricsTimeInactive : BalanceMetrics
	{
		private int 		daysInactive;
		private System.TimeSpan	spanInactive;

		public MetricsTimeInactive()
		{

		}

        public int DaysInactive { get { return daysInactive; } }

        //*************************************************
        //		INITIALIZE
        //*************************************************

        public override MetricType GetMetricType()
        {
            return MetricType.TIME_INACTIVE;
        }

        public override void Initialize()
        {
			if (isInitialized)
			{
				return;
			}
    
            isInitialized = true;
		}
		
		//*************************************************
		//		LOAD / SAVE
		//*************************************************
		
		public override void Load()
		{			
			string dateString = BalancingDataStorage.GetMetricDataString("inactivityMetrics");

            // Default text when nothing is stored; daysInactive then keeps its previous value,
            // which is 0 on a fresh object.
            dataString = "Time Span: 0";
			
			if(dateString != string.Empty)
			{
				// DateTime.Parse here and ToString in Save both use the current culture's format.
				System.DateTime lastTime = System.DateTime.Parse(dateString);
				System.DateTime currTime = System.DateTime.Now;

				spanInactive = currTime.Subtract(lastTime);
				// Days is the whole-day part, so 2 days 23 hours gives 2. A stored time in the
				// future gives a negative value, which GetPlayerInactiveRating makes positive with
				// Mathf.Abs.
				daysInactive = spanInactive.Days;
				dataString = "Time Span: " + spanInactive.ToString();
			}
		}
		
		public override void Save()
		{
			System.DateTime currTime = System.DateTime.Now;
			
			string currTimeString =  currTime.ToString();
			
			BalancingDataStorage.SaveMetricData("inactivityMetrics", currTimeString);
		}
		
		//*************************************************
		//		DATA UPDATE
		//*************************************************
		
		public override string GetDataString()
		{
            string debugString = "   Days Inactive " + daysInactive + "\n   " + dataString;
			
			return debugString;
		}

        public override void SetData()
        {
            // Save only.
            Save();
        }
        public override Dictionary<string, float> GetData()
        {
            return null;
        }

        public override void SetDebugData(Dictionary<string, string> data)
        {
            int days = int.Parse(data["inactivityMetrics"]);

            System.DateTime currTime = System.DateTime.Now;

            // For example, a debug value of 5 stores now minus 5 days, which the next Load reads
            // as 5 days inactive.
            currTime = currTime.AddDays(-days);

            string currTimeString = currTime.ToString();

            BalancingDataStorage.SaveMetricData("inactivityMetrics", currTimeString);
        }	
	}
}
