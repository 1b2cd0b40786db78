/*
 * Reacts to the BossDamaged message that GravityBlocker.DamageBlocker sends to its own object.
 * While that blocker still has hit points, it pushes it with a random force if physics effects are
 * allowed, and starts a child shaker if animation effects are allowed.
 */
using UnityEngine;

public class GravityBandit : MonoBehaviour
{
    float SHAKE_FORCE_X = 130;
    float SHAKE_FORCE_Y = 1000;
    public GravityBandit()
    {
    }

    public void BossDamaged()
    {
        GravityBlocker blocker = gameObject.GetComponent<GravityBlocker>();
        if (blocker == null)
            return;

        if (blocker.HitPoints > 0)
        {
            if(blocker != null && GravityInGame.GamePlayVariables.AllowPhysicsEffects)
            {
                // The horizontal force ranges from -130 to 130 and the vertical force from 500 to
                // 1000.
                blocker.ApplyRandomForceWithLimit(-SHAKE_FORCE_X, SHAKE_FORCE_X, SHAKE_FORCE_Y / 2, SHAKE_FORCE_Y);
            }
            
            if( GravityInGame.GamePlayVariables.AllowAnimationEffects )
            {
                GravityShaker shaker = gameObject.GetComponentInChildren<GravityShaker>() as GravityShaker;
                if (shaker != null)
                    shaker.StartShake();
            }
        }
    }
}
