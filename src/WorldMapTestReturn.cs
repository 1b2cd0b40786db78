/*
 * Reloads the world map scene on a button click. Ten seconds after start, it shows the total load
 * time to three decimals.
 */
using UnityEngine;
using System.Collections;

public class WorldMapTestReturn : MonoBehaviour {
	[SerializeField] private UILabel loadTimeLabel;
	
	void Start() { 
		StartCoroutine(UpdateLoadTime());
	}

	public void OnReturnToWorldMapClicked() {
		LoadingManager.LoadScene("LevelWorldMap");
	}

	public IEnumerator UpdateLoadTime() {
		yield return new WaitForSeconds(10);
		
		loadTimeLabel.text = "Total Load Time: " + string.Format("{0:0.000}", LoadProfile.Instance.GetTotalLoadTime());
	}
}
