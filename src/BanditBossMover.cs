/*
 * Runs a boss's defeat exit as two tweens. StartDrop moves the boss under the blocker handler's
 * object, hides its old parent and slides it to a drop point. When that tween stops, the mover
 * calls StartExit, which slides the boss off-screen toward the opposite side and hides its health
 * bars. Facing is set by the sign of localScale.x.
 */
using UnityEngine;

public class BanditBossMover : BossMover 
{
	[SerializeField] string defeatSFX = string.Empty;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public override void StartDrop()
	{
		Vector3 newPos = this.transform.position;
		newPos.z = -10;
		GameObject parent = GamePlayManager.Instance.GetBlockerHandler().gameObject;
		GameObject oldParent = gameObject.transform.parent.gameObject;
		gameObject.transform.parent = parent.transform;
		gameObject.transform.position = newPos;
		
		oldParent.gameObject.SetActive(false);
		gameObject.name = "MOVER";
		
		// Keeps the configured drop height but takes x and z from the current position, so the
		// boss's current side picks the drop edge, e.g. x = 1.2 gives x = 3.
		float yAxis = dropPosition.y;
		dropPosition = newPos;
		dropPosition.y = yAxis;

		if(dropPosition.x > 0)
		{
			dropPosition.x = 3;
		}
		else
		{
			dropPosition.x = -3;

			Vector3 s = transform.localScale;
			s.x = -1 * Mathf.Abs(s.x);
			transform.localScale = s;
		}

		mover.start = newPos;
		mover.end = dropPosition;
		mover.travelTime = 0.9f;

		mover.StartMoving();
		// The stop callback chains the drop into StartExit.
		mover.onStopped = StartExit;
	
		if(defeatSFX != string.Empty)
		{
			SoundManager.Instance.PlaySFX(defeatSFX,0.1f,1f);
		}
	}
	
	public override void StartExit()
	{
		Vector3 currPos = this.transform.position;
		targetPosition = currPos;
		
		Vector3 s = transform.localScale;

		float xAbs = Mathf.Abs(s.x);
	
		if(currPos.x < 0.0f)
		{
			targetPosition.x = 6;
			xAbs *= -1;
		}
		else
		{
			targetPosition.x = -6;
		}

		s.x = xAbs;
		transform.localScale = s;

		
		mover.start = currPos;
		mover.end = targetPosition;
		mover.travelTime = exitTime;

		mover.StartMoving();
		// Clearing the callback stops the exit tween from chaining again.
		mover.onStopped = null;

		BossHealthBar bar = gameObject.GetComponent<BossHealthBar>();
		
		if(bar != null)
		{
		    bar.HideBars();
		}
	}
}
