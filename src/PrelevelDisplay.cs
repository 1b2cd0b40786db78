/*
 * Runs a pre-level mascot intro: StartMascot plays the entrance, AnimationEntranceFinished
 * switches the mascot to idle, shows the first text and reports EntryFinished upward, NextAction
 * steps through localized texts, and ExitMascot plays the exit clips.
 */
using UnityEngine;
using LandaRen;

public class PrelevelDisplay : MonoBehaviour
{
    [SerializeField] private Animation displayAnimation;
    [SerializeField] private GameObject textObject;
    [SerializeField] private string jumpOutClipname;
    [SerializeField] private MascotElement mascot;
    [SerializeField] private BubbleElement textBubble = null;

    Vector3 textScale;
    bool textScaleSet;    
    int textCounter = 1;
    /// <summary>
    /// Used in text keys until SetLevel overrides it.
    /// </summary>
    private int level = 29;

	// Use this for initialization
	void Awake ()
    {
        
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void SetLevel(int newLevel)
    {
        level = newLevel;
    }

    public void StartMascot()
    {
        textCounter = 1;
        displayAnimation.Play();
    }

    public void ExitMascot()
    {
        mascot.PlayExit();
        displayAnimation.Play(jumpOutClipname);
        textBubble.Hide();
    }

    public void NextAction()
    {
        IncrementText();
    }

    public void IncrementText()
    {
        textCounter++;
        SetText(textCounter);
    }

    public void SetText(int textIndex)
    {
        if (textObject != null)
        {
            // The key reads TUTORIAL_PRELEVEL_29_1 for the default level and first text; a lookup
            // that returns the key itself counts as missing and shows empty text, and nothing
            // happens without a textObject.
            string text = "TUTORIAL_PRELEVEL_" + level + "_" + textIndex;
            string content = Localization.Get(text);
            if (text == content)
            {
                content = string.Empty;
            }

            SetText(content);
        }
    }

    public void SetText(string newText)
    {
        // Text appears only when the parent has a TutorialText child with a GravitySpriteText; the
        // old children of textObject are destroyed first.
        Transform header = transform.parent.FindChild("TutorialText");
        if (header != null)
        {
            GravitySpriteText spriteText = header.gameObject.GetComponent<GravitySpriteText>();
            if (spriteText != null)
            {
                GravityUtils.DestroyActiveChildren(textObject);
                textBubble.SetText(newText, spriteText);
            }
        }
    }

    public void AnimationEntranceFinished()
    {
        mascot.PlayIdle();
        SetText(textCounter);
        gameObject.SendMessageUpwards("EntryFinished");
    }

    public void AnimationExitFinished()
    {
        gameObject.SendMessageUpwards("ExitFinished");
    }
}
