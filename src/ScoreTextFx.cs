/*
 * Shows a floating score text that rises by yMovement over moveTime using a GravityTweenMover and
 * destroys itself when the move ends. Without a mover, Update ends the effect on the first frame
 * after StartEffect.
 */
using UnityEngine;

public class ScoreTextFx : MonoBehaviour
{
    [SerializeField]
    private GravityTweenMover mover;
    [SerializeField]
    private float yMovement = 1.5f;
    [SerializeField]
    private float moveTime = 1.0f;    
    bool isSetup = false;

    public ScoreTextFx() {}

    public void StartEffect(Vector3 position)
    {            
        gameObject.transform.position = position;
        gameObject.SetActive(true);
        Vector3 finalPos = position;
        finalPos.y += yMovement;
        if (mover != null)
        {
            mover.StartMoving(position, finalPos,moveTime);
            // Assigning the callback after StartMoving still works, because the mover only reports
            // a stop from its own Update.
            mover.onStopped = EndEffect;
        }

        isSetup = true;               
    }

    // Update is called once per frame
    void Update()
    {
        if (isSetup)
        {
            if (mover == null)
            {
                EndEffect();
            }
        }
    }

    private void EndEffect()
    {
        gameObject.SetActive(false);
        Destroy (gameObject);
        isSetup = false;
    }
}
