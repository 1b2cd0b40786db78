/*
 * Scales a transform's localScale between two vectors after an optional delay. The parameterless
 * StartScaling uses the inspector values and snaps to startScale, while the overload copies the
 * given values into its own working fields and leaves the current scale as it is. Update works
 * through the delay, then applies an accelerating, decelerating or linear curve from
 * GravityFXUtils and fires onScaleStopped once the timer reaches the working duration.
 */
using UnityEngine;

public class GravityTweenScaler : MonoBehaviour {

    [SerializeField]
    protected Vector3 startScale;
    [SerializeField]
    protected Vector3 endScale;
   
    [SerializeField,Range(0,3)]
    protected float duration ;
    [SerializeField]
    protected bool accelerateScale = false;
    [SerializeField]
    protected bool deccelerateScale = false;
    [SerializeField]
    protected bool lerpScale = true;

    [SerializeField]
    protected float startDelay = 0;
    protected float timer;
    bool scaling;
    float startDelayTimer = 0; 

    /// <summary>
    /// These working copies are what Update reads, so the overloads can run without changing the
    /// inspector values.
    /// </summary>
    Vector3 scale1;
    Vector3 scale2;
    float scaleDuration;

    public delegate void ScaleStoppedEvent();
    public ScaleStoppedEvent onScaleStopped;

    public void StartScaling()  
    {
        timer = 0f;
        scaling = true;
        transform.localScale = startScale;               
        startDelayTimer = startDelay; 
        scale1 = startScale;
        scale2 = endScale;
        scaleDuration = duration;        
    }

    public void StartScalingWith(Vector3 beginScale,Vector3 targetScale)
    {
        // This uses the inspector duration and the default zero delay, so startDelay is ignored on
        // this path.
        StartScaling(beginScale,targetScale, duration);
    }

    /// <summary>
    /// No scale is written here, so the object keeps its current scale until the first timed frame,
    /// which comes after the delay.
    /// </summary>
    public void StartScaling(Vector3 beginScale, Vector3 targetScale, float newDuration = 1f, float delay = 0f)
    {
        timer = 0f;
        scaling = true;
        scale1 = beginScale;
        scale2 = targetScale;
        startDelayTimer = delay; 
        scaleDuration = newDuration;        
    }

    void Update()
    {
        if (scaling)
        {
             // apply any delay
            if (UpdateDelay())
            {
                return;
            }
         
            timer += Time.deltaTime;

            Vector3 scale = transform.localScale;
            // Accelerate wins if both flags are set, and with neither set a linear lerp is used.
            if (accelerateScale)
            {
                scale = GravityFXUtils.AccelerateTween(scale1, scale2, timer, scaleDuration);               
            }
            else if (deccelerateScale)
            {
                scale = GravityFXUtils.DeccelerateTween(scale1, scale2, timer, scaleDuration);               
            }
            else
            {
                scale = GravityFXUtils.Lerp(scale1, scale2, timer, scaleDuration);       
            }
            transform.localScale = scale;
        
            // This stops in the frame the timer passes the duration; e.g. 0.5 s with 0.2 s frames
            // ends on the third timed frame.
            scaling = (timer < scaleDuration);
            if (!scaling && onScaleStopped != null)
            {
                onScaleStopped();
            }               
        }       
    }

    bool UpdateDelay()
    {
        if ( startDelayTimer > 0 )
        {
            startDelayTimer -= Time.deltaTime;
            return true;
        }
        return false;
    }

    /// <summary>
    /// This only changes the delay that the parameterless StartScaling copies in, not a run already
    /// under way.
    /// </summary>
    public void SetStartDelay(float newDelay)
    {
        startDelay = newDelay;
    }
}
