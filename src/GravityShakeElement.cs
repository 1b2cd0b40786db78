/*
 * Pushes this object's 2D rigidbody once, a number of frames after StartShake, with the shake
 * force plus any extra force set beforehand.
 */
using UnityEngine;

public class GravityShakeElement : MonoBehaviour
{
    bool active;
    int delayCounter;
    Vector2 force;
    Vector2 extraForce = Vector2.zero;

    public Vector2 ExtraForce
    {
        get { return extraForce; }
    }
    public void SetExtraForce(Vector2 extraForce)
    {
        this.extraForce = extraForce;
    }

    public void StartShake(int delay, Vector2 shakeforce)
    {
        delayCounter = delay;
        active = true;
        // Extra force is read here, so a later SetExtraForce leaves an armed shake unchanged.
        force = shakeforce + extraForce;
    }

    void Update()
    {
        if (active)
        {
            delayCounter--;
            // A delay of 0 or 1 fires on the next Update.
            if (delayCounter <= 0)
            {
                active = false;
                ApplyForce();
            }
        }
    }

    void ApplyForce()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        if (rb != null)
            rb.AddForce(force, ForceMode2D.Force);
    }
}
