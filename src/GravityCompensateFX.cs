/*
 * Once InitializeEffect places the object, turns it to face endPos and activates it, Update moves
 * it there in a straight line at a fixed speed. Its x scale stretches up and back down along the
 * way. It destroys itself once within 5% of the starting distance.
 */
using UnityEngine;

public class GravityCompensateFX : MonoBehaviour {
	
	[SerializeField] private float speed = 5.0f;
	
	private Vector3 startPos;
	private Vector3 endPos;
	
	private float stretchTime = 10.0f;
	private float timer;
	private float endscale;
	private bool isActive;
	private float initialDistance;
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(isActive){
			float distanceLeft = Vector3.Distance(transform.position, endPos);
			
			
			float newSpeed = Time.deltaTime * speed;
			// Dividing the step by the remaining distance makes Lerp advance exactly speed *
			// deltaTime units, and Lerp's clamp stops it at endPos.
			Vector3 newPos = Vector3.Lerp(transform.position, endPos, newSpeed/distanceLeft);
			transform.position = newPos;
			
			float distanceRatio = NormalizeValue(distanceLeft, initialDistance);
			float newScale = distanceRatio;
			// The scale peaks midway: with an initial distance of 10, a remaining distance of 8
			// gives 0.4, 5 gives 1, and 2 gives 0.4.
			if(distanceRatio >  0.5f){
				newScale = NormalizeValue( (1f - newScale), 0.5f);
			}
			else{
				newScale = NormalizeValue(newScale, 0.5f);
			}
			
			transform.localScale = new Vector3(newScale, 1f, 1f);
			
			if(distanceRatio <= 0.05f){
				StopEffect();
			}
		}
	}
	
	public void InitializeEffect(Vector3 startPos, Vector3 endPos){
		this.startPos = startPos;
		transform.position = startPos;
		
		this.endPos = endPos;
		initialDistance = Vector3.Distance(startPos, endPos);
	
		float angle = Mathf.Atan2(endPos.y - startPos.y, endPos.x - startPos.x);
		angle *= Mathf.Rad2Deg;
		transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
		
		isActive = true;
	}
	
	void StopEffect(){
		isActive = false;
		Destroy(gameObject);
	}
	
	float NormalizeValue( float value, float baseValue ){
		return value = value / baseValue;
	}
}
