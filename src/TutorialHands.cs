/*
 * Animates a pointing-hand hint that fades in, glides onto its targets, shows a pressed pose and
 * then leaves. Callbacks drive the HandState machine: the mover's onStopped calls OnHandStopped at
 * the end of each move, which starts a press timer. The timer then calls OnPressedStopped, which
 * either moves on or leaves. After a leave, the timer reruns ShowHands 0.75 s later unless
 * deactivation was requested. SetPath or SetTarget must fill handPath before ShowHands, which does
 * nothing when the path is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TutorialHands : MonoBehaviour
{
    public enum HandState
    {
        INACTIVE = 0,
        HIDDEN_WAITING, // hidden waiting for the next "IdleTimer" time
        ENTERING,       // entry tween playback
        PRESSED,        // pressed state timer playback
        MOVING,         // animations on moving from one target to another
        LEAVING         // leave tween playback
    }

    public enum HandTargetType
    {
        SINGLE_STATIC = 0,
        SINGLE_FOLLOW, // follows a target object
        PATH,   // tweens between multiple positions
        UI      // Calibrates it's entrance offsets
    }

    /// <summary>
    /// Resources path that Create instantiates.
    /// </summary>
    public const string SOURCE = "Prefabs/Tutorials/tutorialHands";

    [SerializeField]
    private CountdownTimer timer;
    [SerializeField]
    private GravityTweenMover handMover;
    [SerializeField]
    private GravityTweenFader handFader;
    [SerializeField]
    private GameObject pointedHand;
    [SerializeField]
    private GameObject pressedHand;

    [SerializeField]
    private GameObject testTarget;

    /// <summary>
    /// Move time is distance divided by this speed, limited as StartMoving shows.
    /// </summary>
    [SerializeField]
    private float handSpeed = 5f;
    [SerializeField]
    private float pressDuration = 0.3f;     // down/press time before moving to the next target
    [SerializeField]
    private float startSeparation = 1.3f;   // distance from screen for when the hand is beginning/leaving

    private HandTargetType handTarget = HandTargetType.PATH;
    private HandState handState;
    private List<Vector3> handPath;  // a list of hand positions

    /// <summary>
    /// Index of the path point the hand is currently on; ShowHands resets it to 0.
    /// </summary>
    private int handPathIdx;
    /// <summary>
    /// Set by HideAndDeactivate so a leave ends in Deactivate instead of the 0.75 s restart loop.
    /// </summary>
    private bool deactivateAfterHide;

    /// <summary>
    /// When creating a hand tween from this handler, use it via this method since it loads the object for you.
    /// </summary>
    /// <returns></returns>
    public static TutorialHands Create()
    {
        GameObject source = (GameObject)Instantiate(Resources.Load(SOURCE));
        if (source != null)
        {
            return source.GetComponent<TutorialHands>();
        }
        return null;
    }

    void Awake()
    {
        handPath = new List<Vector3>();
    }

    void Update()
    {

    }

    private GameObject targetObject;

    /// <summary>
    /// Set this to be called after the end of a movement tween type
    /// </summary>
    public void OnHandStopped()
    {
        if (handState == HandState.ENTERING || handState == HandState.MOVING)
        {
            ShowPressed();
            bool go_ahead = true;
            // A single target alternates between the target and a point above it. If the hand
            // stops away from the target, the press timer is skipped and the hand heads straight
            // back down.
            if (handTarget == HandTargetType.SINGLE_FOLLOW || handTarget == HandTargetType.SINGLE_STATIC)
            {
                if (!IsHandNearTarget())
                {
                    go_ahead = false;
                    OnPressedStopped();
                }
            }

            if (go_ahead)
            {
                // The press lasts pressDuration, after which OnPressedStopped picks the next move.
                timer.onTimerEnded = OnPressedStopped;
                timer.SetupTimer(pressDuration);
                timer.StartTimer();
                SetState(HandState.PRESSED);
            }
        }
        else if (handState == HandState.LEAVING)
        {
            if (deactivateAfterHide)
            {
                Deactivate();
            }
            else
            {
                // The mover is hidden while waiting, and ShowHands restarts the loop from the
                // first point.
                SetState(HandState.HIDDEN_WAITING);
                handMover.gameObject.SetActive(false);
                timer.onTimerEnded = ShowHands;
                timer.SetupTimer(0.75f);
                timer.StartTimer();
            }
        }
    }

    /// <summary>
    /// This is set to be called after the hand presses a tile
    /// </summary>
    public void OnPressedStopped()
    {
        if (handTarget == HandTargetType.PATH)
        {
            // With three points, the press on point 0 moves 0 to 1 and the press on point 1 moves
            // 1 to 2; after the press on point 2 the index reaches 3, which is past the end, so
            // the hand leaves.
            handPathIdx++;
            if (handPathIdx < handPath.Count)
            {
                StartMoving(handPath[handPathIdx - 1], handPath[handPathIdx]);
                SetState(HandState.MOVING);
            }
            else
            {
                HideHands();
            }
        }
        else if (handTarget == HandTargetType.SINGLE_STATIC)
        {
            //check if we are near our target...
            Vector3 vHandPos = handMover.transform.position;
            Vector3 target = handPath[0];
            float distToStart = Vector3.Distance(vHandPos, target);

            // Within half the separation, 0.65 with the default 1.3, the hand lifts by a full
            // separation; otherwise it returns to the target.
            if (distToStart < Mathf.Abs(startSeparation / 2))
            {//move up
                vHandPos.y += startSeparation;
                StartMoving(handMover.transform.position, vHandPos);
            }
            else
            {
                StartMoving(handMover.transform.position, target);
            }

            SetState(HandState.MOVING);
            ShowPointed();
        }
        else if (handTarget == HandTargetType.SINGLE_FOLLOW)
        {
            // A destroyed or missing follow target ends the hint.
            if (targetObject == null)
            {
                HideAndDeactivate();
                return;
            }

            Vector3 vHandPos = handMover.transform.position;
            Vector3 target = targetObject.transform.position;
            if (IsHandNearTarget())
            {//move up
                vHandPos.y += startSeparation;
                StartMoving(handMover.transform.position, vHandPos);
            }
            else
            {
                StartMoving(handMover.transform.position, target);
            }

            SetState(HandState.MOVING);
            ShowPointed();
        }
    }

    public void SetState(HandState newstate)
    {
        handState = newstate;
    }

    public bool IsHandNearTarget()
    {
        Vector3 vHandPos = handMover.transform.position;
        // Needs a non-empty path; a follow target's live position replaces the stored start point.
        Vector3 target = handPath[0];
        if (handTarget == HandTargetType.SINGLE_FOLLOW && targetObject != null)
        {
            target = targetObject.transform.position;
        }
        float distToStart = Vector3.Distance(vHandPos, target);

        bool near = distToStart < Mathf.Abs(startSeparation / 2);
        return near;
    }

    /// <summary>
    /// Adds the game objects positions into the path
    /// </summary>
    /// <param name="pathObject"></param>
    public void SetPath(List<GameObject> pathObject)
    {
        if (pathObject == null)
            return;

        handPath = new List<Vector3>();
        for (int ctr = 0; ctr < pathObject.Count; ctr++)
        {
            Vector3 pos = pathObject[ctr].transform.position;
            // Each point is moved to z -1, whatever the object's own depth.
            pos.z = -1;
            handPath.Add(pos);
        }

        handTarget = HandTargetType.PATH;
    }

    public void SetPath(List<Vector3> paths)
    {
        if (paths == null)
            return;

        handPath = new List<Vector3>();
        // The caller's list is stored by reference, so later edits to it change the path.
        handPath = paths;

        handTarget = HandTargetType.PATH;
    }

    public void SetTarget(Vector3 pos)
    {
        handPath = new List<Vector3>();
        handPath.Add(pos);
        handTarget = HandTargetType.SINGLE_STATIC;
    }

    public void SetTarget(GameObject targetObj)
    {
        if (targetObj == null)
            return;

        handPath = new List<Vector3>();
        handPath.Add(targetObj.transform.position);
        handTarget = HandTargetType.SINGLE_FOLLOW;
        // The live object is kept so the hand can follow it after it moves.
        targetObject = targetObj;
    }

    public void ShowHands()
    {
        if (handPath.Count <= 0)
            return;

        Vector3 start = handPath[0];
        // A UI target above y 0 enters from below; everything else enters from above. For example,
        // a tile at y 2 starts at 3.3 with the default separation.
        if (handTarget == HandTargetType.UI && start.y > 0)
        {
            start.y -= startSeparation;
        }
        else
        {
            start.y += startSeparation;
        }
        handPathIdx = 0;
        StartMoving(start, handPath[0]);
        ShowPointed();

        // Fades from alpha 0 to 1 while the hand moves in from the start offset.
        handFader.SetFadeAlphas(0, 1);
        handFader.SetStartDelay(0.0f);
        handFader.StartFading();
        handMover.gameObject.SetActive(true);
        SetState(HandState.ENTERING);
    }

    public void HideHands()
    {
        Vector3 end = handMover.transform.position;
        end.y += startSeparation;
        StartMoving(handMover.transform.position, end);
        ShowPointed();

        handFader.SetFadeAlphas(1, 0);
        // The fade-out starts 0.12 s into the upward exit move.
        handFader.SetStartDelay(0.12f);
        handFader.StartFading();
        SetState(HandState.LEAVING);
    }

    /// <summary>
    /// Hides hands and Deactivates all timers, quit all ShowHands/HideHands methods
    /// Use this to hide hands when the sequence is not yet finished
    /// </summary>
    public void HideAndDeactivate()
    {
        // INACTIVE does nothing, and HIDDEN_WAITING just cancels the pending restart. Any other
        // state requests deactivation after the leave, starting the leave unless one is already
        // playing.
        if (handState == HandState.INACTIVE)
        {
            return;
        }
        else if (handState == HandState.HIDDEN_WAITING)
        {
            timer.onTimerEnded = null;
            SetState(HandState.INACTIVE);
        }
        else
        {
            timer.onTimerEnded = null;
            deactivateAfterHide = true;
            if (handState != HandState.LEAVING)
            {
                HideHands();
            }
        }
    }

    /// <summary>
    /// Just deactivates all children that was animated, used to completely deactivate input for hand tween
    /// </summary>
    public void Deactivate()
    {
        // Stops any pending timer and hides the mover immediately, without a fade.
        timer.StopTimer();
        SetState(HandState.INACTIVE);
        handMover.gameObject.SetActive(false);
        deactivateAfterHide = false;
    }

    private void ShowPressed()
    {
        pressedHand.SetActive(true);
        pointedHand.SetActive(false);
    }

    private void ShowPointed()
    {
        pointedHand.SetActive(true);
        pressedHand.SetActive(false);
    }

    private void StartMoving(Vector3 start, Vector3 target)
    {
        handMover.onStopped = OnHandStopped;

        float distDelta = Vector3.Distance(start, target);
        // For example, a distance of 1.3 at speed 5 takes 0.26 s. Any distance over 2 takes 0.33
        // s, so a 3-unit move is faster than its 0.6 s ratio.
        float moveTime = Mathf.Clamp(distDelta / handSpeed, 0f, 1f);

        if (distDelta > 2f)
        {
            moveTime = 0.33f;
        }

        handMover.StartMoving(start, target, moveTime);
    }
}
