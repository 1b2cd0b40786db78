/*
 * Shows either the unlocked or the locked object, plus a label only while locked. Setting Locked
 * reapplies this at once, Awake applies the serialized starting state, and Text reads and writes
 * the locked label.
 */
using UnityEngine;

public class LockableButton : MonoBehaviour
{
    [SerializeField]
    private GameObject unlockedObject;

    [SerializeField]
    private GameObject lockedObject;

    [SerializeField]
    private UILabel lockedLabel;

    [SerializeField]
    private bool locked = true;

    public bool Locked 
    {
        get 
        {
            return locked; 
        }

        set {
            locked = value;
            UpdateLockStatus();
        }
    }

    public string Text 
    {
        get 
        {
            return lockedLabel.text;
        }
        
        set {
            lockedLabel.text = value;
        }
    }

	public void Awake() {
		UpdateLockStatus();
	}

    public void UpdateLockStatus()
    {
        unlockedObject.SetActive(!locked);
        lockedObject.SetActive(locked);
        lockedLabel.gameObject.SetActive(locked);
    }
}
