/*
 * Plays the loader enter and exit sounds through the shared SoundManager, and switches a
 * serialized loading-animation object on or off; each public method does one of these.
 */
using UnityEngine;

public class DNCMiniLoader : MonoBehaviour
{
    [SerializeField]
    private GameObject loadingAnimationAsset;
    
    public void LoaderIn()
    {
        SoundManager.Instance.PlaySFX("loader_in", 0, 1f);
    }

    public void LoaderOut()
    {
        SoundManager.Instance.PlaySFX("loader_out", 0f, 1f);
    }

    public void ShowLoadingAnimation()
    {
        loadingAnimationAsset.SetActive(true);
    }

    public void HideLoadingAnimation()
    {
        loadingAnimationAsset.SetActive(false);
    }
}
