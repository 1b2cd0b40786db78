/*
 * Runs a per-level in-game tutorial as a singleton Unity component. SetupHandler loads the level's
 * display prefab from Resources, but only when the level is listed and not yet marked complete in
 * PlayerPrefs. Broadcast events and Update then move the TutorialState machine from INACTIVE
 * through INTRO_DISPLAY and AWAIT_INPUT to HIDING, and back to INACTIVE. StartTutorial darkens the
 * board and shows the panel, and BlackScreenShown starts the display animation. EndTutorial hides
 * everything, saves completion and schedules BlackScreenHidden to restore the board. Methods that
 * dereference the DisplayElement need SetupHandler to have succeeded first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LandaRen;

namespace LandaRen
{
    public class TutorialHandler : PausableObject
    {
        private const string TUTORIAL_DIRECTORY = "Prefabs/Tutorials/";
        private const string TUTORIAL_COMPLETED = "tutorialCompleted_";
        /// <summary>
        /// Some members reuse TutorialEvent values, so casting a GameEvents value to int gives the
        /// matching tutorial event id.
        /// </summary>
        public enum GameEvents { BLOCKER_DESTROYED_WITHOUT_BOOSTER = (int)TutorialEvent.OBS_BLOCKER_DESTROYED, IMPURITY_DESTROYED_WITHOUT_BOOSTER = 11, DAMAGE_ROTTEN_MEAT = (int)TutorialEvent.ROTTENMEAT_DESTROYED }
        public enum TutorialEventKeys { USE_BOOSTER = (int)TutorialEvent.BOOSTER_CLICKED }

        [SerializeField]
        public Camera tutorialCamera;
        [SerializeField]
        private int[] tutorialLevels;
        [SerializeField]
        private CrosshairHandler crosshairHandler;
        private TutorialHands hands;     //touching hands

        private TutorialPanel panel;     //guide panel with tutorial text
        private DisplayElement displayElement;
        /// <summary>
        /// True only after SetupHandler instantiated a display object; it gates input handling,
        /// StartTutorial, EndTutorial and most of the queries below.
        /// </summary>
        private bool tutorialAvailable;
        /// <summary>
        /// Set by AllowEnd; once true, a left mouse press in AWAIT_INPUT ends the tutorial even
        /// when the display still requires input.
        /// </summary>
        private bool allowEndOnClick;
        /// <summary>
        /// Makes EndTutorial's work run once per handler; it is set false only in Awake.
        /// </summary>
        private bool endProcessed;
        /// <summary>
        /// Set by SkipClicked, reported to analytics in SaveCompletedTutorial, then cleared there.
        /// </summary>
        private bool isSkipped;

        /// <summary>
        /// Extra prefab named by the display element; while it exists, BlackScreenHidden leaves the
        /// tutorial camera on.
        /// </summary>
        private GameObject postTutorialObject;

        /// <summary>
        /// Assigned in Awake, so the most recently awoken handler is the one Instance returns.
        /// </summary>
        private static TutorialHandler instance;
        public GameObject gameHudScreenObject;

        [SerializeField]
        private bool enableTutorials = true;
        [SerializeField]
        private int level = 1;
        public TutorialState state;
        public bool ignoreTag;
        /// <summary>
        /// Tile tag group the hands point at; reset to 1 per level and advanced by IncrementTag.
        /// </summary>
        private int tagFocused = 1;
        public int tagFocusedBooster = 1;
        private string tutorialBoosterName;
        private int boosterType;

        public string TutorialBoosterName
        {
            get { return tutorialBoosterName; }
            set { tutorialBoosterName = value; }
        }

        public int TutorialBoosterType
        {
            get { return boosterType; }
            set { boosterType = value; }
        }


        public static TutorialHandler Instance
        {
            get { return instance; }
        }

        public TutorialPanel Panel
        {
            get { return panel; }
        }

        public TutorialHands Hands
        {
            get { return hands; }
        }

        void Awake()
        {
            instance = this;
            tutorialAvailable = false;
            endProcessed = false;

            //see if we have a dedicated camera
            if (tutorialCamera == null)
            {
                // GetComponentInChildren also checks this object itself, so a camera on the
                // handler's own object is found too.
                tutorialCamera = gameObject.GetComponentInChildren<Camera>();
            }

            state = TutorialState.INACTIVE;

            // Each handler here is paired with a RemoveObserver call for the same event name in
            // OnDestroy.
            EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_TRIGGER_START, StartTutorial);
            EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_TRIGGER_END, EndTutorial);
            EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_EVENT, CheckTutorialEvent);
            EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_POST_EVENT, CheckPostTutorialEvent);
            EventBroadcaster.Instance.AddObserver(EventNames.ON_PAUSESTATE_START, Pause);
            EventBroadcaster.Instance.AddObserver(EventNames.ON_PAUSESTATE_STOPPED, UnPause);
            EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_BOOSTER_PLUSENDED, BoosterIntroFinished);
            EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_PANELSHOWN, PanelShown);
            EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_SKIPCLICKED, SkipClicked);
        }

        void OnDestroy()
        {
            gameHudScreenObject = null;

            // Observers are removed by event name only, with no handler argument.
            EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_TRIGGER_START);
            EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_TRIGGER_END);
            EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_EVENT);
            EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_POST_EVENT);
            EventBroadcaster.Instance.RemoveObserver(EventNames.ON_PAUSESTATE_START);
            EventBroadcaster.Instance.RemoveObserver(EventNames.ON_PAUSESTATE_STOPPED);
            EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_BOOSTER_PLUSENDED);
            EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_PANELSHOWN);
            EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_SKIPCLICKED);

            //if we are using or have some tutorial boosters at the end of play, revert them to paid
            if (IsTutorialBoosterActive() || PlayerInventory.GetFreeBooster(tutorialBoosterName) > 1)
            {
                PlayerInventory.ResetFreeBooster(tutorialBoosterName);
            }
        }

        public void SetupHandler(int level)
        {
            // Level and tag focus are reset before the checks, so they update even when no
            // tutorial is loaded.
            this.level = level;
            tagFocused = 1;

            if (!enableTutorials)
            {
                // Only this exit clears tutorialAvailable; the two exits below leave its previous
                // value unchanged.
                tutorialAvailable = false;
                return;
            }

            if (!CheckIfTutorialLevel(level))
            {
                Debug.Log("Tutorial does not exist for : " + level);
                return;
            }

            if (IsTutorialCompleted(level))
            {
                Debug.Log("Tutorial completed for : " + level);
                return;
            }

            string TutorialDisplayObject = "tutorialdisplay";

            // Resource path is built from the level number, e.g. level 7 loads
            // "Prefabs/Tutorials/tutorialdisplay7".
            Object TutorialObject = Resources.Load(TUTORIAL_DIRECTORY + TutorialDisplayObject + level);
            if (TutorialObject == null)
            {
                Debug.LogError("Cannot find object: " + TutorialDisplayObject + level);
            }
            GameObject DisplayObject = Instantiate(TutorialObject) as GameObject;
            if (DisplayObject != null)
            {
                //add Tutorial Display
                GravityUtils.SetParent(DisplayObject, this.gameObject);
                displayElement = DisplayObject.GetComponent<DisplayElement>();
                // The display element receives the level so it can pick that level's steps.
                displayElement.level = level;
                tutorialAvailable = true;
                allowEndOnClick = false;
                //check if we have some additional objects to show
                if (displayElement.postTutorialObject.Length > 0)
                {
                    // The extra object's name is resolved relative to the same tutorial directory
                    // and starts inactive under this handler.
                    postTutorialObject = Instantiate(Resources.Load(TUTORIAL_DIRECTORY + displayElement.postTutorialObject)) as GameObject;
                    if (postTutorialObject != null)
                    {
                        postTutorialObject.transform.parent = transform;
                        postTutorialObject.SetActive(false);
                    }
                }
                //freeze ingame controls
                EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_STARTED);
                // The display stays hidden here; its animation is started later from
                // BlackScreenShown.
                DisplayObject.SetActive(false);
                hands = TutorialHands.Create();
                hands.gameObject.transform.parent = transform;

                panel = TutorialPanel.Create();
            }
        }

        /// <summary>
        /// Linear search of the serialized level list; a null or empty list means no level has a
        /// tutorial.
        /// </summary>
        public bool CheckIfTutorialLevel(int level)
        {
            if (tutorialLevels == null || tutorialLevels.Length <= 0)
                return false;

            for (int idx = 0; idx < tutorialLevels.Length; idx++)
            {
                if (tutorialLevels[idx] == level)
                    return true;
            }
            return false;
        }
        #region INPUT
        void Update()
        {
            // While paused, neither keyboard nor touch input reaches the tutorial.
            if (!IsPaused)
            {
                HandleInput();
            }
        }
        #endregion
        #region STATE HANDLING
        public void SetState(TutorialState newState)
        {
            state = newState;
        }

        public void HandleInput()
        {
            if (!tutorialAvailable)
                return;
            //check if we need to respond to a touch
            switch (state)
            {
                case TutorialState.INACTIVE:
                    // Pressing Q starts the tutorial while it is inactive.
                    if (Input.GetKey(KeyCode.Q))
                    {
                        StartTutorial();
                    }
                    break;
                case TutorialState.AWAIT_INPUT:
                    // While the display needs gameplay input and AllowEnd hasn't been called,
                    // input goes to GameInput; otherwise a held left mouse button ends the
                    // tutorial. Holding the button for several frames is harmless because
                    // endProcessed stops repeat ends.
                    if (displayElement.InputRequired && !allowEndOnClick)
                    {
                        GameInput.Instance.UpdateInput();
                    }
                    else if (Input.GetMouseButton(0))
                    {
                        EndTutorial();
                    }
                    break;
            }
        }
        #endregion
        /// <summary>
        /// Coroutine; it only waits when driven by StartCoroutine.
        /// </summary>
        public IEnumerator StartTutorialWithDelay(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            StartTutorial();
        }

        public void StartTutorial()
        {

            Debug.Log("StartTutorial");
            //set Tutorial camera active
            if (tutorialAvailable && state == TutorialState.INACTIVE)
            {
                tutorialCamera.gameObject.SetActive(true);

                // BlackScreenShown is called by name 0.1 s later, after the state has already
                // become INTRO_DISPLAY.
                Invoke("BlackScreenShown", 0.1f);
                SetState(TutorialState.INTRO_DISPLAY);

                SoundManager.Instance.PlaySFX("instructionin");

                GravityTileUtils.DarkenCubesForTutorial();

                // Level 5 keeps its blockers undarkened; cubes are darkened on every level.
                if (level != 5)
                {
                    GravityBlockerUtils.DarkenBlockersForTutorial();
                }

                // The tower levels 10 and 48 delay the panel by 3.5 s and 5 s; other levels show
                // it at once.
                if (level == 10)
                    Invoke("ShowPanel", 3.5f);
                else if (level == 48)
                {
                    Invoke("ShowPanel", 5f);
                }
                else
                    ShowPanel();
            }

            // On level 1 the HUD add button is disabled during the tutorial; EndTutorial
            // re-enables it.
            if (level == 1)
            {
                GameHudScreen hudscreen = (GameHudScreen)ViewHandler.Instance.FindActiveView("GameHUDPanel");
                if (hudscreen != null)
                {
                    hudscreen.GetHudAddButton().isEnabled = false;
                }
            }

            if (HasTowerTutorial())
            {
                EventBroadcaster.Instance.PostEvent(EventNames.INGAME_TRIGGER_TUTORIALSCROLL);
            }
        }

        public void ShowPanel()
        {
            // The panel goes to the top for booster levels, tower levels and levels 12, 20, 41 and
            // 49. For example, level 22 is a booster level, so panelOnBottom is false.
            bool panelOnBottom = !(InTutorialBoosterLevel() || HasTowerTutorial() || level == 12 || level == 20 || level == 41 || level == 49);
            Panel.SetTutorialOnBottom(panelOnBottom);
            Panel.Activate();
            displayElement.SetText(1);  //state 1 is the intro text
        }

        public void HideGameHud()
        {
            // Posts the hide request with true; EndTutorial posts the same event with false to
            // restore the HUD.
            if (TutorialUtils.CheckHideUI())
            {
                Parameters p = new Parameters();
                p.PutExtra("tutorialhide", true);
                EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_HIDEHUD, p);
            }
        }

        public void EndTutorial()
        {
            if (endProcessed)
                return;

            Debug.Log("EndTutorial()");


            // Level 10 may end from any state, because DisplayIntroFinished never moves level 10
            // into AWAIT_INPUT.
            bool stateOK = (state == TutorialState.AWAIT_INPUT);
            if (!stateOK && level == 10)
                stateOK = true;

            if (tutorialAvailable && stateOK)
            {
                // The board is restored 1.5 s later, after the hide animations started below have
                // had time to play.
                Invoke("BlackScreenHidden", 1.5f);
                displayElement.Hide();
                Hands.HideAndDeactivate();
                SetState(TutorialState.HIDING);
                Panel.Hide();
                // Tutorial input is closed before the state leaves AWAIT_INPUT.
                GameInput.AllowTutorialInput = false;
                SoundManager.Instance.PlaySFX("instruction_out_sfx");

                // SetupPostTutorialObjects returns false, so completion is saved here. For level
                // 7, CheckPostTutorialEvent also saves it later.
                if (!SetupPostTutorialObjects())
                {
                    //in case this is setup, user has to touch this first
                    SaveCompletedTutorial();
                }

                if (TutorialUtils.CheckHideUI())
                {
                    Parameters p = new Parameters();
                    p.PutExtra("tutorialhide", false);
                    EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_HIDEHUD, p);
                }
                crosshairHandler.CleanCrosshairs();
                endProcessed = true;


            }
            // This and the booster block below run even when the guarded end block was skipped.
            if (level == 1)
            {
                GameHudScreen hudscreen = (GameHudScreen)ViewHandler.Instance.FindActiveView("GameHUDPanel");
                hudscreen.GetHudAddButton().isEnabled = true;
            }

            if (InTutorialBoosterLevel())
            {
                GameHudScreen hudscreen = (GameHudScreen)ViewHandler.Instance.FindActiveView("GameHUDPanel");
                // The booster button is chosen by the type stored in TutorialBoosterType.
                UIButton boosterButton = hudscreen.GetBoosterButton(TutorialBoosterType);
                if (boosterButton != null)
                {
                    boosterButton.isEnabled = true;
                    GameBoosterButton control = boosterButton.GetComponent<GameBoosterButton>();
                    control.TutorialFinished();

                    if (AnalyticsManager.IsReleaseBuild)
                        AnalyticsManager.Instance.GetAnalytics().UsedFreeBooster(level, 2, PELRODORAnalytics.FreeBoosterUsedType.TutorialTriggered);
                }
            }

        }

        private bool SetupPostTutorialObjects()
        {
            return false;
        }

        public void AllowEnd()
        {
            Debug.Log("AllowEnd");
            allowEndOnClick = true;
        }
        #region EVENT HANDLING
        public void CheckTutorialEvent(Parameters tutorialParams)
        {
            if (!HasTutorial())
                return;

            // Reads the event id from the "event" int extra; a missing or negative id is ignored.
            int eventId = tutorialParams.GetIntExtra("event", -1);
            if (eventId < 0)
                return;

            // The display element records the event, and once all its steps are complete the
            // tutorial ends.
            displayElement.ControlTutorialEvent(tutorialParams);
            if (displayElement.HasCompletedTutorials())
            {
                EndTutorial();
            }
        }

        public void CheckPostTutorialEvent(Parameters tutorialParams)
        {
            if (!HasTutorial())
                return;

            if (postTutorialObject == null)
                return;

            string eventName = tutorialParams.GetStringExtra("event", string.Empty);
            // Only level 7 reacts, and only to this event name: it hides the extra object, turns
            // off the camera and saves completion.
            if (level == 7 && eventName == "InGameBoosterDestroyObstacle")
            {
                postTutorialObject.SetActive(false);
                tutorialCamera.gameObject.SetActive(false);
                SaveCompletedTutorial();
            }
        }
        #endregion
        #region PUBLIC ACCESSORS

        /// <summary>
        /// True in any state other than INACTIVE, as long as a tutorial was loaded.
        /// </summary>
        public bool IsTutorialActive()
        {
            return tutorialAvailable && state != TutorialState.INACTIVE;
        }

        public bool HasTutorial()
        {
            return tutorialAvailable;
        }

        /// <summary>
        /// Checks the state only, not whether a tutorial was loaded.
        /// </summary>
        public bool AllowInput()
        {
            return state == TutorialState.AWAIT_INPUT;
        }

        public bool HasBossTutorial()
        {
            return tutorialAvailable && InTutorialBossLevel();
        }


        public bool InTutorialBossLevel()
        {
            return (level == 20);
        }

        public bool InTutorialBoosterLevel()
        {
            // The booster tutorial levels; DisplayIntroFinished and EndTutorial branch on this
            // list.
            return (level == 6 || level == 13 || level == 22 || level == 25 || level == 28);
        }

        public bool IsTutorialBoosterActive()
        {
            return InTutorialBoosterLevel() && IsTutorialActive();
        }

        public bool HasTowerTutorial()
        {
            return tutorialAvailable && (level == 10 || level == 48);
        }

        /// <summary>
        /// Dereferences displayElement without checking it, so SetupHandler must have loaded a
        /// display first.
        /// </summary>
        public bool AllowCubeCombination()
        {
            return displayElement.IsExpectingEvent(TutorialEvent.COMBINED_CUBES);
        }

        public int GetLevel()
        {
            return level;
        }
        #endregion
        #region SAVE/LOAD
        /// <summary>
        /// Unlisted levels report false; a listed level counts as completed when its key, e.g.
        /// "tutorialCompleted_7", holds 1.
        /// </summary>
        public bool IsTutorialCompleted(int tutoriallevel)
        {
            if (!CheckIfTutorialLevel(tutoriallevel))
                return false;

            bool completed = (PlayerPrefs.GetInt(TUTORIAL_COMPLETED + tutoriallevel, 0) == 1);
            return completed;
        }

        public void SaveCompletedTutorial()
        {
            //Analytics
            if (AnalyticsManager.IsReleaseBuild)
            {
                int currentGameLevel = LevelProgressionManager.Instance.GetCurrentLevel();

                AnalyticsManager.Instance.GetAnalytics().InGameTutorial(currentGameLevel, isSkipped);
                AnalyticsManager.Instance.GetAnalytics().PELRODORLevelTutorial(); // End of LevelTutorial
            }

            // Only listed levels are marked complete; isSkipped is cleared in either case.
            if (CheckIfTutorialLevel(level))
                PlayerPrefs.SetInt(TUTORIAL_COMPLETED + level, 1);

            isSkipped = false;
        }
        #endregion
        #region TUTORIAL MECHANICS

        /// <summary>
        /// Checks area, line, color and double-area in that order and returns the first expected
        /// type as an int, or -1 when no tutorial is loaded or none is expected.
        /// </summary>
        public int GetExpectedBombType()
        {
            if (!HasTutorial())
                return -1;

            if (displayElement.IsExpectingEvent(TutorialEvent.BOMB_CREATED_AREA))
                return (int)BombType.AREA_BOMB;
            if (displayElement.IsExpectingEvent(TutorialEvent.BOMB_CREATED_LINE))
                return (int)BombType.LINE_BOMB;
            if (displayElement.IsExpectingEvent(TutorialEvent.BOMB_CREATED_COLOR))
                return (int)BombType.COLOR_BOMB;
            if (displayElement.IsExpectingEvent(TutorialEvent.BOMB_CREATED_DOUBLEAREA))
                return (int)BombType.DOUBLE_AREA_BOMB;

            return -1;
        }

        /// <summary>
        /// Covers area, line and color bombs; any other type, including DOUBLE_AREA_BOMB, returns
        /// false.
        /// </summary>
        public bool RequiresBomb(BombType btype)
        {
            if (!HasTutorial())
                return false;

            if (btype == BombType.AREA_BOMB)
                return displayElement.IsExpectingEvent(TutorialEvent.BOMB_CREATED_AREA);

            if (btype == BombType.LINE_BOMB)
                return displayElement.IsExpectingEvent(TutorialEvent.BOMB_CREATED_LINE);

            if (btype == BombType.COLOR_BOMB)
                return displayElement.IsExpectingEvent(TutorialEvent.BOMB_CREATED_COLOR);
            return false;
        }

        public bool RequiresBombExplosion(BombType btype)
        {
            if (!HasTutorial())
                return false;

            return displayElement.RequiresBombExplosion(btype);
        }

        public bool RequiresBoosterClick(BoosterConstants.MainGameBoosterType boosterType)
        {
            // The stored int type must equal the enum's value before the display element is asked
            // about the click.
            if (TutorialBoosterType != (int)boosterType)
                return false;

            if (displayElement != null)
            {
                return displayElement.IsExpectingEvent(TutorialEvent.BOOSTER_CLICKED);
            }
            return false;
        }

        public void PanelShown(Parameters tpParams)
        {
            // A "count" extra of 1 tells the display element that its panel animation has ended;
            // other values do nothing.
            int boosterType = tpParams.GetIntExtra("count", 0);
            if (boosterType == 1)
            {//shown
                displayElement.AnimationEnded();
            }

        }

        public void ShowHands()
        {
            // Finds the tiles tagged with the current focus group; when there are targets the
            // hands trace them in order, and otherwise the hands are hidden.
            List<GameObject> handTargets = GravityTileUtils.GetTutorialTiles(TagFocused);
            Debug.Log("ShowHands() TagFocused " + TagFocused + ",  handTargets " + handTargets.Count);
            if (handTargets != null && handTargets.Count > 0)
            {

                Hands.SetPath(handTargets);
                Hands.ShowHands();
            }
            else
            {
                Hands.HideAndDeactivate();
            }
        }

        public void DisplayIntroFinished()
        {
            GravityBlockerUtils.UnFreezeAllBlockers(true);
            // Level 6 is treated like a non-booster level and waits for input at once. Level 10
            // stays in INTRO_DISPLAY. Other booster levels, e.g. 13, set up the booster, and
            // BoosterIntroFinished later moves them to AWAIT_INPUT.
            if (!InTutorialBoosterLevel() || level == 6)
            {
                if (level != 10)
                {
                    SetState(TutorialState.AWAIT_INPUT);
                }
                
            }
            else
            {
                TutorialUtils.SetupTutorialBooster(displayElement);
            }
        }

        public void BlackScreenShown()
        {
            displayElement.StartDisplayAnimation();
            // Tutorial input is opened only when the display requires gameplay input.
            GameInput.AllowTutorialInput = displayElement.InputRequired;
        }

        public void BlackScreenHidden()
        {
            // The camera stays on while an extra object exists; CheckPostTutorialEvent turns it
            // off for level 7.
            if (postTutorialObject == null)
                tutorialCamera.gameObject.SetActive(false);
            EventBroadcaster.Instance.PostEvent(EventNames.INGAME_TRIGGER_ALLOWHINTS);
            EventBroadcaster.Instance.PostEvent(EventNames.INGAME_TRIGGER_ALLOWBOMB_IDLE);
            GamePlayManager.Instance.GetTileHandler().HideTouchedHints();
            GameInput.AllowTouch = false;
            // Returning to INACTIVE means the next StartTutorial or Q press can replay the
            // tutorial.
            SetState(TutorialState.INACTIVE);
            GravityTileUtils.ResetDarkenedTutorialCubes();
            GravityBlockerUtils.ResetDarkenedTutorialBlockers();

            EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_FINISHED);

            //show game boosters?
            int boosterLevel = GameConstants.Instance.
                Get<int>("TUTORIAL_BOOSTER_LEVEL");
            // Game boosters are shown only for levels above the configured TUTORIAL_BOOSTER_LEVEL
            // constant.
            if (level > boosterLevel)
            {
                EventBroadcaster.Instance.PostEvent(EventNames.UI_SHOW_GAMEBOOSTERS);
            }
            SetShakeTrailVisible(true);
        }

        public void SwitchBlackScreen(string screenName)
        {
        }

        public void SetBlackScreenPosition(Vector3 position)
        {
        }

        #endregion
        #region PAUSESTATE
        public override void Pause()
        {
            //for the display part
            if (IsTutorialActive())
            {
                displayElement.Pause();
            }
            base.Pause();
        }

        public override void UnPause()
        {
            //unpause only tutorials
            if (IsTutorialActive())
            {
                displayElement.UnPause();
            }
            base.UnPause();
        }

        #endregion
        public int TagFocused
        {
            get { return tagFocused; }
        }

        public void IncrementTag()
        {
            tagFocused += 1;
            // Advancing the tag also refocuses the board on the newly tagged tiles.
            TutorialUtils.FocusOnTiles(tagFocused);
        }

        public void BoosterIntroFinished(Parameters bParams)
        {
            //shows the tutorial hands to
            displayElement.ShowHandObject();
            Hands.ShowHands();
            SetState(TutorialState.AWAIT_INPUT);
        }
        public CrosshairHandler GetCrosshairHandler()
        {
            return crosshairHandler;
        }

        public void ShowCrosshairOnBooster()
        {
            string boosterName = TutorialUtils.GetBoosterUIButtonName(
                                    (BoosterConstants.MainGameBoosterType)this.TutorialBoosterType);
            if (ViewHandler.Instance.IsViewExisting("GameHUDPanel"))
            {
                GameHudScreen hudScreen = (GameHudScreen)ViewHandler.Instance.FindActiveView("GameHUDPanel");
                Vector3 boosterPos = hudScreen.GetBoosterPos(boosterName);
                // The HUD position is treated as a screen point, converted to world space by the
                // tutorial camera, and pushed to z -100.
                Vector3 wPos = Instance.tutorialCamera.ScreenToWorldPoint(boosterPos);
                wPos.z = -100;

                // The crosshair is detached from any target before it moves, so it stays at the
                // booster position.
                crosshairHandler.SetTarget(null);
                crosshairHandler.MoveCrosshairTo(wPos, 0);
            }


        }

        public void SetShakeTrailVisible(bool visible)
        {
            //show shake trail for tutorial
            Parameters p = new Parameters();
            // The shake trail visibility is broadcast through the "showtrail" extra.
            p.PutExtra("showtrail", visible);
            EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_SHAKE_CONTROL, p);
        }

        public void SkipClicked()
        {
            Debug.Log("TUTorial handler - skip clicked");
            // Set before EndTutorial so the skip reaches analytics when completion is saved.
            isSkipped = true;
            // Forcing AWAIT_INPUT makes EndTutorial's state check pass from any state.
            SetState(TutorialState.AWAIT_INPUT);
            EndTutorial();
            displayElement.SkipClicked();

            // From level 13 on, skipping also shows the game boosters at once.
            if (level >= 13)
            {
                EventBroadcaster.Instance.PostEvent(EventNames.UI_SHOW_GAMEBOOSTERS);
            }
        }
    }
}
