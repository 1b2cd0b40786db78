/*
 * Mirrors a GravityBlocker's hit points into an optional GravityHealthBar. Start sets the maximum
 * and current values, BossDamaged refreshes the current value, and HideBars turns the bar off.
 */
using UnityEngine;

public class BossHealthBar : MonoBehaviour 
{
	[SerializeField] private GravityHealthBar gravityHealthBar;
	[SerializeField] private GravityBlocker gravityBlocker;

	private float maxHealth;

	void Start()
	{
		maxHealth = gravityBlocker.HitPoints;

		if(gravityHealthBar != null)
		{
			gravityHealthBar.MaxValue = gravityBlocker.HitPoints;
			gravityHealthBar.Value = gravityBlocker.HitPoints;
		}
	}

	private float NormalizeValue(float amount)
	{
		// Works out the share of maxHealth, for example 30 of 120 gives 0.25.
		amount = ((amount*100)/maxHealth)*0.01f;
		return amount;
	}

	void BossDamaged()
	{
		if(gravityHealthBar != null)
		{
			gravityHealthBar.Value = gravityBlocker.HitPoints;
		}
	}

	public void HideBars()
	{
		if(gravityHealthBar != null)
		{
			gravityHealthBar.gameObject.SetActive(false);
		}
	}


}
