/// <summary>
/// Fail view for score objectives: sets the score fail text and shows only the first icon, with the
/// "icon_star" sprite at width 96.
/// </summary>
public class ResultsScoreFailView : AResultsFailView
{
	public ResultsScoreFailView ()
	{

	}

    #region implemented abstract members of AResultsFailView

    public override void UpdateView (Parameters neededData)
	{
		failLabel.FormatText("FAIL_SCORE_STRING");

		failedIcons[0].gameObject.SetActive(true);
        UISpriteUtils.SetIconBasedOnWidth(failedIcons[0], "icon_star", 96);
	}

    #endregion

	
}
