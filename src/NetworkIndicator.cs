/*
 * Shows a network status icon from three fixed slots in spriteInstance: slot 0 is shown at reset,
 * slot 1 on failure and slot 2 on success, so the list needs at least three entries. ChangeStatus
 * swaps slot 0 for the result icon, waits hideDelay seconds, then plays that icon's TweenScale in
 * reverse. When the tween finishes, HideCallback resets every tween and icon and hides the
 * container.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkIndicator : MonoBehaviour
{

    [SerializeField]
    private GameObject iconContainer;	
	[SerializeField]
	private List<GameObject> spriteInstance;	
	[SerializeField]
	private int hideDelay = 3;
    private List<TweenScale> iconTweenScale = new List<TweenScale>();
    
	void Start () {
        // Caches the tweens in list order so that ResetAll can rewind them all.
        for (int i = 0; i < spriteInstance.Count; i++)
        {
            iconTweenScale.Add(spriteInstance[i].GetComponent<TweenScale>());
        }
	}
	
    public void ChangeStatus(bool success)
    {

        spriteInstance[0].SetActive(false);
        if(!success)
        {
            spriteInstance[1].SetActive(true);
        }
        else
        {
            spriteInstance[2].SetActive(true);
        }
        // Takes the first active sprite in the list, which after the swap above is the result
        // icon.
        var tween = spriteInstance.Find(m => m.gameObject.activeSelf == true).GetComponent<TweenScale>();
       
        StartCoroutine(ReverseAnimation(tween));
    }

    IEnumerator ReverseAnimation(TweenScale tween)
    {
       yield return new WaitForSeconds(hideDelay);

        // The finish callback is set before PlayReverse so that it fires when the reverse play
        // ends.
        tween.SetOnFinished(HideCallback);
        tween.PlayReverse();
    }


    public void IndicatorActive()
    {
        iconContainer.SetActive(true);
    }
    public void HideCallback()
    {
        ResetAll();
        iconContainer.SetActive(false);
    }

    void ResetAll()
    {
        foreach (var m in iconTweenScale)
        {
            m.ResetToBeginning();
        }
        spriteInstance[0].SetActive(true);
        spriteInstance[1].SetActive(false);
        spriteInstance[2].SetActive(false);
    }


}
