/*
 * Plays the "CloudDisperseAnimation" clip on several Animation components at staggered speeds,
 * forwards to open and backwards to close. Opening also adds a 3-second CountdownTimer that then
 * hides the object, rewinds every clip and removes the timer.
 */
using UnityEngine;

public class CloudHolder : MonoBehaviour 
{
	public Animation[] cloudAnimations;
	private string clipName = "CloudDisperseAnimation";
	private float disperseSpeed = 1f;
	private float speedReduction = 0.2f;
	
	public void PlayCloudAnimation(bool isOpen, bool isReversePlay)
	{
		this.gameObject.SetActive(true);
		if(isOpen == true)
		{
			SetHideTimer();
		}
		
		float curSpeed = 0;
		if(isReversePlay == false)
		{
			for(int i = 0; i < cloudAnimations.Length; i++)
			{
				// Speed drops by 0.2 per index: index 0 plays at 1, 1 at 0.8, 2 at 0.6.
				curSpeed = disperseSpeed - (speedReduction * i);
				if(isOpen == false)
				{
					// A clip sitting at time 0 is moved to its end so the negative speed plays it
					// back to the start.
					if(cloudAnimations[i][clipName].time <= 0)
					{
						cloudAnimations[i][clipName].time = cloudAnimations[i][clipName].length;
					}
					
					curSpeed = -curSpeed;
				}
				
				cloudAnimations[i][clipName].speed = curSpeed;
				cloudAnimations[i].Play();
			}
		}
		else
		{
			for(int i = cloudAnimations.Length - 1; i >= 0; i--)
			{
				// Walking from the end, the last element is fastest: with 3 animations, i=2 gives
				// 1-0.2*1=0.8, i=1 gives 0.6, i=0 gives 0.4.
				curSpeed = disperseSpeed - (speedReduction * Mathf.Abs(i - cloudAnimations.Length));
				if(isOpen == false)
				{
					if(cloudAnimations[i][clipName].time <= 0)
					{
						cloudAnimations[i][clipName].time = cloudAnimations[i][clipName].length;
					}
					
					curSpeed = -curSpeed;
				}
				
				cloudAnimations[i][clipName].speed = curSpeed;
				cloudAnimations[i].Play();
			}
		}
	}
	
	public void Reset()
	{
		foreach(Animation animComp in cloudAnimations)
		{
			animComp[clipName].time = 0;
			animComp[clipName].speed = 1;
			// Sampling frame 0 of the default clip applies the rewound pose at once rather than on
			// the next playback.
			animComp.gameObject.SampleAnimation(animComp.clip, 0);
		}
	}

	private void SetHideTimer()
	{
		// Each opening adds its own timer component; OnTimerEnded removes one found by
		// GetComponent.
		CountdownTimer hideTimer = this.gameObject.AddComponent<CountdownTimer>();
		hideTimer.SetupTimer(3f);
		hideTimer.onTimerEnded = new CountdownTimer.TimerEnded(OnTimerEnded);
		hideTimer.StartTimer();
	}

	private void OnTimerEnded()
	{
		this.gameObject.SetActive(false);
		Reset();
		Destroy(GetComponent<CountdownTimer>());
	}
}
