/*
 * Runs the in-game shake booster button as a three-state machine. While CHARGING, cube-clear
 * broadcasts add cleared counts to the RotatingCharger, and a full charge switches to ACTIVE with
 * the active icon colour. A click while ACTIVE and clickable posts the shake event and restarts
 * charging with a larger maximum. Setup arrives through broadcast events registered in Awake, and
 * a disable event halts charging, clicks and the full-charge pulse.
 */
using UnityEngine;


public class ShakeBoosterButton : PurchaseButton
{
	public enum ShakeButtonState
	{
		LOCKED,
		CHARGING,
		ACTIVE
	}
	
	
	[SerializeField]
	private RotatingCharger charger;
	[SerializeField]
	private UISprite icon;
	[SerializeField]
	private Color inactiveColor;
	[SerializeField]
	private Color activeColor;
	
	
	private ShakeButtonState state;
	
	/// <summary>
	/// Charger maximum used only in Awake; an unlocked Initialize replaces it with the
	/// SHAKE_CHARGE_AMOUNT game constant.
	/// </summary>
	[SerializeField]
	private int chargeValue = 20;
	
	/// <summary>
	/// Set by tutorial events, falling back to false when the flag is missing; while false an
	/// ACTIVE button ignores clicks.
	/// </summary>
	private bool clickable = true;
	
	/// <summary>
	/// DisableShake clears this and nothing here sets it back.
	/// </summary>
	private bool shakeAllowed = true;
	
	private void Awake()
	{
		EventBroadcaster.Instance.AddObserver(EventNames.SHAKE_CUBE_COLLECT_UPDATE, SetCubesCharging);
		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_SETBOOSTERCLICKABLE, SetButtonClickable);
		EventBroadcaster.Instance.AddObserver(EventNames.SHAKE_INITIALIZE, Initialize);
		EventBroadcaster.Instance.AddObserver(EventNames.SHAKE_INITIALIZE_TUTORIAL, InitializeTutorial);
		EventBroadcaster.Instance.AddObserver(EventNames.SHAKE_DISABLED, DisableShake);
		
		charger.ResetCharger(chargeValue);
		
		SetShakeState(ShakeButtonState.LOCKED);
	}
	
	/// OnDestroy is called when the MonoBehaviour will be destroyed.
	private void OnDestroy()
	{
		EventBroadcaster.Instance.RemoveObserver(EventNames.SHAKE_CUBE_COLLECT_UPDATE);
		EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_SETBOOSTERCLICKABLE);
		EventBroadcaster.Instance.RemoveObserver(EventNames.SHAKE_INITIALIZE);
		EventBroadcaster.Instance.RemoveObserver(EventNames.SHAKE_INITIALIZE_TUTORIAL);
		EventBroadcaster.Instance.RemoveObserver(EventNames.SHAKE_DISABLED);
	}
	
	public void Initialize(Parameters shakeParams)
	{
		// Missing extras fall back to locked, lock level 1 and price 1.
		bool locked = shakeParams.GetBoolExtra("lockStatus", true);
		int lockLevel = shakeParams.GetIntExtra("lockLevel", 1);
		int shakePrice = shakeParams.GetIntExtra("shakePrice", 1);
		
		Text = lockLevel.ToString();
		Locked = locked;
		Price = shakePrice;
		
		if (locked)
		{
			SetShakeState(ShakeButtonState.LOCKED);
		}
		else
		{
			int maxCharge = GameConstants.Instance.Get<int>("SHAKE_CHARGE_AMOUNT");
			// ResetCharger zeroes the charge under the new maximum before charging starts.
			charger.ResetCharger(maxCharge);
			SetShakeState(ShakeButtonState.CHARGING);
		}
		
		UIButton button = GetComponent<UIButton>();
		
		if (button != null)
		{
			button.isEnabled = !locked;
		}
	}
	
	public void InitializeTutorial(Parameters shakeParams)
	{
		Locked = false;
		
		int max = shakeParams.GetIntExtra("chargeMax", 10);
		bool reset = shakeParams.GetBoolExtra("reset", true);
		
		if (reset)
		{
			charger.ResetCharger(max);
			SetShakeState(ShakeButtonState.CHARGING);
		}
		else
		{
			// Keeps the charged fraction, so 5 of 10 becomes 10 of 20; the state is left as it
			// was.
			charger.SetMaxValue(max);
		}

		UIButton button = GetComponent<UIButton>();
		
		if (button != null)
		{
			button.isEnabled = true;
		}
	}
	
	public void SetButtonClickable(Parameters buttonParams)
	{
		clickable = buttonParams.GetBoolExtra("clickable", false);
	}
	
	public void OnShakeClicked()
	{
		if (!GamePlayManager.Instance.AllowInput())
		{
			return;
		}
		
		if (!shakeAllowed)
		{
			return;
		}
		
		if (clickable && state == ShakeButtonState.ACTIVE)
		{
			EventBroadcaster.Instance.PostEvent(EventNames.INGAME_SHAKE_BUTTON_CLICKED);
			
			float shakeChargeMultiplier = GameConstants.Instance.Get<float>("SHAKE_CHARGE_MULTIPLIER");
			// With max 20 and multiplier 1.5 the charger restarts at 0 of 30, so each use needs
			// more cubes.
			charger.ResetCharger(charger.MaxChargeValue * shakeChargeMultiplier);  // reset charge with increased max
			SetShakeState(ShakeButtonState.CHARGING);
			GravityAnalytics.Instance.AddData(GravityAnalyticsKeys.SHAKE_USE_COUNTER, 1);
		}
	}
	
	public void SetCubesCharging(Parameters cubesParams)
	{
		if (!shakeAllowed)
		{
			return;
		}
		
		// POST that cubes has been cleared, params are number of cleared cubes
		if (state == ShakeButtonState.CHARGING)
		{
			int cubesCleared = cubesParams.GetIntExtra("cubes", 0);
			
			// AddValue caps at the maximum and ignores input once full: 18 of 20 plus 5 cubes
			// gives 20, and the extra 3 are lost.
			charger.AddValue(cubesCleared);
			
			if (charger.ChargeComplete)
			{
				SetShakeState(ShakeButtonState.ACTIVE);
			}
		}
	}
	
	
	public void SetShakeState(ShakeButtonState newState)
	{
		state = newState;
		
		if (newState == ShakeButtonState.ACTIVE)
		{
			icon.color = activeColor;
		}
		else
		{
			icon.color = inactiveColor;
		}
	}
	
	/// <summary>
	/// Reached by SendMessageUpwards when the charger's fill rotation ends full, then re-armed by
	/// the CountdownTimer every 4 seconds until the charge is reset or shake is disabled.
	/// </summary>
	public void ChargerFilled()
	{
		if (!shakeAllowed)
		{
			return;
		}
		
		if (charger.ChargeComplete)
		{
			Animation anim = GetComponent<Animation>();
			
			if (anim != null)
			{
				anim.Play();
			}
			
			CountdownTimer anotherTimer = GetComponent<CountdownTimer>();
			if (anotherTimer != null)
			{
				anotherTimer.SetupTimer(4f);
				anotherTimer.onTimerEnded = ChargerFilled;
				anotherTimer.StartTimer();
				
				SoundManager.Instance.PlaySFX("shake_full", 0f, 1f);
			}
		}
	}
	
	public void DisableShake()
	{
		shakeAllowed = false;
		icon.color = inactiveColor;
		Animation anim = GetComponent<Animation>();

		if (anim != null)
		{
			anim.Stop();
		}
		
		// Clears the charger's callbacks so a running fill tween no longer sends ChargerFilled.
		charger.Disable();
	}
}
