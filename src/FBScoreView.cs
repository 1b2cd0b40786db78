/*
 * Shows either the occupied or the vacant child of a score slot; Reset shows the vacant one.
 */
using UnityEngine;

public class FBScoreView : MonoBehaviour {
	
	[SerializeField] GameObject occupiedUI;
	[SerializeField] GameObject vacantUI;

	public void SwitchView(bool isOccupied)
	{
		occupiedUI.SetActive(isOccupied);
		vacantUI.SetActive(!isOccupied);
	}
	
	public void Reset()
	{
		SwitchView(false);
	}

}
