/*
 * Switches the results screen between its complete panel and its fail panel. Each call activates
 * one serialized GameObject and deactivates the other.
 */
using UnityEngine;

public class ResultsToggleView : MonoBehaviour
{
	#region public variables

	#endregion

	#region private variables

	[SerializeField]
	private GameObject completeView;

	[SerializeField]
	private GameObject failView;

	#endregion

	#region private/other methods

	// Use this for initialization
	void Start ()
	{
	
	}

	public void ShowCompleteView(){
		completeView.SetActive(true);
		failView.SetActive(false);
	}

	public void ShowFailView(){
		completeView.SetActive(false);
		failView.SetActive(true);
	}

	#endregion

	#region event handling

	#endregion

	#region public methods

	#endregion


}
