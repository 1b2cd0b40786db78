/*
 * Scales a transform uniformly on x and y from a start value to targetScale over scaleDuration,
 * with z forced to 1. Each StartScaling call resets the clock, and the overload can also set the
 * endpoints and a delay. Update counts the delay down, then lerps by clamped progress and stops at
 * 1.
 */
using UnityEngine;

public class QuickScale : MonoBehaviour
{
    [SerializeField]
    public float targetScale;
    [SerializeField]
    public float scaleDuration;
	private float currentTime;
	private float startScale;
    private float startDelay;
    private bool isScaling;

	// Use this for initialization
	void Start ()
    {
        // This guard keeps Start from overwriting a start scale already set by a StartScaling call
        // made before Start ran.
        if (!isScaling)
        {
            currentTime = 0.0f;
            startScale = transform.localScale.x;
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (isScaling)
        {
            if(startDelay > 0.0f)
            {
                startDelay -= Time.deltaTime;
                return;
            }

            currentTime += Time.deltaTime;

            // Progress is clamped so a long final frame cannot overshoot; e.g. a duration of 0.5
            // with 0.6 s elapsed gives 1.
            float progress = Mathf.Clamp(currentTime / scaleDuration, 0.0f, 1.0f);

            float usedScale = Mathf.Lerp(startScale, targetScale, progress);
            transform.localScale = new Vector3(usedScale, usedScale, 1.0f);

            if (progress >= 1f)
            {
                isScaling = false;
            }
        }
    }

    public void StartScaling()
    {
        // This overload keeps whatever startDelay is left and reads the start from the current x
        // scale.
        currentTime = 0.0f;
        startScale = transform.localScale.x;
        isScaling = true;
    }

    public void StartScaling(float startScale, float endScale, float delay = 0.0f)
    {
        startDelay = delay;
        currentTime = 0.0f;
        this.startScale = startScale;
        this.targetScale = endScale;
        isScaling = true;
    }
}
