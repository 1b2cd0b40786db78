/*
 * Boss level button that keeps BossButton's lock and completion handling and also posts events
 * that end the king wander animation on lock and start it on completion.
 */
using UnityEngine;

public class KingBossButton : BossButton
{
    // Use this for initialization
    protected void Start () {
        base.Start();
    }

	public override void Lock () 
    {
        base.Lock();
        EventBroadcaster.Instance.PostEvent("END_KING_WANDER_ANIM");
	}

    public override void MarkComplete()
    {
        base.MarkComplete();
        Debug.Log("BROADCAST FALLEN KING ANIM");
        EventBroadcaster.Instance.PostEvent("START_KING_WANDER_ANIM");
    }
}
