/*
 * Animates an earned score star in the UI. SetStartPosition converts a world position into the
 * UI's space and arms the star. After a 0.8 s pause with a sound, it enables spinning, hides its
 * rays and slides toward its parent's origin at a fixed speed. Within 3 units of the origin it
 * stops spinning, restores the parent rotation captured in Awake, starts the alpha tween, shows
 * the rays, plays a sound chosen by the star number and posts ON_UPDATE_SCORE_STAR with that
 * number as star_id. The flags are never rearmed, so each instance plays once.
 */
using UnityEngine;

public class ScoreStarTween : MonoBehaviour
{
	[SerializeField]
    private UISprite uiSprite;
    [SerializeField]
    private UISprite raySprite;
    [SerializeField]
    private float speed;

    private Quaternion parentQuaternion;
    private TweenRotation tweenRotation;
    private TweenAlpha tweenAlpha;
    private Vector3 startPosition;
	private bool isMove = false;
    private bool isActive = false;
	private int counter;
    private bool isPlaySFX = true;
    private float scaleTimer = 0.8f;

	void Awake()
	{
		// The parent rotation is captured once here and applied when the star lands, so later
		// parent rotations are not picked up.
		parentQuaternion = transform.parent.transform.rotation;
		tweenRotation = GetComponent<TweenRotation>();
		tweenAlpha = GetComponent<TweenAlpha>();
	}

	public void SetTweenRotation(Vector3 from, Vector3 to)
	{
		tweenRotation.from = from;
		tweenRotation.to = to;
    }

	public void StopRotate()
	{
		transform.rotation = Quaternion.identity;
		tweenRotation.enabled = false;
	}

	public void SetStartPosition(Vector3 position, int counter)
	{
        startPosition = CamUtils.WorldToNguiPosition(position);
        transform.position = startPosition;
	    isActive = true;
	    this.counter = counter; 
	}
    
	void Update()
	{
	    if (isActive)
	    {
	        if (isPlaySFX)
	        {
	            SoundManager.Instance.PlaySFX("starAchieved");
                isPlaySFX = false;
	        }
            scaleTimer -= Time.deltaTime;
	        if (scaleTimer <= 0)
	        {
	            tweenRotation.enabled = true;
	            isMove = true;
                isActive = false;
                raySprite.gameObject.SetActive(false);
	        }
	    }
	    if (isMove)
	    {
	        // The distance is measured before this frame's step, so the landing check runs one
	        // frame after the star comes within 3 units.
	        float distance = Vector3.Distance(transform.localPosition, Vector3.zero);
	        float travelDistance = Time.deltaTime*speed;
	        // Dividing the step by the distance makes the star move speed times deltaTime units
	        // each frame; e.g. speed 600 at 0.02 s moves 12 units, and a ratio above 1 is clamped
	        // by Lerp so the star lands on the origin.
	        Vector3 lerp = Vector3.Lerp(transform.localPosition, Vector3.zero, travelDistance / distance);
	        transform.localPosition = lerp;
	        
	        if (distance < 3)
	        {
				tweenRotation.enabled = false;
				transform.rotation = parentQuaternion;
				tweenAlpha.enabled = true;
				uiSprite.alpha = 1f;
                raySprite.gameObject.SetActive(true);
                isMove = false;
			    // A counter outside 1 to 3 plays no sound here, but the event below is still
			    // posted.
			    switch (counter)
			    {
			            case 1:
                            SoundManager.Instance.PlaySFX("star_1_achieved");
			                break;
			            case 2:
                            SoundManager.Instance.PlaySFX("star_2_achieved");
			                break;
			            case 3:
                            SoundManager.Instance.PlaySFX("star_3_achieved");
			                break;
			    }
              

			    Parameters param = new Parameters();
			    param.PutExtra("star_id", counter);

			    EventBroadcaster.Instance.PostEvent(EventNames.ON_UPDATE_SCORE_STAR,param);
	        }
	    }
	}

    private void CreateStarEffect()
    {
        GameObject prop = (GameObject)Instantiate(Resources.Load("UI/Elements/StarEffect"), startPosition, Quaternion.identity);
    }
    
    public void OnDestroyZeroAlpha()
    {
        Destroy(gameObject);
    }
}
