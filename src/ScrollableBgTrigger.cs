/*
 * Acts as a one-shot trigger zone: the first GravityTouchElement entering its 2D collider posts
 * the background-scroll event, which ScrollableBackground.TriggerNextArea is registered for, and
 * the trigger then destroys itself.
 */
using UnityEngine;

public class ScrollableBgTrigger : MonoBehaviour
{
    private bool triggered = false;

    // Use this for initialization
    void Awake()
    {
        triggered = false;
    }

    // Use this for initialization
    void Start()
    {
    }

    void Update()
    {
    }
    
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (triggered)
            return;
        
        if (collider != null)
        {
            GravityTouchElement element = collider.gameObject.GetComponent<GravityTouchElement>();
            if (element != null)
            {
                // Destroy is deferred to the end of the frame, so this flag is what blocks further
                // contacts in the same frame.
                triggered = true;

                Debug.Log("Hit by element: " + element.gameObject.name);
                EventBroadcaster.Instance.PostEvent(EventNames.INGAME_TRIGGER_BACKGROUNDSCROLL);

                Destroy(gameObject);
            }
        }
    }
}
