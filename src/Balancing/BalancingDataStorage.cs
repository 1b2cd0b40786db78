/*
 * Stores balancing metrics in PlayerPrefs as one string per key and reads them back into a
 * dictionary keyed by metric id. SaveMetricData writes each entry as id_level_value, with commas
 * between entries and the float in the invariant culture. GetMetricData splits that text apart in
 * the same format. The other overloads pass plain strings and ints straight through to
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Balancing
{
	public static class BalancingDataStorage
	{
		public static Dictionary<int, MetricData> GetMetricData(
			string key )
		{
			string dataString
				= PlayerPrefs.GetString( key );
			
			Dictionary<int, MetricData> metricList
				= new Dictionary< int, MetricData >();
			
			string[] splitDataString
				= dataString.Split(',');
			
			foreach( string data in splitDataString )
			{
				string[] values = data.Split('_');
				// A piece without exactly three underscore-separated parts is skipped, so a
				// missing key, read as an empty string, gives an empty dictionary; a malformed
				// number in a three-part piece makes Parse throw.
				if( values.Length == 3 )
				{
					int id = Int32.Parse( values[0] );
					int level = Int32.Parse( values[1] );
					float metric = Single.Parse( values[2], CultureInfo.InvariantCulture );
					
					// When an id appears twice, the first entry read is kept and later ones are
					// dropped.
					if( !metricList.ContainsKey( id ) )
					{
						MetricData newMetric
							= new MetricData( id, level, metric );
						metricList.Add( id, newMetric );
					}
				}
			}
			
			return metricList;
		}
		
		public static string GetMetricDataString(
			string key )
		{
			return PlayerPrefs.GetString( key );
		}
		
		public static int GetMetricDataInt( string key )
		{
			return PlayerPrefs.GetInt( key, 0 );
		}
		
		public static void SaveMetricData(
			string dataKey, Dictionary< int, MetricData > metrics )
		{
			string dataString
				= string.Empty;
			
			foreach( int id in metrics.Keys )
			{
				MetricData data
					= metrics[id];
				
				string dataSet
					= data.id + "_" + data.level + "_"
					+ data.data.ToString( CultureInfo.InvariantCulture );
				
				// A comma is added only between entries, so an empty dictionary saves an empty
				// string.
				if( dataString.Length > 0 )
				{
					dataString += ",";
				}
				
				dataString += dataSet;
			}
			PlayerPrefs.SetString(
				dataKey, dataString );
		}
		
		public static void SaveMetricData(
			string dataKey, string dataString )
		{
			PlayerPrefs.SetString( dataKey, dataString );
		}
		
		public static void SaveMetricData(
			string dataKey, int data )
		{
			PlayerPrefs.SetInt( dataKey, data );
		}
	}
}
