/*
 * Debug screen with three tabs, only one of them active at a time; each time the screen is shown
 * it opens on the booster tab.
 */
using UnityEngine;

public class DCTestScreen : View {

    [SerializeField]
    GameObject[] tabs;

	void ShowAllTab(bool isShow) {
        foreach(GameObject tab in tabs) {
            tab.SetActive(isShow);
        }
    }

    /// <summary>
    /// tabs must hold at least three entries: index 0 for boosters, 1 for extra moves and 2 for
    /// level stars.
    /// </summary>
    public void OpenBoosterTab() {
        ShowAllTab(false);
        tabs[0].SetActive(true);
    }

    public void OpenExtraMovesTab() {
        ShowAllTab(false);
        tabs[1].SetActive(true);
    }

    public void OpenLevelStarTab() {
        ShowAllTab(false);
        tabs[2].SetActive(true);
    }

    public override void OnShowEvent() {
        base.OnShowEvent();

        ShowAllTab(false);
        OpenBoosterTab();
    }

    public override void OnHideEvent() {
        base.OnHideEvent();
    }
}
