/*
 * On start, gives this object the local scale of the object named UIBase.
 */
using UnityEngine;

public class CopyScalingHack : MonoBehaviour 
{
	[SerializeField]
	string gameObjectName;
	
	// Use this for initialization
	void Start () 
	{
		transform.localScale = GameObject.Find("UIBase").transform.localScale;
	}
}
