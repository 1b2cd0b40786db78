/*
 * Sends a trail from a start point to a preset target through a GravityTweenMover at a set speed.
 * SetTarget must come before StartTrail, which copies the target's z and derives the travel time
 * from the distance.
 */
using UnityEngine;

public class ShakeChargeTrail : MonoBehaviour {
    [SerializeField]
    private GravityTweenMover mover;
	
    Vector3 target;   
    [SerializeField]
    private float speed = 10f;

	// Update is called once per frame
	void Update () 
    {
	
	}

    public void SetTarget(Vector3 newTarget)
    {
        target = newTarget;
    }

    public void StartTrail(Vector3 startPos)
    {
        startPos.z = target.z;

        gameObject.transform.position = startPos;
        gameObject.SetActive(true);
        // Vector2 distance ignores z, and the time is that distance over speed; e.g. 5 units at
        // speed 10 takes 0.5 s.
        float distance = Vector2.Distance(startPos,target);
        float time = distance/speed;
        mover.StartMoving(startPos,target,time);
        mover.onStopped = OnMoverStopped;
    }

    public void OnMoverStopped()
    {

    }
}
