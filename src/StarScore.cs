/*
 * Flies a star from a start point to a target at a constant SPEED after a delay, shrinking its
 * first child toward TARGETSCALE on the way. SetStarPosition arms it, Update spends the delay and
 * then lerps both position and child scale by clamped progress, and EndStar deactivates and
 * destroys it on arrival.
 */
using UnityEngine;

public class StarScore : MonoBehaviour {
	
    const float SPEED = 10f;
    const float TARGETSCALE = 0.3f;

    Vector3 startPosition;
    Vector3 endPosition;

    float timer;
    float traveltime;
    bool playing;
    bool initialized;

    float scale;

    GameObject childObj;


	// Use this for initialization
	void Awake() 
    {
        childObj = transform.GetChild(0).gameObject;

        timer = 0.0f;
        traveltime = 1f;
        playing = false;        
        initialized = false;
	}

    void Start()
    {      
        
    }

	// Update is called once per frame
	void Update () 
    {
        if (!initialized)
        {
            return;
        }

        if (playing)
        {
            timer += Time.deltaTime;

            float progress = timer / traveltime;
            progress = Mathf.Clamp(progress, 0f, 1f);

            Vector3 pos = Vector3.Lerp(startPosition,endPosition,progress);
            transform.position = pos;

            if (childObj != null)
            {
                float targetScale = Mathf.Lerp(scale, TARGETSCALE, progress);
                childObj.transform.localScale = new Vector3(targetScale, targetScale, 1f);
            }

            if (progress >= 0.99999f)
            {
                EndStar();
            }
        }
        else 
        {
            // Outside play, timer holds the remaining delay, and when it runs out it is reset to 0
            // so it can be reused as the travel clock.
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                timer = 0;
                playing = true;     

                if (childObj != null)
                {
                    // The child's scale is sampled when travel begins, not at setup, so changes
                    // made during the delay are kept as the start size.
                    scale = childObj.transform.localScale.x;
                }
            }
        }
	}

    public void SetStarPosition(Vector3 start,Vector3 target, float delay)
    {
        transform.position = start;
        startPosition = start;
        endPosition = target;

        playing = false;
        timer = delay;
        initialized = true;

        // z is matched to the target before the travel time is computed, so depth does not
        // lengthen the flight; e.g. a 5-unit gap takes 0.5 s at SPEED 10.
        startPosition.z = endPosition.z;

        traveltime = Vector3.Distance(startPosition, endPosition)/SPEED;       
    }

    public void  EndStar()
    {
        initialized = false;
        gameObject.SetActive(false);

        Destroy (gameObject);
    }
}
