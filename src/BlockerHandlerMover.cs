/*
 * Moves the blocker area during a level scroll. StartScrollMovement reads a target and speed, or
 * takes just y and speed, starts the base mover, sets MoveFinished as the completion callback and
 * runs the pre-scroll blocker setup. MoveFinished then runs the post-scroll setup for the current
 * scroll area. SetupScrollMovement only places the object.
 */
using UnityEngine;
using GravityInGame;

public class BlockerHandlerMover : GravityMover
{

    void OnAwake()
    {
    }

    private void OnEnable()
    {
    }

    void OnDestroy()
    {
    }

    public void StartScrollMovement(Parameters scrollParams)
    {
        float x = scrollParams.GetFloatExtra("x", 0);
        float y = scrollParams.GetFloatExtra("y", 0);
        float speed = scrollParams.GetFloatExtra("speed", 0);

        StartMoving(new Vector3(x, y, 0), speed);
        onMoveFinished = MoveFinished;

        // Both start variants pass 1 here, while MoveFinished passes
        // GamePlayVariables.currentScrollArea.
        GravityBlockerUtils.PreLevelScrollSetup(1);
    }

    public void StartScrollMovement(float y, float speed)
    {
        StartMoving(new Vector3(0, y, 0), speed);
        onMoveFinished = MoveFinished;

        GravityBlockerUtils.PreLevelScrollSetup(1);
    }

    public void SetupScrollMovement(Parameters scrollParams)
    {
        float x = scrollParams.GetFloatExtra("x", 0);
        float y = scrollParams.GetFloatExtra("y", 0);

        transform.position = new Vector3(x, y, 0);
    }

    public void MoveFinished()
    {
        GravityBlockerUtils.PostLevelScrollSetup(GamePlayVariables.currentScrollArea);
    }
}
