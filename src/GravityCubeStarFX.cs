/*
 * Plays a one-shot effect in which a ring and a star are shown and scaled, each flash is sent
 * along a random upward path, fade tweens start partway through, and everything is hidden, and
 * optionally destroyed, once the duration runs out. Awake hides the ring and star.
 * StartEffect(delay) arms a countdown that Update turns into StartEffect(). Update then advances a
 * shared timer, starts the fades once when the timer crosses fadeStartTime, and shuts down when it
 * reaches duration.
 */
using UnityEngine;

public class GravityCubeStarFX : MonoBehaviour {
    
    enum CubeStarFXState {
        HIDDEN,
        SCALING,
        FADING
    }
    
    [SerializeField]
    GravityTweenScaler ring;
    [SerializeField]
    GravityTweenScaler star;
    
    [Range(0f,3f)]
    [SerializeField]
    float duration;
    [Range(0f, 3f)]
    [SerializeField]
    float fadeStartTime;
    
    [SerializeField]
    GravityTweenMover[] flashes;
    
    [SerializeField]
    float starDelay;
    
    [SerializeField]
    bool destroyOnFinish = true;

    // state control variables
    float delaytimer;
    float timer;
    bool playing;
    CubeStarFXState state;
	
	void Awake () {
        ring.gameObject.SetActive(false);
        star.gameObject.SetActive(false);
        playing = false;
        timer = 0f;
        state = CubeStarFXState.HIDDEN;
	}
	
	void Update () {
        if (playing) {
            // The delay counts down first, and the frame it reaches zero calls StartEffect, so the
            // main timer only begins advancing on the next frame.
            if (delaytimer > 0f) {
                delaytimer -= Time.deltaTime;
                if (delaytimer <= 0f) {
                    StartEffect();
                }
            } else {
                float oldTimer = timer;
                timer += Time.deltaTime;
                // This checks whether the timer crossed the threshold rather than whether it is
                // past it, so the fades start once per run; e.g. with fadeStartTime 1.0, a step
                // from 0.98 to 1.01 triggers them, and later frames do not.
                if (oldTimer < fadeStartTime && timer >= fadeStartTime) {
                    StartFadeout();
                }
                // The effect stops on the first frame where timer is at least duration, e.g. 1.5
                // seconds of accumulated deltaTime.
                playing = timer < duration;
                if (!playing) {
                    ring.gameObject.SetActive(playing);
                    star.gameObject.SetActive(playing);
                    if (flashes != null && flashes.Length > 0) {
                        for (int i = 0; i < flashes.Length; i++) {
                            GravityTweenMover mover = flashes[i];
                            mover.gameObject.SetActive(false);
                        }
                    }
                    if (destroyOnFinish) {
                        Destroy(gameObject);
                    }
                }
            }
        }
	}
    
    public void StartEffect(float delay) {
        delaytimer = delay;
        playing = true;
        // A zero or negative delay starts at once; otherwise Update calls StartEffect when the
        // countdown expires.
        if (delaytimer <= 0f) {
            StartEffect();
        }
    }
    
    public void StartEffect() {
        timer = 0f;
        playing = true;
        ring.StartScaling();
        star.StartScaling();
        ring.gameObject.SetActive(playing);
        star.gameObject.SetActive(playing);
        state = CubeStarFXState.SCALING;
        
        // reset fadeout
        ResetFadeout();
        
        if (flashes != null && flashes.Length > 0) {
            // Each flash starts slightly below and to the side of local origin, with x in [-0.35,
            // 0.35] and y in [-0.4, -0.1], then rises 1.2 to 1.5 units over the full duration;
            // e.g. posB (0.2, -0.3, 0) gives posC y between 0.9 and 1.2.
            Vector3 posA = Vector3.zero;
            for (int i = 0; i < flashes.Length; i++) {
                GravityTweenMover mover = flashes[i];
                Vector3 posB = posA;
                posB.x += Random.Range(-0.35f, 0.35f);
                posB.y += Random.Range(-0.4f, -0.1f);
                Vector3 posC = posB;
                posC.y += Random.Range(1.2f, 1.5f);
                mover.gameObject.SetActive(true);
                mover.StartMoving(posB, posC, duration);
            }
        }
    }
    
    /// <summary>
    /// Faders are optional components, and any that are missing are skipped.
    /// </summary>
    void StartFadeout() {
        GravityTweenFader ringTFader = ring.gameObject.GetComponent<GravityTweenFader>();
        GravityTweenFader starTFader = star.gameObject.GetComponent<GravityTweenFader>();
        GravityTweenFader myTFader = gameObject.GetComponent<GravityTweenFader>();
        
        if (ringTFader != null) {
            ringTFader.StartFading();
        }
        if (starTFader != null) {
            starTFader.StartFading();
        }
        if (myTFader != null) {
            myTFader.StartFading();
        }
    }
    
    void ResetFadeout() {
        GravityTweenFader ringTFader = ring.gameObject.GetComponent<GravityTweenFader>();
        GravityTweenFader starTFader = star.gameObject.GetComponent<GravityTweenFader>();
        
        if (ringTFader != null) {
            ringTFader.Reset();
        }
        if (starTFader != null) {
            starTFader.Reset();
        }
    }
}
