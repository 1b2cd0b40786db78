/*
 * Lays out the pre-level booster buttons each time the container is enabled. If more moves are
 * available at the current level, the moves button is shown and the three bomb buttons sit at
 * fixed positions beside it; otherwise the moves button is hidden and the bombs shift left.
 */
using UnityEngine;

public class LevelObjectiveBoosterContainer : MonoBehaviour
{
    [SerializeField]
    PreLevelBoosterButton movesButton;

    [SerializeField]
    PreLevelBoosterButton areaBombButton;

    [SerializeField]
    PreLevelBoosterButton crossBombButton;

    [SerializeField]
    PreLevelBoosterButton colorBombButton;

    void OnEnable()
    {
        ArrangeButtons();
    }

    public void ArrangeButtons()
    {
        // Despite the variable's name, this reads the current level, not the last unlocked one.
        int lastUnlockedLevel = LevelProgressionManager.Instance.GetCurrentLevel();
        bool hasMovesButton = MoreMovesUtil.IsMoreMovesAvailableAtLevel(lastUnlockedLevel);

        //When more moves is available
        if(hasMovesButton)
        {
            movesButton.gameObject.SetActive(true);
            // Only x differs between the two layouts; y stays at -12.7 and z at 0.
            areaBombButton.gameObject.transform.localPosition = new Vector3(-124.3f, -12.7f, 0f);
            crossBombButton.gameObject.transform.localPosition = new Vector3(0f, -12.7f, 0f);
            colorBombButton.gameObject.transform.localPosition = new Vector3(127.1f, -12.7f, 0f);
        }
        //When more moves is not available
        else
        {
            movesButton.gameObject.SetActive(false);
            areaBombButton.gameObject.transform.localPosition = new Vector3(-203.33f, -12.7f, 0f);
            crossBombButton.gameObject.transform.localPosition = new Vector3(-67.6f, -12.7f, 0f);
            colorBombButton.gameObject.transform.localPosition = new Vector3(78.3f, -12.7f, 0f);
        }
    }
}
