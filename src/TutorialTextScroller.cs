/*
 * Alternates two text movers: new text goes to mover 2 if mover 1 is in use, otherwise to mover 1,
 * and the other is hidden. Text returns the last shown string.
 */
using UnityEngine;

public class TutorialTextScroller : MonoBehaviour 
{
    [SerializeField]
    private TutorialTextMover textMover1;

    [SerializeField]
    private TutorialTextMover textMover2;

	private string latestText = string.Empty;

	public string Text 
	{
		get { return latestText; }
	}

    public void ShowText(string text)
    {
        if (textMover1.IsUsed())
        {
            textMover1.Hide();
            textMover2.ShowText(text);
        }
        else
        {
            textMover2.Hide();
            textMover1.ShowText(text);
        }

		latestText = text;
    }

    /// <summary>
    /// Hides whichever movers are in use; Text keeps the last string.
    /// </summary>
    public void End()
    {
        if (textMover1.IsUsed())
        {
            textMover1.Hide();
        }

        if (textMover2.IsUsed())
        {
            textMover2.Hide();
        }
    }
}
