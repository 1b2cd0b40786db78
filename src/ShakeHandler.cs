/*
 * Runs the in-game shake feature, driven by broadcaster events. Initialize unlocks it by level
 * number. A button click starts a shake when input is allowed. The shake gathers tiles, blockers
 * and collectibles, keeps only those at or above the top level divider, and sorts them highest
 * first. Blockers stay frozen for the 3-second shake. Each element is pushed harder the lower it
 * sits, in staggered layers. The trail toward the HUD shake button is lazily aimed at the button
 * and re-aimed after each scroll.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShakeHandler : MonoBehaviour 
{
	public enum ShakeState
	{
		IDLE = 0,
		SHAKING,
	}
	
	[SerializeField]
	Vector2 forceMin;
	[SerializeField]
	Vector2 forceMax;
	[SerializeField]
	ShakeChargeTrail trail;

	ShakeHandler.ShakeState state;
	
	bool initialized;
	bool shakeAllowed;
	bool trailInitialized;
	[SerializeField]
	int shakeUnlockLevel = 6;

	float shakeTimer;
	
	/// <summary>
	/// The charge level from SHAKE_VALUE_UPDATE; FullyCharged compares it against 1.
	/// </summary>
	float shakeRatio;

	bool tutorialAllowsShake = true;
	
	public bool FullyCharged
	{
		get { return shakeRatio >= 1f; }
	}

	void Awake()
	{
		EventBroadcaster.Instance.AddObserver(EventNames.SHAKE_VALUE_UPDATE,ShakeValueUpdate);	
		EventBroadcaster.Instance.AddObserver(EventNames.INGAME_SHAKE_BUTTON_CLICKED,TriggerShake);

		EventBroadcaster.Instance.AddObserver(EventNames.INGAME_SCROLLING_END,ResetInitialization);
		EventBroadcaster.Instance.AddObserver(EventNames.INGAME_TRIGGER_SCROLLING,HideTrail);

		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_SHAKE_CONTROL,TutorialControlShake);
		
	}

	void OnDestroy()
	{
		// Removes observers by event name, not by handler.
		EventBroadcaster.Instance.RemoveObserver(EventNames.SHAKE_VALUE_UPDATE);	
		EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_SHAKE_BUTTON_CLICKED);
		EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_SCROLLING_END);
		EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_TRIGGER_SCROLLING);
		EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_SHAKE_CONTROL);
	}
	
	void Update () 
	{
	  	// Once the shake time runs out, the handler goes back to IDLE and unfreezes the blockers
	  	// frozen in StartShake.
	  	if(state == ShakeHandler.ShakeState.SHAKING)
	  	{
	  		shakeTimer -= Time.deltaTime;
	  		if(shakeTimer <= 0)
			{
				SetState(ShakeHandler.ShakeState.IDLE);
				GravityBlockerUtils.UnFreezeForShake();
			}
		}	
	}	

	public void Initialize()
	{
	    // Runs once, and ResetInitialization does not clear this flag. Shake unlocks when the
	    // level number is at least shakeUnlockLevel, e.g. level 6 with the default. The UI gets
	    // the lock state, unlock level and a fixed price of 10.
	    if(initialized)
		{
			return;
		}
			
		initialized = true;
		
		int levelNum = GamePlayManager.Instance.GetLevelNumber();
		int shakePrice = 10;
	
		SetState(ShakeHandler.ShakeState.IDLE);
		
		shakeAllowed = levelNum >= shakeUnlockLevel;
		
		Parameters param = new Parameters ();
		param.PutExtra ("lockStatus", !shakeAllowed);
		param.PutExtra ("lockLevel", shakeUnlockLevel);
		param.PutExtra ("shakePrice", shakePrice);
		EventBroadcaster.Instance.PostEvent(EventNames.SHAKE_INITIALIZE,param);
	}
	
	public void SetState(ShakeHandler.ShakeState newState)
	{
		state = newState;
	}
	
	public void ShakeValueUpdate(Parameters shakeParams)
	{
		shakeRatio = shakeParams.GetFloatExtra("shakeCharge",0f);

		// Counts for analytics only when the reported charge is exactly 1.
		if(shakeRatio == 1f)
		{
			GravityAnalytics.Instance.AddData(GravityAnalyticsKeys.SHAKE_FILLED_COUNTER,1);
		}
	}
    
	public void TriggerShake()
	{
		// The hints are reset before the input check, so a blocked click still resets them, with a
		// shorter 1-second delay.
		GamePlayManager.Instance.GetHintHandler().QuickResetHint(6f);
		GamePlayManager.Instance.GetHintHandler().ResetShuffleTimer();
		if(GamePlayManager.Instance.AllowInput())
		{
			StartShake();
			SoundManager.Instance.PlaySFX("CubeShake", 0f, 1f);
			
			GamePlayMetrics.Instance.LogShakeUsed();
		
		}
		else
		{
			GamePlayManager.Instance.GetHintHandler().QuickResetHint(1f);
		}
	}
	
	public void StartShake()
	{
		List<GravityShakeElement> shakeElements = GetShakeElements();
		
		if(shakeElements == null || shakeElements.Count <= 0)
		{
			Debug.Log("StartShake - no shake elements");
			return;
        }
		
		GravityBlockerUtils.FreezeForShake();
		
		SetState(ShakeHandler.ShakeState.SHAKING);
		
		// The same 3 seconds drive the unfreeze in Update and the black effect.
		shakeTimer = 3f;

		GravityEffectsHandler.Instance.ShowBlackEffect(shakeTimer);

		float highest = shakeElements[0].transform.position.y;
		float lowest  = shakeElements[shakeElements.Count-1].transform.position.y;

		// One sideways direction is picked per shake and passed to every element's force.
		bool negative = Random.Range(1,99) % 2 == 0;
		int directionSide = (negative == true)? 1: -1;

		int layerCounter = 0;

		for(int i = 0; i < shakeElements.Count; i++)
		{
			Vector2 force = GetRandomForce(shakeElements[i],highest,lowest,directionSide);

			// GetShakeElements gives every collectible an upward extra force. Here it is removed
			// from those above y = 0, so only collectibles at or below 0 keep it.
			if(shakeElements[i].ExtraForce.magnitude > 0.1f)
			{
				if(shakeElements[i].transform.position.y > 0.0f)
				{
		        	shakeElements[i].SetExtraForce(Vector2.zero);
				}
			}

			shakeElements[i].StartShake(layerCounter,force);

			// Layers go 0, 1, 1, 2, 2, 3: the first element is alone, then the rest pair up in
			// height order.
			if(i % 2 == 0)
			{
				layerCounter++;
			}
		}
	}
	
	Vector2 GetRandomForce(GravityShakeElement shakeElement,float highest, float lowest,int directionSide)
	{
		Vector2 elemPos = shakeElement.transform.position;
		// With highest equal to lowest every element is treated as the lowest one.
		float posRatio = (highest > lowest) ? (elemPos.y - lowest) / (highest - lowest) : 0f;

		float forceRatio = Mathf.Clamp(1.0f - posRatio,0f,1f);
		
		float x = Random.Range(forceMin.x,forceMax.x);

		int neg = directionSide;

		// Elements beyond 1.5 units above or below the origin are pushed opposite to the shake's
		// chosen direction.
		if(elemPos.y > 1.5f || elemPos.y < -1.5f)
		{
			neg *= -1;
		}
		x = x * neg;

		float y = 0;

		float max = forceMax.y;
		float min = forceMin.y;

		//larger than bounds 
		if(elemPos.y > 1.0f)
		{
			max = Mathf.Lerp(forceMin.y,forceMax.y,Mathf.Abs(1f - posRatio));
		}
		//even more negative
		if(elemPos.y < -1.0f)
		{
			min = Mathf.Lerp(forceMin.y,forceMax.y,0.8f);
		}//negative
		else if(elemPos.y < 0.0f)
		{
			min = Mathf.Lerp(forceMin.y,forceMax.y,0.5f);
		}
		
		// Lower elements get a larger upward force. With highest 4 and lowest 0, an element at 1
		// gets posRatio 0.25 and forceRatio 0.75.
		y = Mathf.Lerp(forceMin.y,forceMax.y,forceRatio);   

		return new Vector2(x,y);
	}

	public List<GravityShakeElement> GetShakeElements()
	{
		List<GravityShakeElement> elements = GravityTileUtils.GetShakeElements();
		List<GravityShakeElement> blockers = GravityBlockerUtils.GetShakeElements();
		List<GravityShakeElement> collectibles = GamePlayManager.Instance.GetCollectibleHandler().GetShakeElements();
		int extraCount = collectibles.Count;
		
		List<GravityBlocker> lvlDividers = GamePlayManager.Instance.GetBlockerHandler().GetBlockersOfType(BlockerType.LEVEL_DIVIDER);
		
		
		if(lvlDividers != null && lvlDividers.Count > 0 )
		{
			GravityBlocker lowestLvlDivider = lvlDividers[0];
			
			// This keeps the divider with the largest y. Elements below its y are then dropped
			// from all three lists.
			for(int i = 1; i < lvlDividers.Count; i++)
			{
			  	if(lowestLvlDivider.transform.position.y < lvlDividers[i].transform.position.y)
				{
					lowestLvlDivider = lvlDividers[i];
				}
			}
			
			float lowestY = lowestLvlDivider.transform.position.y;
		
			int count = elements.Count;
			for(int i = count - 1; i >= 0 ; i--)
			{
			  	if(elements[i].transform.position.y < lowestY)
				{
					elements.RemoveAt(i);
				}
			}
			count = blockers.Count;
			for(int i = count - 1; i >= 0 ; i--)
			{
			  	if(blockers[i].transform.position.y < lowestY)
				{
					blockers.RemoveAt(i);
				}
			}
			extraCount = collectibles.Count;
			//cut off collectibles
			for(int i = extraCount - 1; i >= 0 ; i--)
			{
			  	if(collectibles[i].transform.position.y < lowestY)
				{
					collectibles.RemoveAt(i);
				}
				else
				{
					collectibles[i].SetExtraForce(new Vector2(0,8000));
				}
			}
			
		}

		// Runs whether or not dividers exist, so every remaining collectible gets the upward extra
		// force.
		extraCount = collectibles.Count;
		for(int i = extraCount - 1; i >= 0 ; i--)
		{
			collectibles[i].SetExtraForce(new Vector2(0,8000));
		}
		
		elements.AddRange(blockers);
		elements.AddRange(collectibles);
		
		// Same pairwise swap as before, giving descending y order. StartShake relies on index 0
		// being the highest element.
		for(int i = 0; i < elements.Count; i++)
		{
		  	for(int j = 0; j < elements.Count; j++)
		  	{
				if(i == j) continue;
			
				GravityShakeElement current = elements[i];
				GravityShakeElement other = elements[j];
			
				if(current.transform.position.y > other.transform.position.y)
				{
					elements[i] = other;
					elements[j] = current;
				}
			}
		}
				
		return elements;
	}

	public void DisableShake()
	{
		shakeAllowed = false;
		EventBroadcaster.Instance.PostEvent(EventNames.SHAKE_DISABLED);
	}

	public void ShowTrail(Vector3 trailStart)
	{
		// The trail needs both the level unlock and the tutorial's permission. When the HUD is not
		// active, initialization fails silently and is retried on the next call.
		if(shakeAllowed && tutorialAllowsShake)
		{	
			if(!trailInitialized)
			{
				InitializeTrail();
			}
			
			if(trailInitialized)
			{
				trail.StartTrail(trailStart);
				
				SoundManager.Instance.PlaySFX("shake_trail", 0f, 1f);
			}
		}
	}
	
	public void InitializeTrail()
	{
		if(!trailInitialized)
		{	
		    Vector3 shakeWorldPos;

			GameHudScreen gameHudScreen = (GameHudScreen)ViewHandler.Instance.FindActiveView("GameHUDPanel");

			if(gameHudScreen != null)
			{
				Vector3 shakeScreenPos = gameHudScreen.GetShakeButtonPos();
				
				shakeWorldPos = CamUtils.ScreenPostionToWorld(shakeScreenPos);
				shakeWorldPos.z = -10;
			
				trail.SetTarget(shakeWorldPos);
				trailInitialized = true;
			}
		}
	}
	
	public void HideTrail()
	{
		trail.gameObject.SetActive(false);
	}

	public void ResetInitialization()
	{
		// Cleared after scrolling so the next ShowTrail recomputes the button's world position.
		trailInitialized = false;
	}
	
	public void TutorialControlShake(Parameters tutorialParams)
	{
		// A missing key leaves the shake trail allowed.
		tutorialAllowsShake = tutorialParams.GetBoolExtra("showtrail",true);
	}
}
