/*
 * Debug panel that reads and edits per-level extra moves and star counts for the level typed into
 * levelInput, showing the result in one shared label.
 */
using UnityEngine;

public class DCLevelDataView : MonoBehaviour {

    [SerializeField]
    UIInput levelInput;
    [SerializeField]
    UILabel dataCountLabel;
    [SerializeField]
    UIInput starCountInput;

    public void ViewExtraMovesData() {
        // int.Parse throws FormatException on empty or non-numeric input; levels of 0 or below are
        // logged and the label is left unchanged.
        if (int.Parse(levelInput.value) <= 0) {
            Debug.LogError("Please input level above 0!");
            return;
        }

        dataCountLabel.text = DNCPlayerDataHandler.Instance.GetExtraMoveCount(int.Parse(levelInput.value)).ToString();
    }

    public void OnAddExtraMovesClick() {
        // The change is applied first; the level check runs only in the refresh that follows.
        DNCPlayerDataHandler.Instance.AddExtraMoveToLevel(int.Parse(levelInput.value), 1);
        ViewExtraMovesData();
    }

    public void OnDeductExtraMovesClick() {
        DNCPlayerDataHandler.Instance.DeductExtraMoveToLevel(int.Parse(levelInput.value), 1);
        ViewExtraMovesData();
    }

    public void ViewLevelStarData() {
        if (int.Parse(levelInput.value) <= 0) {
            Debug.LogError("Please input level above 0!");
            return;
        }

        dataCountLabel.text = DNCPlayerDataHandler.Instance.GetLevelStar(int.Parse(levelInput.value)).ToString();
    }

    public void OnSetLevelStarClick() {
        int LevelStar = DNCPlayerDataHandler.Instance.GetLevelStar(int.Parse(levelInput.value));
        int starCount = int.Parse(starCountInput.value);
        // Accepts only counts that raise the stored value and are at most 3: with 2 stars stored,
        // 3 is accepted while 2 or 4 are rejected.
        if (LevelStar >= starCount || starCount > 3) {
            Debug.LogError("Star count should be in range of 1 - 3 or set a higher star count value!");
            return;
        }

        DNCPlayerDataHandler.Instance.SetStarToLevel(int.Parse(levelInput.value), starCount);
        ViewLevelStarData();
    }

}
