using UnityEngine;

/// Lets you set fire animation on and off
public class FirePortraits : MonoBehaviour
{

	/// The Fire 1 GameObject referance for booster star
	[SerializeField]
	private GameObject fire1;
	
	
	/// The Fire 2 GameObject referance for booster star
	[SerializeField]
	private GameObject fire2;
	
	
	/// The Fire 3 GameObject referance for booster star
	[SerializeField]
	private GameObject fire3;

	/// <summary>
	/// Sets the fire visible.
	/// Set the overall gameobject state to hide fire animations (they play anyway
	/// when turned off).
	/// </summary>
	/// <param name="visible">If set to <c>true</c> the fire animations will be enabled</param>
	public void SetFireVisible(bool visible)
	{
		//don't change position animations and things by turning existing GameObjects inactive 
		fire1.gameObject.SetActive(visible);
		// Only the active state changes, so animation positions are kept for when the fires are
		// shown again.
		fire2.gameObject.SetActive(visible);
		fire3.gameObject.SetActive(visible);
	}
	
	/// <summary>
	/// Sets the fire active.
	/// Fires on and off depending on the value. Set once
	/// fire is onto keep on.
	/// </summary>
	/// <param name="count">Count.</param>
	public void SetFireActive(int count)
	{
		// Each fire starts at its own threshold; a count of 0 or less starts none, and the method
		// never stops a fire.
		if(count >= 1)
		{
			fire1.animation.Play();
		}
		
		if(count >= 2)
		{
			fire2.animation.Play();
		}
		
		if(count >= 3)
		{
			fire3.animation.Play();
		}
	}
}
