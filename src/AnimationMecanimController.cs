/*
 * Gives the attached Animator a random playback speed between SpeedMin and SpeedMax at start and,
 * when DoRandomInvoke is set, schedules Play, which keeps rescheduling itself at random intervals.
 */
using UnityEngine;

public class AnimationMecanimController : MonoBehaviour {

    public float SpeedMin = 1.0f;
    public float SpeedMax = 2.0f;

    public float InvokeMin = 1.0f;
    public float InvokeMax = 2.0f;

    public bool DoRandomInvoke = false;

    Animator anim;

	// Use this for initialization
	void Start () {

        anim = transform.GetComponent<Animator>();
        if (anim != null) anim.speed = Random.Range(SpeedMin, SpeedMax);

        if (DoRandomInvoke) Invoke("Play", Random.Range(InvokeMin, InvokeMax));
         
	}

    void Play()
    {
        Invoke("Play", Random.Range(InvokeMin, InvokeMax));
    }
	
}
