/*
 * Rotates a transform's Euler angles from startRotation to endRotation with a decelerating ease
 * once a StartRotation overload has been called. Each overload resets the timer, snaps to the
 * start angles and rearms the startDelay countdown. Update spends frames on that countdown, then
 * advances the timer, writes the eased angles and fires onStopped once the timer reaches duration.
 */
using UnityEngine;

public class GravityTweenRotation : MonoBehaviour {
   
    [SerializeField]
    protected Vector3 startRotation;
    [SerializeField]
    protected Vector3 endRotation;

    [SerializeField,Range(0,3)]
    protected float duration = 1f ;
    [SerializeField]
    protected float startDelay = 0;
    protected float timer;

    protected bool rotating;
    protected float startDelayTimer = 0;

    public delegate void StoppedRotating();
    public StoppedRotating onStopped;

	void Awake () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (rotating)
        {
            // apply any delay
            if (UpdateDelay())
            {
                return;
            }

            timer += Time.deltaTime;
        
            Vector3 rotation = GravityFXUtils.DeccelerateTween(startRotation, endRotation, timer, duration);               
                   
            transform.eulerAngles = rotation;

            // The last frame writes the curve with timer at or past duration, then stops; a
            // duration of 0 stops after the first timed frame.
            rotating =  (timer < duration);

            if (!rotating && onStopped != null)
            {
                onStopped();
            }
        }
	}

    /// <summary>
    /// This returns true and counts down while the delay is positive; e.g. startDelay 0.5 with 0.2
    /// s frames goes 0.3, 0.1, -0.1, so three frames are skipped and timing starts on the fourth.
    /// </summary>
    bool UpdateDelay()
    {
        if ( startDelayTimer > 0 )
        {
            startDelayTimer -= Time.deltaTime;
            return true;
        }
        return false;
    }

    public void StartRotation()
    {
        timer = 0f;
        rotating = true;
        transform.eulerAngles = startRotation;
        startDelayTimer = startDelay;    
    }

    public void StartRotation(Vector3 targetAngles,float newDuration)
    {
        timer = 0f;
        rotating = true;
        // This overload keeps the stored startRotation as its start, so the object snaps back to
        // it even if it was elsewhere.
        transform.eulerAngles = startRotation;
        endRotation = targetAngles;
        duration = newDuration;        
        startDelayTimer = startDelay;
    }

    public void StartRotation(Vector3 startAngles,Vector3 targetAngles,float newDuration)
    {
        timer = 0f;
        rotating = true;
        startRotation = startAngles;
        transform.eulerAngles = startRotation;
        endRotation = targetAngles;
        duration = newDuration;
        startDelayTimer = startDelay;
    }

    /// <summary>
    /// This stops a running rotation without calling onStopped and leaves the pending delay
    /// untouched.
    /// </summary>
    public void Reset(Vector3 start)
    {
        startRotation = start;
        transform.eulerAngles = start;
        rotating = false;
        timer = 0;
    }

}
