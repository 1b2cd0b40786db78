/*
 * Shows a timed objective summary popup. InterpretObjectivesBundle clears the labels and icons,
 * writes the level header, and passes the shared message label and icon array to an
 * IObjectiveSummary implementation chosen by the ObjectiveType keys in the bundle. SetShowingTime
 * stores a duration and a callback, then starts a coroutine that hides the view once that time has
 * passed. Hiding shows the game HUD panel, re-enables touch input, runs the callback and posts the
 * HUD-show and intro-finished events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectiveSummaryScreen : View
{
    /// <summary>
    /// Key under which each summary receives its objective dictionary inside the Parameters bundle
    /// that InterpretObjectivesBundle builds.
    /// </summary>
    public const string OBJECTIVE_SUMMARY_DATA_KEY = "OBJECTIVE_SUMMARY_DATA_KEY";

    /// <summary>
    /// One icon array is shared by every summary kind, so HideCollectibles deactivates all of its
    /// icons before a new summary is built.
    /// </summary>
    [SerializeField] private UISprite[] collectibleIcons;
    [SerializeField] private LocalizedLabel messageLabel;
    [SerializeField] private LocalizedLabel levelLabel;

    private float showingTime;
    private Action finishedEventAction;
    /// <summary>
    /// Holds the most recently built summary; it is replaced for each matching key in
    /// InterpretObjectivesBundle.
    /// </summary>
    private IObjectiveSummary objectiveSummary;

    private void Start()
    {

    }

    private void HideCollectibles()
    {
        for (int i = 0; i < collectibleIcons.Length; i++)
        {
            collectibleIcons[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Keys are checked in a fixed order and each match builds a new summary on the same label and
    /// icons. If the bundle holds several keys, each summary draws in turn and the field keeps the
    /// last one. For example, CLEAR_IMPURITIES plus TARGET_SCORE leaves a TargetScoreSummary.
    /// </summary>
    public void InterpretObjectivesBundle(Dictionary<ObjectiveType, object> objectivesBundle)
    {
        HideCollectibles();
        levelLabel.Clear();
        messageLabel.Clear();
        levelLabel.FormatText("LEVEL_HEADER_STRING", LevelProgressionManager.Instance.GetCurrentLevel());

        if (objectivesBundle.ContainsKey(ObjectiveType.DEFEAT_BOSS))
        {
            objectiveSummary = new BossSummary();
            objectiveSummary.Initialize(messageLabel, collectibleIcons);
            // The boss summary is given a null bundle, so it reads no objective data from this
            // dictionary.
            objectiveSummary.UpdateView(null);
        }

        if (objectivesBundle.ContainsKey(ObjectiveType.CLEAR_IMPURITIES))
        {
            // The value for this key must be a Dictionary<string, object>; any other type makes
            // the cast throw InvalidCastException.
            var d = (Dictionary<string, object>)objectivesBundle[ObjectiveType.CLEAR_IMPURITIES];
            Parameters bundle = new Parameters();
            bundle.PutObjectExtra(OBJECTIVE_SUMMARY_DATA_KEY, d);
            objectiveSummary = new ImpuritySummary();
            objectiveSummary.Initialize(messageLabel, collectibleIcons);
            objectiveSummary.UpdateView(bundle);
        }

        if (objectivesBundle.ContainsKey(ObjectiveType.REMOVE_DISEASE))
        {
            var d = (Dictionary<string, object>)objectivesBundle[ObjectiveType.REMOVE_DISEASE];
            Parameters bundle = new Parameters();
            bundle.PutObjectExtra(OBJECTIVE_SUMMARY_DATA_KEY, d);
            // REMOVE_DISEASE is shown with the same ImpuritySummary as CLEAR_IMPURITIES and
            // differs only in which dictionary it is given.
            objectiveSummary = new ImpuritySummary();
            objectiveSummary.Initialize(messageLabel, collectibleIcons);
            objectiveSummary.UpdateView(bundle);
        }

        if (objectivesBundle.ContainsKey(ObjectiveType.DESTROY_BLOCKER))
        {
            var d = (Dictionary<string, object>)objectivesBundle[ObjectiveType.DESTROY_BLOCKER];
            Parameters bundle = new Parameters();
            bundle.PutObjectExtra(OBJECTIVE_SUMMARY_DATA_KEY, d);
            objectiveSummary = new DestroySummary();
            objectiveSummary.Initialize(messageLabel, collectibleIcons);
            objectiveSummary.UpdateView(bundle);
        }

        if (objectivesBundle.ContainsKey(ObjectiveType.COLLECT_CUBES))
        {
            var d = (Dictionary<string, object>)objectivesBundle[ObjectiveType.COLLECT_CUBES];
            Parameters bundle = new Parameters();
            bundle.PutObjectExtra(OBJECTIVE_SUMMARY_DATA_KEY, d);
            objectiveSummary = new CollectCubeSummary();
            objectiveSummary.Initialize(messageLabel, collectibleIcons);
            objectiveSummary.UpdateView(bundle);
        }

        if (objectivesBundle.ContainsKey(ObjectiveType.COLLECT_OBJECTS))
        {
            var d = (Dictionary<string, object>)objectivesBundle[ObjectiveType.COLLECT_OBJECTS];
            Parameters bundle = new Parameters();
            bundle.PutObjectExtra(OBJECTIVE_SUMMARY_DATA_KEY, d);
            objectiveSummary = new CollectObjectSummary();
            objectiveSummary.Initialize(messageLabel, collectibleIcons);
            objectiveSummary.UpdateView(bundle);
        }

        if (objectivesBundle.ContainsKey(ObjectiveType.TARGET_SCORE))
        {
            var d = (Dictionary<string, object>)objectivesBundle[ObjectiveType.TARGET_SCORE];
            Parameters bundle = new Parameters();
            bundle.PutObjectExtra(OBJECTIVE_SUMMARY_DATA_KEY, d);
            objectiveSummary = new TargetScoreSummary();
            objectiveSummary.Initialize(messageLabel, collectibleIcons);
            objectiveSummary.UpdateView(bundle);
        }
    }

    /// <summary>
    /// This call is what makes the view close itself. Each call starts another coroutine, so
    /// calling it twice schedules two Hide calls.
    /// </summary>
    public void SetShowingTime(float showingTime, Action finishedEventAction)
    {
        this.showingTime = showingTime;
        this.finishedEventAction = finishedEventAction;
        DefineTimedBehavior();
    }

    /// <summary>
    /// The back button is ignored, and with SetCancelable(false) the view closes through its timer
    /// or a direct Hide call.
    /// </summary>
    public override void OnBackButtonPressed()
    {
    }

    public override void OnShowEvent()
    {
        base.OnShowEvent();
        SetCancelable(false);
        SoundManager.Instance.PlaySFX("objective_in", 0.75f, 1f);
    }

    public override void OnHideEvent()
    {
        base.OnHideEvent();
        ViewHandler.Instance.Show("GameHUDPanel");
        GameInput.AllowTouch = true;
        EventBroadcaster.Instance.PostEvent(EventNames.UI_ON_ENABLE_GAMEHUD_OPTIONS);

        // The callback is optional. It runs after touch and the HUD options are restored, and
        // before GAME_HUD_SHOW and INGAME_INTRO_FINISHED are posted.
        if (finishedEventAction != null)
        {
            finishedEventAction();
        }

        EventBroadcaster.Instance.PostEvent(EventNames.GAME_HUD_SHOW);
        EventBroadcaster.Instance.PostEvent(EventNames.INGAME_INTRO_FINISHED);
    }

    public override void Hide()
    {
        base.Hide();
        SoundManager.Instance.PlaySFX("popup_out", 0f, 1f);
    }

    private void DefineTimedBehavior()
    {
        StartCoroutine(ShowForFixedSeconds());
    }

    private IEnumerator ShowForFixedSeconds()
    {
        // WaitForSeconds counts scaled time, so the wait does not advance while Time.timeScale is
        // zero.
        yield return new WaitForSeconds(showingTime);
        Hide();
    }
}
