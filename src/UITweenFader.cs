/*
 * Fades a UI sprite's alpha from startAlpha to endAlpha with a decelerating ease. Each StartFading
 * overload resets the timer and rearms the startDelay countdown, but does nothing if no sprite is
 * assigned. Update spends frames on the delay, writes the eased alpha and fires onStopped once the
 * timer reaches duration. Reset stops a fade without the callback and restores the start alpha.
 */
using UnityEngine;

public class UITweenFader : MonoBehaviour {

    [SerializeField,Range(0,1)]
    protected float startAlpha;
    [SerializeField,Range(0,1)]
    protected float endAlpha;
    [SerializeField]
    protected UISprite tweenSprite;
    [SerializeField]
    protected float duration ;
    [SerializeField]
    protected float startDelay = 0;
    float timer;

    bool fading;
    float startDelayTimer = 0; 

    public delegate void StoppedFading();
    public StoppedFading onStopped;

	void Awake () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () {        
        if (fading)
        {
            // apply any delay
            if (UpdateDelay())
            {
                return;
            }
            
            timer += Time.deltaTime;
  
            float alpha =  GravityFXUtils.DeccelerateTween(startAlpha, endAlpha, timer, duration);               
                  
            SetAlpha(alpha);
            
            // This stops in the frame the timer passes duration, so a duration of 0 ends after the
            // first timed frame.
            fading = (timer < duration);
            
            if (!fading && onStopped != null)
            {
                onStopped();
            }                        
         }
	}

    public void StartFading()
    {
        // This reuses the current duration, which an earlier overload may have changed from the
        // inspector value.
        StartFading(duration);
    }

    public void StartFading(float newDuration)
    {       
        if (tweenSprite == null)
        {
            return;
        }
        duration = newDuration;            
        timer = 0f;
        fading = true;
        startDelayTimer = startDelay;
    }

    public void StartFading(float startAlpha, float endAlpha, float newDuration)
    {
        if (tweenSprite == null)
        {
            return;
        }
        duration = newDuration;            
        timer = 0f;
        fading = true;
        startDelayTimer = startDelay;
        // The sprite keeps its old alpha during the delay, because no alpha is written until the
        // first timed frame.
        this.startAlpha = startAlpha;
        this.endAlpha = endAlpha;
    }


    public void SetStartDelay(float newDelay)
    {
        startDelay = newDelay;
    }


    public void Reset()
    {
        fading = false;
        timer = 0f;
        if (tweenSprite != null)
        {
            Color color = tweenSprite.color;
            color.a = startAlpha;
            tweenSprite.color = color;
        }
    }
    
    /// <summary>
    /// This returns true and counts down while the delay is positive; e.g. 0.3 with 0.2 s frames
    /// skips two frames.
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

    public void SetAlpha(float alpha)
    {
        Color color = tweenSprite.color;
        color.a = alpha;  
        tweenSprite.color = color;         
    }

    public float GetAlpha()
    {
        return tweenSprite.color.a;
    }

}
