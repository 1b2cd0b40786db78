/*
 * Scores each finished level from 0 to MAX_COMPLETION_SCORE by how much of its objective was done,
 * keeping the scores in a window of levelsObserved slots persisted under "completionMetrics".
 * GetCompletionPercent measures progress: blocker hit points for blocker objectives, and counter
 * over limit otherwise. GetCompletionScore maps that progress to a score using a cutoff that rises
 * with the objective's limit, and BalanceUtils reads the averages into rating data.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Balancing
{
	public class MetricsLevelCompletion : BalanceMetrics
	{
		public const int MAX_COMPLETION_SCORE = 10;
		/// <summary>
		/// Cutoff percentage used when the objective limit is below 5.
		/// </summary>
		public const float COMPLETION_CUTOFF = 50f;

		private int averageCompletionScore = 0;

		[SerializeField] int levelsObserved = 10;
		
		/// <summary>
		/// Number of filled slots that AverageLossCompletionScore examines.
		/// </summary>
		[SerializeField] int averageCounterLimit = 8;

		public override MetricType GetMetricType()
		{
			return MetricType.LEVEL_COMPLETION;
		}

		public override void Initialize()
		{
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
			Dictionary<int, MetricData> data = BalancingDataStorage.GetMetricData("completionMetrics");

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
			BalancingDataStorage.SaveMetricData("completionMetrics", metricDataSet);
		}
		
		
		public override string GetDataString()
		{
			string data = "   Average Completion " + averageCompletionScore + "\n   " + dataString;
			return data;
		}
		
		public override void SetData()
		{
			ObjectiveType type = GameRules.Instance.GetObjectives().GetCurrentObjectiveType();
			GravityObjective objective = GameRules.Instance.GetObjectives().GetObjective(type);
			
			// Without a current objective nothing is pushed, so the window does not advance for
			// that level.
			if (objective == null)
				return;

			float completionPercent = GetCompletionPercent(objective);
			int completionScore = GetCompletionScore(completionPercent, type, objective);
			
			int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
			Debug.Log("Completion percent " + completionPercent + ", Completion score: " + completionScore);

			BalanceUtils.PushNewData(ref metricDataSet, currentLevel, completionScore);

			UpdateDataVariables();
			
		}
		
		public override Dictionary<string, float> GetData()
		{
			return null;
		}
		
		public override void SetDebugData(Dictionary<string, string> data)
		{
			int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
			
			int n = int.Parse(data["completionMetrics"]);
			BalanceUtils.PushNewData(ref metricDataSet, currentLevel, n);
			
			UpdateDataVariables();
		}
		
		public void UpdateDataVariables()
		{
			dataString = BalanceUtils.GetDataString(metricDataSet);
			
			// Truncated toward zero: an average of 7.8 is stored as 7.
			averageCompletionScore = (int)BalanceUtils.GetAverage(metricDataSet);
		}

		public float GetCompletionPercent(GravityObjective objective)
		{	
			bool hasPassedLevel = GameEndHandler.Instance.HasPassedLevel();
			// A passed level counts as full completion whatever the objective.
			if (hasPassedLevel)
				return 100;
			
			if (objective == null)
				return 0;
			
			float completionPercent = 0;
			
			GravityBlockerHandler bHandler = GamePlayManager.Instance.GetBlockerHandler();
			
			Vector2 obj = GamePlayMetrics.Instance.GetObjectiveStats();
			int objCounter = (int)obj.x;
			int objLimit = (int)obj.y;

			if (objective.Type == ObjectiveType.DESTROY_BLOCKER)
			{
				Dictionary<BlockerType, ObstacleCounter> blockerCounters = objective.GetBlockerCounters();
				
				if (blockerCounters != null)
				{
					// Progress counts destroyed blockers at full hit points plus the damage dealt
					// to the first remaining blockers of each type. Example: hp 2, limit 5 and 3
					// destroyed, with the rest at 1 and 2 hit points, gives totalHP 10 and finalHP
					// 6 + 1 + 0 = 7, so 0.7.
					int totalHP = 0;
					int finalHP = 0;
					
					foreach (BlockerType bt in blockerCounters.Keys)
					{
						ObstacleCounter bCounter = blockerCounters[bt];
						int hp = bCounter.obstacleHP;
						totalHP += hp * bCounter.limit;
						
						finalHP += hp * bCounter.current;
						int numBlockersLeft = bCounter.limit - bCounter.current;
						if (numBlockersLeft > 0)
						{
							
							List<GravityBlocker> blockers = bHandler.GetBlockersOfType(bt);
							if (blockers != null)
							{
								for (int i = 0; i < numBlockersLeft; i++)
								{
									// Stops when the handler lists fewer blockers than remain to
									// be destroyed.
									if (i >= blockers.Count)
										break;
									GravityBlocker blocker = blockers[i];
									finalHP += (hp - blocker.HitPoints);
								}
							}
						}
					}
					
					completionPercent = finalHP/(float)totalHP;
				}
			}
			else
			{
				completionPercent = objCounter/(float)objLimit;
			}

			Debug.Log("Metric completion: " + completionPercent + ", counter " + objCounter + " / " + objLimit);
			// Scaled to the 0 to 100 percentage that GetCompletionScore expects.
			return 100 * completionPercent;
		}
		
		public int GetCompletionScore(float completionPercent, ObjectiveType objectiveType, GravityObjective objective)
		{
			int score = MAX_COMPLETION_SCORE;

			// Clamped so that values above 100 reach the full score and negatives score 0.
			completionPercent = Mathf.Clamp(completionPercent, 0, 100);
			
			if (completionPercent >= 100)
			{
				return MAX_COMPLETION_SCORE;
			}
			
			List<float> cutoffs = new List<float>();
			
			float completionCutoff = COMPLETION_CUTOFF; // default value
			// Larger objective limits need a higher percentage before any score is given: 20 or
			// more needs 85, 11 or more needs 80, 7 or more needs 70, 5 or more needs 60, and
			// anything lower needs 50.
			if (objective.LimitInt >= 20)
			{
				completionCutoff = 85;
			}
			else if (objective.LimitInt >= 11)
			{
				completionCutoff = 80;
			}
			else if (objective.LimitInt >= 7)
			{
				completionCutoff = 70;
			}
			else if (objective.LimitInt >= 5)
			{
				completionCutoff = 60;
			}
			
			// Eleven cutoffs run from the cutoff to 100 in equal steps. Example: limit 10 gives
			// cutoff 70 and step 3, so 80% clears 79 at index 3 but not 82 and scores 3; anything
			// under 70 scores 0.
			float cutoffInterval = (100 - completionCutoff) / (MAX_COMPLETION_SCORE);
			
			for (int i = 0; i <= MAX_COMPLETION_SCORE; i++)
			{
				cutoffs.Add(completionCutoff + i * cutoffInterval);
			}
			
			score = 0;
			// Scans from the highest cutoff down, so the first match is the largest cutoff
			// reached.
			for (int i = cutoffs.Count -1; i >= 0; i--)
			{
				if (completionPercent >=  cutoffs[i])
				{
					score = i;
					break;
				}
			}
			
			score = Mathf.Clamp(score, 0, MAX_COMPLETION_SCORE);

			return score;
		}

		public int AverageCompletionScore
		{
			get{ return averageCompletionScore; }
		}

		/// <summary>
		/// Among the first averageCounterLimit filled slots in key enumeration order, averages only
		/// those scoring below the maximum, leaving fully completed levels out. Example: scores 10,
		/// 4, 6, 10 give (4 + 6) / 2 = 5. If every counted score is 10 or 0, the result is 0.
		/// </summary>
		public float AverageLossCompletionScore
		{
			get
			{
				float total = 0;
				float div = 0;
				int counter = 0;
				foreach (int i in metricDataSet.Keys)
				{
					MetricData data = metricDataSet[i];
					if (data.level > 0)
					{
						if (counter < averageCounterLimit)
						{
							if (data.data < MAX_COMPLETION_SCORE)
							{
								total += data.data;
								div++;
							}
							counter++;
						}
						else
						{
							break;
						}
					}
				}
				
				float average = 0;
				if (total > 0 && div > 0)
				{
					average = total/div;
				}
				return average;
			}
		}

	}
}
