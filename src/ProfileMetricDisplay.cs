/*
 * Debug panel that shows a placeholder until a level button is clicked, then lists that level's
 * saved play metrics, one per line, under a fixed header.
 */
using UnityEngine;

public class ProfileMetricDisplay : View {

	private const string DATA_METRIC_HEADER_STRING = "Data Metric:";

	[SerializeField] private UILabel dataMetricLabel;

	private void Start()
	{
		string dataMetricString = DATA_METRIC_HEADER_STRING + "\n" + "Click a level";
		dataMetricLabel.text = dataMetricString;
		EventBroadcaster.Instance.AddObserver(EventNames.ON_LEVEL_BUTTON_CLICKED, OnTriggerUpdateMetric);
	}

	public void OnTriggerUpdateMetric(Parameters parameters)
	{
		string dataMetricString = DATA_METRIC_HEADER_STRING + "\n";
		// A missing level number falls back to level 1.
		int levelNum = parameters.GetIntExtra("LEVEL_NUM_KEY", 1);
		ProfileLevelMetric profileLevelMetric = ProfileLevelSystem.Instance.GetLevelData(levelNum);

		string levelNumString = "Level: " + levelNum + "\n";
		string latestScoreString = "Latest Score: " + profileLevelMetric.GetIntMetric("LatestScoreEarned") + "\n";
		string highestScoreString = "Highest Score: " + profileLevelMetric.GetIntMetric("HighestScoreEarned") + "\n";
		string timesPlayedString = "Times Played: " + profileLevelMetric.GetIntMetric("TimesPlayed") + "\n";
		string timesCompletedString = "Times Completed: " + profileLevelMetric.GetIntMetric("TimesCompleted") + "\n";
		string timesFailedString = "Times Failed: " + profileLevelMetric.GetIntMetric("TimesFailed") + "\n";
		string totalSecondsPlayedString = "Total Seconds Played: " + profileLevelMetric.GetFloatMetric("TotalSecondsPlayed");


		// For level 5 the text reads the header, then "Level: 5", the latest and highest scores,
		// and the play, completion and failure counts, each on its own line, and ends with total
		// seconds played with no trailing newline.
		dataMetricLabel.text = dataMetricString + levelNumString + latestScoreString + highestScoreString +
			timesPlayedString + timesCompletedString+timesFailedString + totalSecondsPlayedString;

	}

}
