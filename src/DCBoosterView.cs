/*
 * Debug widget that shows and changes a booster count in steps of one, keyed by this GameObject's
 * name together with the serialized booster type.
 */
using UnityEngine;

public class DCBoosterView : MonoBehaviour {

    [SerializeField]
    UILabel counter;
    [SerializeField]
    DNCPlayerDataHandler.BoosterType boosterType;

    // Use this for initialization
    void Start () {
        UpdateCounter();
    }

    public void OnAddBoosterClick() {
        DNCPlayerDataHandler.Instance.AddBoosterData(gameObject.name, 1, boosterType);
        UpdateCounter();
    }

    public void OnDeductBoosterClick() {
        DNCPlayerDataHandler.Instance.DeductBoosterData(gameObject.name, 1, boosterType);
        UpdateCounter();
    }

    private void UpdateCounter() {
        // Re-reads the count from the data handler after every change instead of tracking it
        // locally.
        counter.text = DNCPlayerDataHandler.Instance.GetBoosterCount(gameObject.name, boosterType).ToString();
    }

}
