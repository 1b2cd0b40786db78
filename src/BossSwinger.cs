/*
 * Swings the boss between two z angles and moves it in response to blocker-scroll events.
 * StartSwing aims at whichever limit is farther, flips sprites to face that way, can start tile
 * shuffling and shows the axe. Update tweens the angle and, on arrival, fires onSwingEnd and stops
 * the shuffle. StartScrolling, subscribed while enabled, lowers the boss's life and moves it
 * through the GravityMover.
 */
using UnityEngine;

public class BossSwinger : MonoBehaviour
{
	public delegate void SwingEnd();

    [SerializeField] private GameObject[] objectsToFlip;
    [SerializeField] private GravityBoss boss;
    [SerializeField] private GravityMover mover;
    [SerializeField] private BossAxeEffect axeEffect;
    [SerializeField] private float minSwingAngle = -60f;
    [SerializeField] private float maxSwingAngle = 60f;
    [SerializeField] private float speed = 10f;
    [SerializeField] private bool allowShuffle = true;

	public SwingEnd onSwingEnd;

	private bool swinging;
	private float startAngle;
	private float endAngle;
	private float timer;
	private float duration;
    private Vector3 originalPosition;

	public bool Swinging
	{
		get
		{
			return swinging;
		}
	}

	private void Start()
	{

	}

    private void OnEnable()
    {
        // Captured each time the object is enabled; StartScrolling measures its y offset down from
        // this value.
        originalPosition = gameObject.transform.localPosition;

        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_TRIGGER_BLOCKERSCROLL, StartScrolling);
    }

    private void OnDisable()
    {
        EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.INGAME_TRIGGER_BLOCKERSCROLL, StartScrolling);
    }

	private void Update()
	{
		if (Swinging)
		{
			timer += Time.deltaTime;

			// duration is set by StartSwing; t is clamped to 1 so the last frame lands exactly on
			// endAngle.
			float t = timer / duration;
			bool stopped = false;

			if (t >= 1f)
			{
				t = 1f;
				stopped = true;
			}

			float angleZ = Mathf.Lerp(startAngle, endAngle, t);
			Vector3 angle = transform.eulerAngles;
			transform.eulerAngles = new Vector3(angle.x, angle.y, angleZ);

			if (stopped)
			{
				swinging = false;

				if (onSwingEnd != null)
				{
					onSwingEnd();
				}

                if (allowShuffle)
                {
                    //stop shuffling
                    BossShuffler bossShuffler = gameObject.GetComponent<BossShuffler>();

                    if (bossShuffler != null)
                    {
                        bossShuffler.StopShuffling();
                    }
                }
            }
		}
	}

	public void StartSwing()
	{
		if (Swinging)
		{
			return;
		}

		float currentRotation = transform.eulerAngles.z;

		// if greater than 180 then change it to a negative degree (-180 - 0)
		if (currentRotation > 180f)
		{
			// Unity reports eulerAngles in 0 to 360; mapping values above 180 to negatives turns
			// 300 into -60, so it compares correctly with the signed limits.
			currentRotation = currentRotation - 360f;
		}

		float lowestDistance = Mathf.Abs(currentRotation - minSwingAngle);
		float highestDistance = Mathf.Abs(maxSwingAngle - currentRotation);

		// Heads for the farther limit. With limits -60 and 60 and speed 10, starting from -50 the
		// distances are 10 and 110, so it goes to 60 over 110 / 10 = 11 seconds; from 0 the
		// distances tie and it goes to -60.
		bool goingToMaxAngle = lowestDistance < highestDistance;

		endAngle = goingToMaxAngle ? maxSwingAngle : minSwingAngle;

		startAngle = currentRotation;

		timer = 0f;
		duration = Mathf.Abs(endAngle - startAngle) / speed;

		swinging = true;

		if (objectsToFlip != null)
		{
			for (int i = 0; i < objectsToFlip.Length; i++)
			{
				Vector3 scale = objectsToFlip[i].transform.localScale;

				// Heading to the max negates the x scale; heading to the min forces it positive.
				if (goingToMaxAngle)
				{
					scale.x = -scale.x;
				}
				else
				{
					scale.x = Mathf.Abs(scale.x);
				}

				objectsToFlip[i].transform.localScale = scale;
			}
		}

        if (allowShuffle)
        {
            //shuffle tiles
            BossShuffler bossShuffler = gameObject.GetComponent<BossShuffler>();

            if (bossShuffler != null)
            {
                bossShuffler.StartShuffling();
            }
        }

        if (axeEffect != null)
        {
            axeEffect.ShowAxe();
        }
    }

	public void StartScrolling(Parameters scrollParams)
	{
		if(mover == null)
        {
			return;
		}

		// An areaIndex below 1, including a missing key that defaults to 0, changes nothing.
		int areaIndex = scrollParams.GetIntExtra("areaIndex",0);

        //dummy area do nothing
        if (areaIndex < 1)
        {
            return;
        }

        //decrement area times
        int newLife = boss.ReferenceBlocker.HitPoints - areaIndex;
        boss.SetBossLife(newLife);

        Vector3 pos = gameObject.transform.position;

        pos.x = scrollParams.GetFloatExtra("x", pos.x);
		pos.y = originalPosition.y - scrollParams.GetFloatExtra("y", pos.y);

		// This local speed shadows the swing speed field and defaults to 10 when absent.
		float speed = scrollParams.GetFloatExtra("speed", 10f);

        mover.StartMoving(pos, speed);
	}
}
