using UnityEngine;

/**
 * SCRIPT: get rid of an effect object after some time
 */
public class EffectsLifeTimer : MonoBehaviour 
{
	private float timer;
	[SerializeField]
	private float lifeTime = 1.0f;
	private bool countdownActive = true;

	/* Use for initialization.
	*/
	private void Start () {
		timer = 0.0f;
		countdownActive = true;
	}
	
	/* This function is called when the object becomes enabled and active.
	*/
	private void OnEnable () { 

	}
	
	/* Update is called once per frame.
	*/
	private void Update () {

		if( countdownActive )
		{
			timer += Time.deltaTime;
			// Strictly greater than, so the object lives just past lifeTime.
			if( timer > lifeTime )
			{
				this.gameObject.SetActive(false);
				Destroy( gameObject );
			}
		}
	}
}
