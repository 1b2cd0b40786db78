/*
 * Drives a tutorial panel that slides in from the top or bottom of the screen, shows scrolling
 * text and plays a mascot animation once it has arrived. A four-value state field gates Show and
 * Hide, and the mover's onStopped callback advances ENTERING to IDLE and LEAVING to HIDDEN.
 * SetText is the main entry point: null or empty text ends the scroller and hides the panel, while
 * new text first shows a hidden panel and then hands the text to the scroller. The skip button
 * posts a broadcast event, and a separate event hides it; that observer is added in Start and
 * removed in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TutorialPanel : MonoBehaviour
{
    public const string SOURCE = "Prefabs/Tutorials/ngui_tutorial/TutorialPanel";

    enum TutPanelState { HIDDEN, ENTERING, IDLE, LEAVING }

    [SerializeField]
    GravityTweenMover mover;
    [SerializeField]
    GravityTweenScaler textscaler;
    [SerializeField]
    UIWidget anchorBottom;
    [SerializeField]
    UIWidget anchorTop;
    [SerializeField]
    UIWidget bgWidget;
    [SerializeField]
    Animation mascotAnimation;
    [SerializeField]
    UIButton skipbutton;
    [SerializeField]
    TutorialTextScroller textScroller;

    /// <summary>
    /// Starts as HIDDEN, the enum's first value and the field's default.
    /// </summary>
    TutPanelState state;

    bool changeTextAtHide = false;
    bool atBottom = true;
    /// <summary>
    /// Incremented on each Show from HIDDEN and sent as "count" with TUTORIAL_PANELSHOWN.
    /// </summary>
    int shownCounter = 0;

    string nextText = string.Empty;

    Action mascotEnterAction;


    public static TutorialPanel Create()
    {
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(SOURCE));

        if (go != null)
        {
            // Prefers IngameUIRoot and falls back to UIRoot; the panel goes under UIBase only if
            // that child exists.
            GameObject parent = GameObject.Find("IngameUIRoot");
            if (parent == null)
            {
                parent = GameObject.Find("UIRoot");
            }
            if (parent != null)
            {
                Transform uibase = parent.transform.FindChild("UIBase");
                if (uibase != null)
                {
                    go.transform.parent = uibase;

                    // Assigning transform.parent keeps the world transform, so local scale and
                    // position are reset to sit at UIBase's origin.
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                }
            }
            return go.GetComponent<TutorialPanel>();
        }

        Debug.Log("Ttutorial panel create - FAILED");

        return null;
    }

    void Start()
    {
        EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_HIDE_SKIP, HideSkip);
    }

    void OnDestroy()
    {
        EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_HIDE_SKIP);
    }

    public Transform GetMascotTransform()
    {
        return mascotAnimation.transform;
    }

    void Update()
    {
        // Up shows the panel at the top and Down at the bottom; if the panel is not hidden, either
        // key leads to Hide through Show.
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            Show(false);
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            Show();
        }
    }

    public void Show(bool showAtBottom = true)
    {
        // Acts as a toggle: from any other state it calls Hide, which only acts in IDLE, so calls
        // made while ENTERING or LEAVING do nothing.
        if (state == TutPanelState.HIDDEN)
        {
            if (showAtBottom)
            {
                ShowBottom();
            }
            else
            {
                ShowTop();
            }
            shownCounter++;
            state = TutPanelState.ENTERING;

            // The mascot stays hidden during the slide and is re-enabled in OnStopped.
            mascotAnimation.gameObject.SetActive(false);



        }
        else
        {
            Hide();
        }
    }

    public float GetHeight()
    {
        // Height in the parent's space: a widget height of 200 with a parent y scale of 0.5 gives
        // 100.
        return bgWidget.height * bgWidget.transform.parent.localScale.y;
    }

    void ShowTop()
    {
        Vector3 pos = anchorTop.transform.localPosition;
        float height = GetHeight();

        // Enters from one height above the top anchor and stops one height below it.
        Vector3 outFromBottom = pos;
        outFromBottom.y += height;
        Vector3 inPos = pos;
        inPos.y -= height;

        mover.transform.localPosition = outFromBottom;
        mover.onStopped = OnStopped;
        mover.StartMoving(outFromBottom, inPos);

        atBottom = false;
    }

    public void ShowBottom()
    {
        Vector3 pos = anchorBottom.transform.localPosition;
        float height = GetHeight();

        Vector3 outBelow = pos;
        outBelow.y -= height;
        Vector3 inPos = pos;
        // Stops only half a height above the bottom anchor: with the anchor at y -300 and a height
        // of 100, the panel moves from -400 to -250.
        inPos.y += height / 2f;

        mover.transform.localPosition = outBelow;
        mover.onStopped = OnStopped;
        mover.StartMoving(outBelow, inPos);

        atBottom = true;
    }


    public void Hide()
    {
        if (state == TutPanelState.IDLE)
        {
            Vector3 posTo;
            // Leaves toward the side it entered from, using the same off-screen offset as the
            // matching Show.
            if (atBottom)
            {
                posTo = anchorBottom.transform.localPosition;
                posTo.y -= GetHeight();
            }
            else
            {
                posTo = anchorTop.transform.localPosition;
                posTo.y += GetHeight();
            }

            mover.onStopped = OnStopped;
            // Starts from the current position, so the exit begins wherever the panel stopped.
            mover.StartMoving(mover.transform.localPosition, posTo);
            state = TutPanelState.LEAVING;
            mascotAnimation.Play("tw_exit");


        }
    }

    public void OnStopped()
    {
        if (state == TutPanelState.ENTERING)
        {
            state = TutPanelState.IDLE;
            mascotAnimation.gameObject.SetActive(true);
            mascotAnimation.Play("tw_enter");
            Parameters param = new Parameters();
            param.PutExtra("count", shownCounter);
            EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_PANELSHOWN, param);
        }
        else if (state == TutPanelState.LEAVING)
        {
            state = TutPanelState.HIDDEN;

            if (changeTextAtHide)
            {
                SetText(nextText);
            }
        }
    }

    public void AssignMascotAction(Action action)
    {
        mascotEnterAction = action;
    }

    /// <summary>
    /// The assigned action runs at most once and is cleared after it runs.
    /// </summary>
    public void OnMascotEnter()
    {
        if (mascotEnterAction != null)
        {
            mascotEnterAction();

            mascotEnterAction = null;
        }
    }

    public void SetTutorialOnBottom(bool useButtonPosition)
    {
        // Only sets the side used by later Show calls from SetText and by Hide; it does not move
        // the panel.
        atBottom = useButtonPosition;
    }


    public void SetText(string text)
    {
        // Identical text returns early, so the scroller is not restarted.
        if (text == textScroller.Text)
        {
            return;
        }

        if (string.IsNullOrEmpty(text) || text == string.Empty)
        {
            textScroller.End();
            Hide();

            return;
        }


        if (state == TutPanelState.HIDDEN)
        {
            // Uses the stored side, so SetTutorialOnBottom chooses where the panel appears.
            Show(atBottom);
        }

        textScroller.ShowText(text);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public void Activate()
    {
        gameObject.SetActive(true);
        // Re-enables the skip button, which SkipClicked disables to stop repeated skip events.
        skipbutton.isEnabled = true;
    }

    public void SkipClicked()
    {
        Debug.Log("SkipClicked");
        EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_SKIPCLICKED);
        skipbutton.isEnabled = false;
    }

    public void HideSkip()
    {
        skipbutton.gameObject.SetActive(false);
    }
}
