/*
 * Starts the CloudBounceAnim clip at a random time from 0 to 1.25 seconds.
 */
using UnityEngine;

public class CloudBounceHandler : MonoBehaviour 
{
    public const float MIN_ANIM_TIME = 0;
    public const float MAX_ANIM_TIME = 1.25f;
	void Start ()
	{
        animation["CloudBounceAnim"].time = Random.Range(MIN_ANIM_TIME, MAX_ANIM_TIME);
	}
}
