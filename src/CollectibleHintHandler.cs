/*
 * Shows arrow markers over the level's target collectibles after a configured time passes with no
 * score change. On collection levels, Start reads the objective's collectible types and subscribes
 * to game events. The in-game start event arms a CountdownTimer, and when it expires ShowHint
 * places an arrow on each matching live collectible and restarts the timer. Update removes the
 * arrows after two seconds of unpaused display. Pause events stop and resume both the timer and
 * the arrow animations.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectibleHintHandler : MonoBehaviour
{
    [Header ("Hint time is used is from OBSTACLE_HINT_TIME in game constants config")]
    [SerializeField]
    private GravityCollectibleHandler collectibleHandler;

    /// <summary>
    /// Found in StartHint and null until the in-game start event, so Reset, Pause and UnPause skip
    /// their timer work before then.
    /// </summary>
    private CountdownTimer timer;
    /// <summary>
    /// Seconds the current arrows have been shown, counted only while unpaused.
    /// </summary>
    private float resetTimer;
    
    private bool isShowHint;
    private bool isPause;

    private List<CollectibleType> collectibleTypeList = new List<CollectibleType>();
    private List<GameObject> arrowList = new List<GameObject>();
    private string prefabLocation = "Prefabs/Collectibles";
    private string prefabName = "arrow";

    void Start()
    {
        int currLevel = LevelProgressionManager.Instance.GetCurrentLevel();
        bool isCollectionLevel = LevelDataHolder.Instance.HasCollectObjectsObjective(currLevel);

        // On any other level nothing is subscribed, so no hint ever appears.
        if(isCollectionLevel)
        {
            ProcessObjectives(currLevel);

            EventBroadcaster.Instance.AddObserver (EventNames.ON_INGAME_START, StartHint);
            EventBroadcaster.Instance.AddObserver(EventNames.ON_PAUSESTATE_STOPPED, UnPause);
            EventBroadcaster.Instance.AddObserver(EventNames.ON_PAUSESTATE_START, Pause);
            // Each score update restarts the countdown.
            EventBroadcaster.Instance.AddObserver (EventNames.ON_UPDATE_SCORE, Reset);
        }
    }

    void Update()
    {
        if(isShowHint && !isPause)
        {
            resetTimer+=Time.deltaTime;
        }

        // Example: once arrows have been shown for 2 unpaused seconds, they are removed and the
        // counter starts again from zero.
        if(resetTimer >= 2f)
        {
            isShowHint = false; 
            resetTimer = 0;
            ClearHint();
        }
    }

    /// <summary>
    /// Gets the collectible type data.
    /// </summary>
    /// <param name="currLevel">Curr level.</param>
    private void ProcessObjectives(int currLevel)
    {
        collectibleTypeList.Clear();

        GravityCore.GravitySimpleLevelData levelData = LevelDataHolder.Instance.GetLevelData(currLevel);
        // Only objective type 4 carries objectiveCollectType, and each entry is a numeric string
        // cast to CollectibleType. int.Parse throws a FormatException on any other text.
        if(levelData != null && levelData.GetObjectiveType() == 4)
        {
            for(int i = 0; i < levelData.objectiveCollectType.Length; i++)
            {
                collectibleTypeList.Add((CollectibleType)int.Parse(levelData.objectiveCollectType[i]));
            }
        }
        else
        {
            Debug.LogError("No collectibles data found : "+currLevel);
        }
    }

    void OnDestroy ()
    {
        //Remove any subscription in destroy.
        EventBroadcaster.Instance.RemoveActionAtObserver (EventNames.ON_INGAME_START, StartHint);
        EventBroadcaster.Instance.RemoveActionAtObserver (EventNames.ON_PAUSESTATE_START, Pause);
        EventBroadcaster.Instance.RemoveActionAtObserver (EventNames.ON_PAUSESTATE_STOPPED, UnPause);
        EventBroadcaster.Instance.RemoveActionAtObserver (EventNames.ON_UPDATE_SCORE, Reset);
    }

    /// <summary>
    /// Start Hint.
    /// </summary>
    private void StartHint () {
        timer = GetComponent<CountdownTimer>();
        // The wait comes from the COLLECTIBLE_HINT_TIME game constant.
        timer.SetupTimer (GameConstants.Instance.Get<float> ("COLLECTIBLE_HINT_TIME"));
        timer.StartTimer();
        timer.onTimerEnded = ShowHint;
    }

    /// <summary>
    /// Show Effect.
    /// </summary>
    private void ShowHint () {
        
        // Only collectibles that still exist, are not flagged Destroyed and match an objective
        // type get an arrow.
        List<GameObject> collectibleList = new List<GameObject>();
        arrowList.Clear();

        List<GravityCollectible> list = collectibleHandler.GetCollectibles();
        if (list != null && list.Count > 0) {
            foreach (GravityCollectible c in list) {
                if(c == null || c.gameObject == null || c.Destroyed) {
                    
                } else if (collectibleTypeList.Contains(c.Type)) {
                    collectibleList.Add(c.gameObject);
                }
            }
        }

        if (collectibleList.Count > 0) {

            foreach (GameObject o in collectibleList) {

                // The arrow is placed at the collectible's world position and then parented under
                // the collectible handler.
                var p = Resources.Load (prefabLocation + "/" + prefabName);
                GameObject instance = Instantiate (p) as GameObject;
                instance.transform.localPosition = o.transform.position;
                instance.transform.localRotation = Quaternion.Euler (Vector3.zero);
                instance.transform.parent = collectibleHandler.transform;
                instance.animation.Play();
                arrowList.Add(instance);
            }

            // Set only when at least one arrow exists, so the two-second clear and the animation
            // freezing apply only then.
            isShowHint = true;
        }

        // Restarting here makes hints repeat. With a 5 second hint time and no scoring, arrows
        // appear at 5 s, vanish at 7 s and reappear at 10 s.
        if (timer != null) {
            timer.StartTimer ();
        }
    }

    /// <summary>
    /// Clear Hint.
    /// </summary>
    private void ClearHint() {
        foreach (GameObject o in arrowList) {
            // DestroyImmediate removes the arrows within this frame, while ForceClearHint uses the
            // deferred Destroy and also resets the display state.
            DestroyImmediate (o);
        } 

        arrowList.Clear();
    }

    /// <summary>
    /// Clear Hint.
    /// </summary>
    private void ForceClearHint()
    {
        isShowHint = false; 
        resetTimer = 0;

        foreach (GameObject o in arrowList) {
            Destroy (o);
        }
        
        arrowList.Clear();
    }

    /// <summary>
    /// Reset Effect.
    /// </summary>
    public void Reset () {
        if (timer != null) {
            isPause = false;
            timer.StartTimer();
        }
    }

    /// <summary>
    /// Pause Timer, not instantiating hint prefab.
    /// </summary>
    public void Pause () {
        if (timer != null) {
            isPause = true;
            timer.StopTimer ();
        }

        if (arrowList.Count > 0 && isShowHint) {
            foreach (GameObject o in arrowList) {
                // Freezing the clip keeps the arrows visible but still while the game is paused.
                o.animation["arrowAnimation"].speed = 0f;
            }
        }
    }

    /// <summary>
    /// Unpause Timer.
    /// </summary>
    public void UnPause () {
        if (timer != null) {
            isPause = false;
            timer.ResumeTimer ();
        }

        if (arrowList.Count > 0 && isShowHint) {
            foreach (GameObject o in arrowList) {
                o.animation["arrowAnimation"].speed = 1f;
            }
        }
    }

    /// <summary>
    /// Stop Timer.
    /// </summary>
    public void Stop () {
        // Order matters: Reset restarts the timer and clears isPause, then Pause stops the timer
        // and sets isPause again. The handler ends with no arrows and a stopped countdown until
        // UnPause or Reset.
        Reset();
        Pause();
        ForceClearHint();
    }

    /// <summary>
    /// Resets the values to defaults.
    /// </summary>
    public void ForceReset() {
        // Removes any arrows, then restarts the countdown and clears the pause flag.
        ForceClearHint();
        Reset();    
    }
}
