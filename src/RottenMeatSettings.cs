/*
 * Holds a sickness impurity object and radius, set in the inspector or through Setup. Clone copies
 * both into a plain RottenMeatData and leaves that data's position unset.
 */
using UnityEngine;

public class RottenMeatSettings : MonoBehaviour {

    [SerializeField]
    GameObject sicknessImpurity;

    [SerializeField]
    float sicknessRadius;

    public Vector3 position;

    public void Setup(GameObject impurity, float radius) {
        sicknessImpurity = impurity;
        sicknessRadius = radius;
    }

    public GameObject SicknessImpurity { 
        get { return sicknessImpurity; }
    }

    public float SicknessRadius {
        get { return sicknessRadius; }
    }

    public RottenMeatData Clone() {
        // Only the GameObject reference is copied, so the clone and these settings point to the
        // same impurity object.
        RottenMeatData data = new RottenMeatData(SicknessImpurity, SicknessRadius);
        return data;
    }
}

public class RottenMeatData {
    public GameObject sicknessImpurity;

    public float sicknessRadius;

    public Vector3 position;

    public RottenMeatData(GameObject impurity, float radius) {
        sicknessImpurity = impurity;
        sicknessRadius = radius;
    }
}
