using UnityEngine;

/**
 * SCRIPT: catch the animation end and send it to the game play script
 */
public class AnimationEndCaller : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{}
	
	// Update is called once per frame
	void Update () 
	{}

	void OnAnimationEnded()
	{
		// Throws if the object has no parent.
		transform.parent.gameObject.SendMessage("OnAnimationEnd");
	}

	void OnAnimationFlipEnded()
	{
		transform.parent.gameObject.SendMessage("OnFlipEnd");
	}
}
