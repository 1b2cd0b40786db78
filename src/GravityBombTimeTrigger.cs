/*
 * Counts down a delay in Update, then asks the parent object through SendMessage to trigger this
 * object's GravityBomb. A black screen effect is shown for the same duration.
 */
using UnityEngine;

public class GravityBombTimeTrigger : MonoBehaviour 
{
	[SerializeField]
	float delayTrigger = 2.0f;
	float timer;
	
	bool playing;

	public bool CountdownActive
	{
		get { return playing;}
	}

	public void StartTrigger(float time = 0.0f)
	{
		// A zero or negative time falls back to the serialized default delay.
		if(time > 0)
		{
			timer = time;
		}
		else
		{
			timer = delayTrigger;
		}
		
		playing = true;

		GravityEffectsHandler.Instance.ShowBlackEffect(timer);
	}

	void Update () 
	{
		if(playing)
		{
			timer = timer - Time.deltaTime;

			if(timer <= 0)
			{
				playing = false;
				
				TriggerBomb();
			}
		}
	}

	public void TriggerBomb()
	{
		GravityBomb counter = GetComponent<GravityBomb>();

		if(counter != null)
		{
			gameObject.transform.parent.SendMessage("TriggerBomb",counter,SendMessageOptions.DontRequireReceiver); 
		}

     }
}
