/*
 * Runs a boss's two-stage departure: BlockerDestroyed starts a drop and plays the exit clip, the
 * drop's end callback chains into StartExit, and StartExit glides the boss to targetPosition and
 * hides any health bars. Both stages share the one GravitySimpleMover that Awake adds, so they run
 * one after another, never together.
 */
using UnityEngine;

public class BossMover : MonoBehaviour
{

    [SerializeField] protected Vector3 dropPosition;
    [SerializeField] protected Vector3 targetPosition;
    [SerializeField] protected string exitAnimationName;
    [SerializeField] protected Animation animation;
    [SerializeField] protected Animator animator;
    [SerializeField] protected float exitTime = 1f;

    protected GravitySimpleMover mover;

    // Use this for initialization
    private void Awake()
    {
        mover = gameObject.AddComponent<GravitySimpleMover>();
        // Forces the drop to run at z = -1, whatever depth was set in the inspector.
        dropPosition.z = -1;
    }

    // Use this for initialization
    private void Start()
    {
    
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// The Animation component wins when both are assigned; the Animator plays only when animation
    /// is null.
    /// </summary>
    public void BlockerDestroyed()
    {
        StartDrop();

        if (animation != null)
        {
            animation.Play(exitAnimationName);
        }
        else if (animator != null)
        {
            animator.Play(exitAnimationName);
        }
    }

    public virtual void StartDrop()
    {
        // Assumes a Collider2D and a Rigidbody2D on this object; as a trigger and a kinematic
        // body, the boss follows the tween path without colliding or being pushed.
        Collider2D collider = gameObject.GetComponent<Collider2D>();
        collider.isTrigger = true;

        Rigidbody2D rb = gameObject.GetComponent<Rigidbody2D>();
        rb.isKinematic = true;

        // The start keeps the current x and y but takes the drop's z, so depth does not change
        // during the fall.
        Vector3 newStart = transform.position;
        newStart.z = dropPosition.z;
        mover.start = newStart;
        mover.end = dropPosition;

        mover.travelTime = 0.9f;
        mover.StartMoving();

        // Binding onStopped to StartExit makes the exit begin when the 0.9-second drop ends.
        mover.onStopped = new GravitySimpleMover.StoppedMoving(StartExit);
    }

    public virtual void StartExit()
    {
        Vector3 newStart = transform.position;
        newStart.z = targetPosition.z;

        mover.start = newStart;
        mover.end = targetPosition;

        mover.travelTime = exitTime;

        mover.StartMoving();

        BossHealthBar bossBar = gameObject.GetComponent<BossHealthBar>();

        if (bossBar != null)
        {
            bossBar.HideBars();
        }
    }
}
