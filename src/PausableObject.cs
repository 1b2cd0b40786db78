/*
 * Base for pausable components: Pause and UnPause set the flag exposed by IsPaused, and overrides
 * can add behaviour on top.
 */
using UnityEngine;

public abstract class PausableObject : MonoBehaviour {

    #region MEMBERS

    bool isPaused = false;
    #endregion


    #region PROPERTIES
    public bool IsPaused
    {
        get { return isPaused; }
    }

    #endregion

    public virtual void Pause()
    {
        isPaused = true;
    }

    public virtual void UnPause()
    {
        isPaused = false;
    }
}
