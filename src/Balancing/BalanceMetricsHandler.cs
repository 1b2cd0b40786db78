/*
 * Gathers the BalanceMetrics components from the serialized objects into a dictionary keyed by
 * each one's reported type, initializes and loads them in Awake, and publishes itself through a
 * static Instance. Game-end processing records and saves a fixed set of metric types, then runs
 * OnGameplayFinished for moves, completion and boosters unless it has already run. movesRecorded
 * is only cleared in Awake, so through this path that second group is recorded at most once per
 * handler lifetime.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Balancing
{
	public class BalanceMetricsHandler : MonoBehaviour
    {
		public const int REQUIRED_METRIC_AMOUNT = 10;
		
		[SerializeField] GameObject[] metricObjects;

		private Dictionary<MetricType, BalanceMetrics> metrics;

		private static BalanceMetricsHandler instance;
		public static BalanceMetricsHandler Instance { get{ return instance; } }

		private bool movesRecorded = false;

		private bool hasEnoughMetrics = false;
		public bool HasEnoughMetrics { get { return hasEnoughMetrics; } }
		
		// Use this for initialization
		void Awake ()
		{
			instance = this;
			metrics = new Dictionary<MetricType, BalanceMetrics>();
			if (metricObjects != null)
			{
				for (int i = 0; i < metricObjects.Length; i++)
				{
					GameObject obj = metricObjects[i];
					BalanceMetrics current = obj.GetComponent<BalanceMetrics>();
					// The first component reporting a type wins; later ones with the same type are
					// logged and are neither initialized nor stored.
					if (metrics.ContainsKey(current.GetMetricType()))
					{
						Debug.Log("Already contains: " + current.GetMetricType() + " " + obj.name);
					}
					else
					{
						current.Initialize();
						metrics.Add(current.GetMetricType(), current);
					}
				}
			}

			movesRecorded = false;

			// Loads after every stored metric is initialized, so each Load copies into slot sets
			// that already exist.
			LoadMetrics();
		}
		
		void Start ()
		{
		}
		
		void Update ()
		{
		}
		
		public BalanceMetrics GetMetric(MetricType metricType)
		{
			if (metrics.ContainsKey(metricType))
			{
				return metrics[metricType];
			}
			return null;
		}
		
		public void SaveMetrics()
		{
			foreach (MetricType type in metrics.Keys)
			{
				BalanceMetrics metric = metrics[type];
				metric.Save();
			}
		}
		
		public void LoadMetrics()
		{
			foreach (MetricType type in metrics.Keys)
			{
				BalanceMetrics metric = metrics[type];
				metric.Load();
			}

			// True as soon as any one metric has at least REQUIRED_METRIC_AMOUNT (10) slots with a
			// positive level; the others need not qualify.
			hasEnoughMetrics = false;
			foreach (MetricType type in metrics.Keys)
			{
				BalanceMetrics metric = metrics[type];
				if (metric.HasEnoughMetrics(REQUIRED_METRIC_AMOUNT))
				{
					hasEnoughMetrics = true;
					break;
				}
			}
		}

		public void UpdateMetricData()
		{
			foreach (MetricType type in metrics.Keys)
			{
				BalanceMetrics metric = metrics[type];
				metric.SetData();
			}
		}

		public void ProcessGameEndMetrics()
		{
			// The indexer throws KeyNotFoundException for an unregistered type, so every type used
			// here must be present among metricObjects.
			BalanceMetrics starMetrics = metrics[MetricType.STARS];
			starMetrics.SetAndSaveData();
			
			BalanceMetrics heartsMetrics = metrics[MetricType.HEARTS];
			heartsMetrics.SetAndSaveData();

			// Inactivity gets no new entry here; only its current state is saved.
			BalanceMetrics inactivityMetrics = metrics[MetricType.TIME_INACTIVE];
			inactivityMetrics.Save();

			BalanceMetrics streakMetrics = metrics[MetricType.STREAKS];
			streakMetrics.SetAndSaveData();

			if (!movesRecorded)
			{
				OnGameplayFinished();
			}
		}

		public void OnGameplayFinished()
		{
			movesRecorded = true;

			BalanceMetrics movesMetrics = metrics[MetricType.MOVES];
			movesMetrics.SetAndSaveData();
			
			BalanceMetrics completionMetrics = metrics[MetricType.LEVEL_COMPLETION];
			completionMetrics.SetAndSaveData();

			BalanceMetrics boosterMetrics = metrics[MetricType.BOOSTERS];
			boosterMetrics.SetAndSaveData();

		}


		public void SetDebugData(Dictionary<string, string> debugData)
		{

			foreach (MetricType type in metrics.Keys)
			{
				BalanceMetrics metric = metrics[type];

				metric.SetDebugData(debugData);

				// Every metric receives the debug data, but the inactivity metric is skipped when
				// saving.
				if (type == MetricType.TIME_INACTIVE)
					continue;

				metric.Save();
			}


		}
    }
}
