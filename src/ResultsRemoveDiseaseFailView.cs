/// <summary>
/// Fail view for disease-removal objectives: sets the goo fail text and shows only the first icon,
/// with the "contagious" sprite at width 96.
/// </summary>
public class ResultsRemoveDiseaseFailView : AResultsFailView
{
	public ResultsRemoveDiseaseFailView ()
	{
	}

	#region implemented abstract members of AResultsFailView

	public override void UpdateView (Parameters neededData)
	{
		failLabel.FormatText("FAIL_IMPURITY_GOO_STRING");

		failedIcons[0].gameObject.SetActive(true);
		
        UISpriteUtils.SetIconBasedOnWidth(failedIcons[0], "contagious", 96);
	}

	#endregion
}
