/*
 * Plays one clip on this object's AudioSource and hands the object back to SoundManager's store
 * when it is done or when no clip is given. Non-looping clips are stored after a timer; looping
 * ones survive scene loads until Stop destroys them.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class SoundInstanceManager : MonoBehaviour
{
    public void Play(AudioClip audioClip, bool loop, float delay, float pitch)
    {
        if(audioClip == null)
        {
            SoundManager.Instance.StoreAudioObject(gameObject);
            return;
        }

        // A source flagged to ignore listener volume that already holds this clip is left as it is
        // rather than restarted.
        if(gameObject.audio.ignoreListenerVolume && gameObject.audio.clip == audioClip)
        {
            return;
        }
    
        gameObject.audio.playOnAwake = false;
        gameObject.audio.pitch = pitch;
        gameObject.audio.clip = audioClip;
        gameObject.audio.loop = loop;
        gameObject.audio.PlayDelayed(delay);

        if(delay >= 0 && !loop)
        {
            // Waits twice the delay plus clip length before storing, e.g. a 0.5 s delay and a 2 s
            // clip give (0.5 + 2) * 2 = 5 s.
            StartCoroutine(StoreDelay((delay + audioClip.length) * 2));
        }
        else if(loop)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    public void Stop()
    {
        gameObject.audio.Stop();

        if (gameObject.audio.loop)
        {
            Destroy(gameObject);
        }
    }

    private IEnumerator StoreDelay(float duration)
    {
        yield return new WaitForSeconds(duration);
       
        SoundManager.Instance.StoreAudioObject(gameObject);
    }
}
