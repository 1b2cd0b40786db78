/*
 * Shows or hides a face by switching its GameObject on and off, either indefinitely or for a set
 * time counted down in Update; since Unity skips Update on inactive objects, the countdown runs
 * only while the face is visible.
 */
using UnityEngine;

// Helper
public class TileFaceSick : MonoBehaviour
{

    // Internal References
    SpriteRenderer sprite;

    float visibleTimer;
    bool showTimeLimited;

    // Initialization
    void Awake()
    {
        sprite = gameObject.GetComponent<SpriteRenderer>();

    }

    void Start()
    {

    }

    void Update()
    {
        if (showTimeLimited)
        {
            if (visibleTimer > 0)
            {
                visibleTimer -= Time.deltaTime;

                // Clamps the timer to zero and clears the limit flag so the countdown stops after
                // hiding.
                if (visibleTimer <= 0)
                {
                    visibleTimer = 0;
                    showTimeLimited = false;

                    HideFaceSick();
                }
			}
        }
    }

    public void ShowFaceSick()
    {
        gameObject.SetActive(true);
    }



    public void HideFaceSick()
    {
        gameObject.SetActive(false);
    }



    /// <summary>
    /// Starts hidden and shows the face only for a GravityBlocker whose type is not
    /// IMPURITY_HELMET; a null object or one without the component stays hidden.
    /// </summary>
    public void SetFaceForBlocker(GameObject blockerObject)
    {
        HideFaceSick();
        if (blockerObject != null)
        {
            GravityBlocker blocker = blockerObject.GetComponent<GravityBlocker>();
            if (blocker != null && blocker.Type != BlockerType.IMPURITY_HELMET)
            {
                ShowFaceSick();
            }
        }
    }

    /// <summary>
    /// A showTime of 1.5 hides the face after about 1.5 seconds of frames; zero or less leaves it
    /// shown, since the countdown only runs while the timer is positive.
    /// </summary>
    public void ShowFace(float showTime)
    {
        visibleTimer = showTime;
        showTimeLimited = true;
        ShowFaceSick();
    }

}
