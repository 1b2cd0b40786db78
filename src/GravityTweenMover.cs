/*
 * Moves a transform from a start point to an end point over a set time, one step per frame. A
 * StartMoving call resets the timer, stores the endpoints and travel time, snaps the object to the
 * start and raises the moving flag. Update then advances the timer, asks GravityFXUtils for the
 * eased position, writes it and fires onStopped once the timer reaches the travel time.
 * SetPosition and GetPosition both use world or local space according to worldMovement, so the
 * endpoints passed in must be in that same space.
 */
using UnityEngine;

public class GravityTweenMover : GravitySimpleMover
{
    [SerializeField]
    protected bool accelerateTween = false;
    [SerializeField]
    protected bool deccelerateTween = false;
    [SerializeField]
    private Vector3 offset;  
    [SerializeField]
    protected bool worldMovement = false;
    [SerializeField]
    protected bool lerpMovement = true;
    [SerializeField,Range(0, 3)]
    private float duration = 1f; 
    void Awake()
    {
        timer = 0;
        moving = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (moving)
        {
            // This stays the result when lerpMovement is off and neither tween flag is set, so the
            // object holds still while the timer still runs out.
            Vector3 pos = GetPosition();          
            timer += Time.deltaTime;
          
            if (lerpMovement) { 
                pos = GravityFXUtils.Lerp(start, end, timer, travelTime);
            }
            // Lerp takes priority, so the eased tweens, which also apply offset, run only with
            // lerpMovement off, and accelerate wins if both flags are set.
            if (accelerateTween && !lerpMovement)
            {                
                pos = GravityFXUtils.AccelerateTweenWithOffset(start, end, timer, travelTime, offset);
            }
            else if (deccelerateTween && !lerpMovement)
            {                
                pos = GravityFXUtils.DeccelerateTweenWithOffset(start, end, timer, travelTime, offset);
            }

            SetPosition(pos);

            // This is checked after the write, so onStopped fires in the frame that passes
            // travelTime; e.g. travelTime 1 with 0.4 s frames stops on the third frame with timer
            // at 1.2.
            moving = (timer < travelTime);
            if (!moving && onStopped != null)
            {
                onStopped();
            }
        }

    }

    public void StartMoving(Vector3 startPos, Vector3 endPos)
    {
        timer = 0;
        moving = true;
        start = startPos;
        end = endPos;
        // The inspector duration is copied here, so a later change to the field does not affect a
        // move already under way.
        travelTime = duration;
        SetPosition(start);
    }

    public void StartMoving(Vector3 startPos, Vector3 endPos,float newduration)
    {
        timer = 0;
        moving = true;
        start = startPos;
        end = endPos;
        travelTime = newduration;
        SetPosition(start);
    }

    public void SetOffset(Vector3 newOffset)
    {
        offset = newOffset;            
    }

    public void SetPosition(Vector3 pos)
    {
        if (worldMovement)
        {
            transform.position = pos;
        }
        else
        {
            transform.localPosition = pos;
        }
    }

    public Vector3 GetPosition()
    {
        if (worldMovement)
        {
            return transform.position;
        }
        else
        {
            return transform.localPosition;
        }
    }
}
