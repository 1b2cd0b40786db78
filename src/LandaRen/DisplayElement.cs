/*
 * Drives one in-game tutorial step sequence: a serialized list of required events is consumed in
 * order, and each matching event advances the localized text and runs level- or event-specific
 * hand, crosshair, HUD and black-screen effects. Animation events call back into AnimationEnded,
 * AnimationEnded2 and AnimationEndsTutorial to finish the intro, move the boss or end the
 * tutorial. Events arrive through ControlTutorialEvent, which hands them to an attached
 * TutorialController when there is one and otherwise to ProcessTutorialEvent. Pause and UnPause
 * freeze and restore this object, its animation and the hand objects it has reparented into the
 * game world.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace LandaRen
{
    // Aggregates tutorial elements that use animations
    // Represents a strict back and for between user and tutorial
    public class DisplayElement : AnimatedElement
    {
        [SerializeField] private MascotElement mascot;
        [SerializeField] private AnimatedElement bubble;
        /// <summary>
        /// Ordered events the player must trigger; eventIdx points at the next one, and a null or
        /// empty array means no input is required.
        /// </summary>
        [SerializeField] private TutorialEvent[] requiredEvents;
        [SerializeField] private GameObject ingameObject;
        [SerializeField] private GameObject handBombObject;
        [SerializeField] private GameObject handObject;
        [SerializeField] public string postTutorialObject = string.Empty;
        /// <summary>
        /// Clip played by Hide before deactivating; when it is null or empty, Hide stops the
        /// animation and deactivates at once.
        /// </summary>
        [SerializeField] private string jumpOutAnimation = null;
        /// <summary>
        /// Only its presence is checked: SetText updates textBubble only when this is assigned.
        /// </summary>
        [SerializeField] private GameObject textObject = null;
        [SerializeField] private BubbleElement textBubble = null;

        /// <summary>
        /// Snapshot taken by Pause and restored by UnPause; it stays true until the first Pause.
        /// </summary>
        private bool prePauseState = true;
        private bool prePauseAnim = true;

        public int level;
        /// <summary>
        /// Index of the next expected event in requiredEvents; reaching its length marks the
        /// sequence complete.
        /// </summary>
        private int eventIdx;
        private bool inputRequired;

        private string prePauseAnimClip;
        private float prePauseAnimSpeed;

        private Vector3 textScale;
        private bool textScaleSet;

        /// <summary>
        /// Set once the intro animation has reported its end; UnPause uses it to decide whether the
        /// clip must restart.
        /// </summary>
        private bool introFinished;

        /// <summary>
        /// Hand objects reparented onto game objects in ProcessTutorialEvent, hidden by Pause and
        /// reactivated by UnPause.
        /// </summary>
        private List<GameObject> ingameTutorialObjects;

        // Controls which tutorial should be focused when a booster is clicked
        // 1: first one; 2: second one
        int objectTutorialTag = 1;

        // index for text
        int textCounter = 1;

        DisplayHands displayHands;

        private Animation anim;

        /// <summary>
        /// Set by Hide while the jump-out clip plays; Update watches the clip's time and
        /// deactivates the object near its end.
        /// </summary>
        private bool isExitAnimationActive;
        private float existAnimationLength = 0f;

        /// <summary>
        /// Resets the event cursor and subscribes EndTutorial to the boss-positioned broadcast;
        /// displayHands is the first DisplayHands found on this object or its children.
        /// </summary>
        private void Awake()
        {
            eventIdx = 0;

            // Fixed here, so InputRequired does not follow later changes to requiredEvents.
            inputRequired = (requiredEvents != null && requiredEvents.Length > 0);

            ingameTutorialObjects = new List<GameObject>();
            objectTutorialTag = 1;
            EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_BOSS_POSITIONED, EndTutorial);
            displayHands = GetComponentInChildren<DisplayHands>();
        }

        // Use this for initialization
        private void Start()
        {
            // Cached for Hide and Update; StartDisplayAnimation and Pause look the component up
            // themselves.
            anim = GetComponent<Animation>();
        }

        void OnDestroy()
        {
            EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_BOSS_POSITIONED);
        }

        // Update is called once per frame
        private void Update()
        {
            // The object is deactivated 0.15 seconds before the jump-out clip ends: a 1.0 s clip
            // hides once its time reaches 0.85 s.
            if (isExitAnimationActive && anim[jumpOutAnimation].time >= (anim[jumpOutAnimation].length - 0.15f))
            {
                isExitAnimationActive = false;
                gameObject.SetActive(false);
            }
        }

        // show assets and start sequence
        public void StartDisplayAnimation()
        {
            // The object is activated before playing, because an inactive object does not animate;
            // text numbering restarts at 1 for when the intro ends.
            gameObject.SetActive(true);
            
            Animation anim = GetComponent<Animation>();
            if (anim != null)
            {
                anim.Play();
            }
            textCounter = 1;
        }

        /// <summary>
        /// Hides the bubble and mascot, then either lets the jump-out clip run and Update
        /// deactivate later, or deactivates at once when there is no clip name or no cached
        /// Animation.
        /// </summary>
        public void Hide()
        {
            if (textBubble != null)
            {
                textBubble.Hide();
            }

            bool jumpout = !String.IsNullOrEmpty(jumpOutAnimation);
            if (anim != null)
            {
                if (mascot != null)
                {
                    mascot.PlayExit();
                }
                if (jumpout)
                {
                    anim.Play(jumpOutAnimation);
                    existAnimationLength = anim[jumpOutAnimation].length;
                    isExitAnimationActive = true;
                }
                else
                {
                    anim.Stop();
                    gameObject.SetActive(false);
                }
                
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Marks the intro as done, shows the text for the current counter (1 after
        /// StartDisplayAnimation) and lets an attached TutorialController prepare the player's
        /// turn.
        /// </summary>
        public void AnimationEnded() // this is called by the animation itself through an event
        {
            transform.SendMessageUpwards("DisplayIntroFinished");
            introFinished = true;
            SetText(textCounter);
            var tc = GetComponent<TutorialController>();
            if (tc != null)
            {
                tc.Setup();
            }
        }

        /// <summary>
        /// Sends the boss toward the world position of the bosstarget child, or the origin when
        /// that child is absent, as x, y and z extras, then switches the black screen and hides the
        /// handboss hand.
        /// </summary>
        public void AnimationEnded2() // this is called by the animation itself through an event
        {
            Parameters bossParams = new Parameters();
            Vector3 target =  GetBossTarget();
            bossParams.PutExtra("x", target.x);
            bossParams.PutExtra("y", target.y);
            bossParams.PutExtra("z", target.z);
            EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_BOSS_MOVE, bossParams);
            TutorialHandler.Instance.SwitchBlackScreen("black20");
            Transform hand = transform.FindChild("handboss");
            hand.gameObject.SetActive(false);
        }

        public void MascotEntranceFinished()
        {
            Debug.Log("MASCOT ENTERED");
        }

        /// <summary>
        /// Only level 20 reacts, starting the boss phase and asking for an objective refresh.
        /// </summary>
        public void MascotMoveFinished()
        {
            if(level == 20)
            {
                EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_BOSS_START);
                EventBroadcaster.Instance.PostEvent(EventNames.ON_UPDATE_OBJECTIVE);
            }
        }

        public void BubbleEntranceFinished()
        {
            Debug.Log("BUBBLE ENTERED");
        }

        /// <summary>
        /// Shows the in-game hint object and the DisplayHands effects together; HideIngameObject is
        /// the exact reverse.
        /// </summary>
        public void ShowIngameAnimations()
        {
            if (ingameObject != null)
            {
                ingameObject.SetActive(true);
            }
            if (displayHands != null)
            {
                displayHands.SetActive(HandType.EFFECTS, true);
            }
        }

        void HideIngameObject()
        {
            if(ingameObject != null)
            {
                ingameObject.SetActive(false);
            }
            if (displayHands != null)
            {
                displayHands.SetActive(HandType.EFFECTS, false);
            }
        }

        public void HideTextBubble()
        {
            textBubble.Hide();
        }

        public void AnimationEndsTutorial() // this is called by the animation itself through an event
        {
            // The parent is told the intro is over before it is asked to end the tutorial, and the
            // flag is set between the two messages.
            transform.parent.gameObject.SendMessage("DisplayIntroFinished");
            introFinished = true; // block user interactions from now on
            transform.parent.gameObject.SendMessage("EndTutorial");
        }

        public void ShowObstacleHint()
        {
            EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_HINT_OBSTACLE);
        }

        /// <summary>
        /// Returns true only when tEvent equals the current required event: with [COMBINED_CUBES,
        /// BOOSTER_CLICKED] and eventIdx 1, only BOOSTER_CLICKED matches, and at eventIdx 2 nothing
        /// does.
        /// </summary>
        public bool IsExpectingEvent(TutorialEvent tEvent)
        {
            if (requiredEvents == null || requiredEvents.Length <= 0)
            {
                return false;
            }
            if (eventIdx < requiredEvents.Length)
            {
                return (tEvent == requiredEvents[eventIdx]);
            }
            return false;
        }

        /// <summary>
        /// Yields NONE once every required event has been consumed.
        /// </summary>
        public TutorialEvent GetCurrentTutorialEvent()
        {
            if(eventIdx < requiredEvents.Length)
            {
                return requiredEvents[eventIdx];
            }
            return TutorialEvent.NONE;
        }

        /// <summary>
        /// An attached TutorialController takes over completely; its base version returns true,
        /// whereas ProcessTutorialEvent here always returns false.
        /// </summary>
        public bool ControlTutorialEvent(Parameters tutorialParams)
        {
            TutorialController tc = base.gameObject.GetComponent<TutorialController>();
            if (tc != null)
            {
                return tc.ProcessTutorialEvent(tutorialParams);
            }
            else
            {
                return ProcessTutorialEvent(tutorialParams);
            }
        }

        /// <summary>
        /// Consumes the current required event when the incoming one matches: the text advances
        /// first, then the branch for that event runs, then eventIdx moves on. Branch order
        /// matters, because the booster-level checks on the first bomb branches route the same
        /// event to later branches. It always returns false, leaving the event to other listeners.
        /// </summary>
        public bool ProcessTutorialEvent(Parameters tutorialParams)
        {
            // The event id arrives as an int extra and is cast back to TutorialEvent; a missing
            // extra reads as 0.
            int eventOccurred = tutorialParams.GetIntExtra("event", 0);
            TutorialEvent tEvent = (TutorialEvent)eventOccurred;
            // Focused tag from the handler; it chooses which bomb hand or cube-hand step applies.
            int tag = TutorialHandler.Instance.TagFocused;

            Debug.Log("OLD ProcessTutorialEvent: " + eventIdx + ", event: " +
                (requiredEvents != null && eventIdx < requiredEvents.Length ? requiredEvents[eventIdx] : TutorialEvent.NONE));

            if (!IsExpectingEvent(tEvent))
            {
                return false;
            }

            // Same value as tEvent once IsExpectingEvent has passed.
            TutorialEvent event_occurred = requiredEvents[eventIdx];

            // The text moves to the next index before any branch runs, so index 2 shows after the
            // first matching event.
            IncrementText();
            if (event_occurred == TutorialEvent.COMBINED_CUBES)
            {
                bool ended = false;

                if (level == 1)
                {
                    TutorialHandler.Instance.IncrementTag();
                }
                else if (level == 999) // Placeholder for level jumpstart tutorial
                {
                    HideHandObject();
                }
                else if (level == 5 || level == 3 || level == 41)
                {
                    JumpToHud();
                    if (level == 41)
                    {
                       TutorialUtils.MoveMeatTutorial();
                    }
                }
            }
            else if ((event_occurred == TutorialEvent.BOMB_CREATED_AREA ||
                event_occurred == TutorialEvent.BOMB_CREATED_LINE ||
                    event_occurred == TutorialEvent.BOMB_CREATED_COLOR) &&
                !TutorialHandler.Instance.InTutorialBoosterLevel())
            {
                Transform display = transform.FindChild("content");

                // Outside booster levels a freshly created bomb gets a pointing hand: HAND_BOMB2
                // for tag 2, HAND_BOMB1 for any other tag.
                HideIngameObject();

                float Xposition = 0;
                float Yposition = 0;
                // The bomb's coordinates come as positionX and positionY extras, defaulting to 0,
                // and the hand sits at depth -1.
                Xposition = tutorialParams.GetFloatExtra("positionX", 0);
                Yposition = tutorialParams.GetFloatExtra("positionY", 0);
                GameObject obj = null;
                HandType hType = HandType.HAND_BOMB1;
                if (tag == 2)
                {
                    hType = HandType.HAND_BOMB2;
                }

                obj = GetHandDisplay(hType);
                
                if (obj != null)
                {
                    obj.SetActive(true);
                    obj.transform.position = new Vector3(Xposition, Yposition, -1f);
                    object handObject = tutorialParams.GetObjectExtra("object");
                    if (handObject != null)
                    {
                        GameObject gObject = (GameObject)handObject;
                        // Reparenting makes the hand travel with the bomb object; it is tracked
                        // for Pause and UnPause, and its DisplayHands slot is cleared, so
                        // GetHandDisplay returns null for that type from then on.
                        obj.transform.parent = gObject.transform;
                        ingameTutorialObjects.Add(obj.gameObject);
                        RemoveHandDisplay(hType);
                    }
                    else
                    {
                        Debug.Log("Object is null");
                    }
                    
                }

                if (event_occurred == TutorialEvent.BOMB_CREATED_COLOR)
                {
                    // Color bombs also focus on the tiles of the tiletype extra.
                    int colorTile = tutorialParams.GetIntExtra("tiletype", 0);
                    TutorialUtils.FocusOnTiles((TileType)colorTile);
                }
            }
            else if (event_occurred == TutorialEvent.BOMB_EXPLODED_LINE && !TutorialHandler.Instance.InTutorialBoosterLevel())
            {
                if (tag == 1) // Second tag
                {
                    // On tag 1 the cube hand is shown and the tag advanced before its second clip
                    // plays; without that hand the tutorial ends at once.
                    GameObject obj = GetHandDisplay(HandType.HAND_CUBES);

                    if (obj != null)
                    {
                        obj.SetActive(true);
                        Animation anim = obj.GetComponent<Animation>();
                        TutorialHandler.Instance.IncrementTag();
                        anim.Play("tutorial12_hand2");
                    }
                    else
                    {
                        Debug.Log("Hand cubes null!");
                        EndTutorial();
                    }
                }
            }
            else if(event_occurred == TutorialEvent.BOOSTER_CLICKED)
            {
                // The hand is the handbooster child; objectTutorialTag picks which tutorial
                // target, 1 and then 2, the click points at.
                Transform hand = transform.FindChild("handbooster");
                // Move hand to block
                GameObject target = null;
                BoosterConstants.MainGameBoosterType type = (BoosterConstants.MainGameBoosterType)tutorialParams.GetIntExtra("type", 0);
                // Axe targets come from the blocker handler, other boosters from tagged tutorial
                // objects.
                if(type == BoosterConstants.MainGameBoosterType.AXE)
                {
                    target = GamePlayManager.Instance.GetBlockerHandler().GetTutorialBlocker(objectTutorialTag);
                }
                else
                {
                    target = TutorialUtils.GetTutorialTagObject(objectTutorialTag);
                }
                if (target != null)
                {
                    Vector3 targetPos = target.transform.position;
                    // Depth -100 and a 0.5 lift place the hand above the target, and the crosshair
                    // is pointed at the same object.
                    targetPos.z = -100f;
                    TutorialHandler.Instance.GetCrosshairHandler().SetTarget(target);
                    targetPos.y += 0.5f;
                    hand.position = targetPos;

                    // Provoke crosshair to follow object
                    HandFollower handFollower = hand.gameObject.GetComponent<HandFollower>();
                    if (handFollower != null)
                    {
                        handFollower.SetTarget(target);
                    }
                }

                // The tag is recorded before it grows, and the handler's tag advances only from
                // the second click on: click 1 records 1 and leaves objectTutorialTag at 2, while
                // click 2 records 2, increments the handler tag and leaves 3.
                TutorialHandler.Instance.tagFocusedBooster = objectTutorialTag;

                // Increment text index
                if(objectTutorialTag > 1)
                {
                    TutorialHandler.Instance.IncrementTag();
                }
                objectTutorialTag++;
            }
            else if (event_occurred == TutorialEvent.OBS_BLOCKER_DESTROYED && TutorialHandler.Instance.GetLevel() == 13)
            {
                // On level 13 the tutorial ends when an axe destroys a blocker after two booster
                // clicks (objectTutorialTag at 3); otherwise the hand and crosshair go back to the
                // booster button for the next round.
                bool ended = false;
                BoosterConstants.MainGameBoosterType type = (BoosterConstants.MainGameBoosterType)tutorialParams.GetIntExtra("type", 0);
                if (type == BoosterConstants.MainGameBoosterType.AXE && objectTutorialTag >= 3)
                {
                    ended = true;
                    HideHandObject();

                    Parameters enableParams = new Parameters();
                    enableParams.PutExtra("clickable", false);
                    // Booster buttons are made unclickable before the handler ends the tutorial.
                    EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_SETBOOSTERCLICKABLE, enableParams);

                    TutorialHandler.Instance.EndTutorial();
                }

                if(!ended)
                {
                    Vector3 targetPos = TutorialUtils.AssignHandOnBoosterButton(this, (BoosterConstants.MainGameBoosterType)TutorialHandler.Instance.TutorialBoosterType);
                    TutorialHandler.Instance.ShowCrosshairOnBooster();
                }
            }
            else if ((event_occurred == TutorialEvent.BOMB_CREATED_AREA ||
                 event_occurred == TutorialEvent.BOMB_CREATED_LINE ||
                 event_occurred == TutorialEvent.BOMB_CREATED_COLOR))
            {
                // In booster tutorials a created bomb becomes the crosshair and handbooster
                // target; the event maps AREA to AREA_BOMB, LINE to CROSS_BOMB and COLOR to
                // COLOR_BOMB.
                if (TutorialHandler.Instance.IsTutorialBoosterActive())
                {
                    GravityBombHandler bombHandler = GamePlayManager.Instance.GetBombHandler();
                    BombType bType = BombType.AREA_BOMB;
                    if (event_occurred == TutorialEvent.BOMB_CREATED_LINE)
                    {
                        bType = BombType.CROSS_BOMB;
                    }
                    else if (event_occurred == TutorialEvent.BOMB_CREATED_COLOR)
                    {
                        bType = BombType.COLOR_BOMB;
                    }
                    // When no bomb of that type exists, the crosshair and hand stay where they
                    // are.
                    GravityBomb bomb = bombHandler.GetBombOfType(bType);
                    if (bomb != null)
                    {
                        TutorialHandler.Instance.GetCrosshairHandler().SetTarget(bomb.gameObject);
                        Transform hand = transform.FindChild("handbooster");
                        if(hand != null)
                        {
                            // Provoke crosshair to follow object
                            HandFollower handFollower = hand.gameObject.GetComponent<HandFollower>();
                            if (handFollower != null)
                            {
                                handFollower.SetTarget(bomb.gameObject);
                            }
                        }
                    }
                }
            }
            else if(event_occurred == TutorialEvent.BOMB_EXPLODED_AREA && level == 2)
            {
            }
            else if (event_occurred == TutorialEvent.BOMB_EXPLODED_AREA ||
                 event_occurred == TutorialEvent.BOMB_EXPLODED_LINE ||
                 event_occurred == TutorialEvent.BOMB_EXPLODED_COLOR)
            {
                // Level 2's area explosion is caught by the empty branch above and never gets
                // here; other explosions in booster tutorials end the run once objectTutorialTag
                // reaches 3, and otherwise the hand goes back to the booster button.
                if (TutorialHandler.Instance.IsTutorialBoosterActive())
                {                 
                    bool ended = false;
                    BoosterConstants.MainGameBoosterType type = (BoosterConstants.MainGameBoosterType)tutorialParams.GetIntExtra("type", (int)BoosterConstants.MainGameBoosterType.WHIRLWIND);
                    int maxTags = 3;
                    if (objectTutorialTag >= maxTags)
                    {
                        ended = true;
                        HideHandObject();

                        Parameters enableParams = new Parameters();
                        enableParams.PutExtra("clickable", false);
                        EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_SETBOOSTERCLICKABLE, enableParams);

                        TutorialHandler.Instance.EndTutorial();
                    }

                    if (!ended)
                    {
                        Vector3 targetPos = TutorialUtils.AssignHandOnBoosterButton(this, (BoosterConstants.MainGameBoosterType)TutorialHandler.Instance.TutorialBoosterType);
                        TutorialHandler.Instance.ShowCrosshairOnBooster();
                    }
                }
            }
            else if (event_occurred == TutorialEvent.BOSS_HIT)
            {
                // A boss hit plays the tutorial20_1 clip and moves the boss hand and the
                // black-screen focus onto the HUD life bar.
                StartAnimation("tutorial20_1");
                TutorialHandler.Instance.SwitchBlackScreen("black20_1");
                View hudView = ViewHandler.Instance.FindActiveView("GameHUDPanel");
                if( hudView != null)
                {
                    GameHudScreen hud = hudView.GetComponent<GameHudScreen>();
            
                    Vector3 lifeBarPos = hud.GetLifeBarPos();
                    // The life bar position is a screen point; the tutorial camera converts it to
                    // the world, then it is set to depth -1 and lowered half a unit.
                    lifeBarPos = TutorialHandler.Instance.tutorialCamera.ScreenToWorldPoint(lifeBarPos);
                    lifeBarPos.z = -1f;
                    lifeBarPos.y -= 0.5f;

                    TutorialUtils.AssignChildToPosition(this, "handboss", lifeBarPos);
                    TutorialHandler.Instance.SetBlackScreenPosition(lifeBarPos);

                    Transform handcubes = transform.FindChild("handcubes");
                    if(handcubes != null)
                    {
                        handcubes.gameObject.SetActive(false);
                    }
                } 
            }
            else if(event_occurred == TutorialEvent.ROTTENMEAT_DESTROYED)
            {
                // Removing rotten meat advances the tag, hides the hint and replays the handcubes2
                // animation.
                TutorialHandler.Instance.IncrementTag();
                HideIngameObject();
                Transform hand = transform.FindChild("handcubes2");
                if (hand != null)
                {
                    Animation anim = hand.gameObject.GetComponent<Animation>();
                    if (anim != null)
                    {
                        anim.Play();
                    }
                }
            }
            else if (event_occurred == TutorialEvent.DELAY_EVENT && level == 999)
            {
                    JumpToHud();
            }
            // Runs for every matched event, including those with no branch.
            IncrementEventIndex();

            // If the next required event is DELAY_EVENT, a timer posts it later, so that step
            // needs no player action.
            if (IsExpectingEvent(TutorialEvent.DELAY_EVENT))
            {
                CreateDelayEventTimer();
            }
            return false; // let the event keep on broadcasting, in case other tutorials are activated
        }

        /// <summary>
        /// TutorialController also calls this after a match.
        /// </summary>
        public void IncrementEventIndex()
        {
            ++eventIdx;
        }

        /// <summary>
        /// Switches the display to its HUD clip and puts the HUD hand and the black-screen focus
        /// over a HUD target.
        /// </summary>
        void JumpToHud()
        {
            HideIngameObject();
            Animation anim = GetComponent<Animation>();
            if (anim != null)
            {
                // The clip name follows the level, so level 3 gives tutorial3_hud, while levels 5
                // and 999 share tutorialJumptoTop.
                string clipName = "tutorial" + level + "_hud";
                if (level == 5 || level == 999)
                {
                    clipName = "tutorialJumptoTop";
                }
                anim.clip = anim.GetClip(clipName);
                anim.Play();
            }
            
            // Move hand to hud
            Transform hand = transform.FindChild("handmoves");
            // Falls back to the DisplayHands HUD hand when there is no handmoves child.
            if (hand == null && displayHands != null)
            {
                GameObject handHud = displayHands.GetHand(HandType.HAND_HUD);
                if (handHud != null)
                {
                    hand = handHud.transform;
                }
            }
            if (hand != null && ViewHandler.Instance.IsViewExisting("GameHUDPanel"))
            {
                GameHudScreen hud = (GameHudScreen)ViewHandler.Instance.FindActiveView("GameHUDPanel");
                // Default screen point, replaced by the first goal position on levels 3, 5, 41 and
                // 999 when the HUD reports any goals.
                Vector3 hudTargetPosition = new Vector3(100, 20, 0);
                if (level == 3 || level == 41 || level == 5 || level == 999)
                {
                    List<Vector3> meatGoalPositions = hud.GetGoalsPositions();
                    if (meatGoalPositions != null && meatGoalPositions.Count > 0)
                    {
                        hudTargetPosition = meatGoalPositions[0];
                    }
                }
                // Screen point to world point through the tutorial camera; depth -1 keeps the hand
                // in front.
                hudTargetPosition = TutorialHandler.Instance.tutorialCamera.ScreenToWorldPoint(hudTargetPosition);
                hudTargetPosition.z = -1f;
                hand.transform.position = hudTargetPosition;
                hand.gameObject.SetActive(true);

                TutorialHandler.Instance.SetBlackScreenPosition(hudTargetPosition);
            }
        }

        public void CreateDelayEventTimer()
        {
            // The timer is a child object, so it is destroyed along with this display.
            GameObject timerObj = new GameObject("timer");
            timerObj.transform.parent = transform;
            CountdownTimer timer = timerObj.AddComponent<CountdownTimer>();
            // After 5 seconds a DELAY_EVENT tutorial event is posted, standing in for the
            // player action.
            timer.SetupTimer(5f);
            timer.onTimerEnded = EndedDelayEvent;
            timer.StartTimer();
        }

        /// <summary>
        /// Posts DELAY_EVENT through the TUTORIAL_EVENT broadcast, in the same event extra that
        /// ProcessTutorialEvent reads.
        /// </summary>
        void EndedDelayEvent()
        {
            Parameters tutorialParams = new Parameters();
            tutorialParams.PutExtra("event", (int)TutorialEvent.DELAY_EVENT);
            EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_EVENT, tutorialParams);
        }

        public bool InputRequired
        {
            get
            {
                return inputRequired;
            }
        }

        /// <summary>
        /// Null events never complete, while an empty array counts as complete at once, since 0
        /// &gt;= 0.
        /// </summary>
        public bool HasCompletedTutorials()
        {
            if (requiredEvents != null)
            {
                return (eventIdx >= requiredEvents.Length);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Cross and line bombs both need BOMB_EXPLODED_LINE; bomb types not listed here never
        /// count.
        /// </summary>
        public bool RequiresBombExplosion(BombType btype)
        {
            if (btype == BombType.AREA_BOMB)
            {
                return IsExpectingEvent(TutorialEvent.BOMB_EXPLODED_AREA);
            }
            else if (btype == BombType.CROSS_BOMB ||
                     btype == BombType.LINE_BOMB)
            {
                return IsExpectingEvent(TutorialEvent.BOMB_EXPLODED_LINE);
            }
            else if (btype == BombType.COLOR_BOMB)
            {
                return IsExpectingEvent(TutorialEvent.BOMB_EXPLODED_COLOR);
            }
            return false;
        }

        /// <summary>
        /// Must run before UnPause, which reuses the clip name and speed saved here.
        /// </summary>
        public void Pause()
        {
            prePauseState = gameObject.activeSelf;
            gameObject.SetActive(false);

            Animation anim = GetComponent<Animation>();
            if (anim != null)
            {
                prePauseAnimClip = anim.clip.name;
                prePauseAnim = anim.IsPlaying(prePauseAnimClip);
                prePauseAnimSpeed = anim[prePauseAnimClip].speed;
                // Speed 0 freezes the clip at its current time instead of stopping it.
                anim[prePauseAnimClip].speed = 0f;

                Debug.Log("Playing: " + prePauseAnim);
            }

            int count = ingameTutorialObjects.Count;
            // Walking backwards lets RemoveAt prune destroyed objects without skipping entries;
            // only active objects are hidden.
            for (int i = count - 1; i >= 0; --i)
            {
                GameObject tobj = ingameTutorialObjects[i];
                if (tobj != null)
                {
                    if (tobj.activeSelf)
                    {
                        tobj.SetActive(false);
                    }
                }
                else if(tobj == null)
                {
                    ingameTutorialObjects.RemoveAt(i);
                }
            }
        }

        public void UnPause()
        {
            // Restores the state recorded by Pause, so a display that was hidden before pausing
            // stays hidden.
            gameObject.SetActive(prePauseState);

            Animation anim = GetComponent<Animation>();
            if (anim != null)
            {
                anim[prePauseAnimClip].speed = prePauseAnimSpeed;
                // Until the intro has finished, the clip restarts from the beginning instead of
                // resuming.
                if (!introFinished)
                {
                    anim.Stop();
                    anim.Play(prePauseAnimClip);
                }
            }

            int count = ingameTutorialObjects.Count;
            // Every surviving tracked object is activated, whatever its state before Pause, and
            // destroyed ones are pruned.
            for (int i = count - 1; i >= 0; --i)
            {
                GameObject tobj = ingameTutorialObjects[i];
                if(tobj != null)
                {
                    tobj.SetActive(true);
                }
                else if (tobj == null)
                {
                    ingameTutorialObjects.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Falls back to the world origin when there is no bosstarget child.
        /// </summary>
        public Vector3 GetBossTarget()
        {
            Vector3 target = Vector3.zero;
            Transform bossTarget = transform.FindChild("bosstarget");
            if(bossTarget != null)
            {
                target = bossTarget.transform.position;
            }
            return target;
        }

        public void EndTutorial()
        {
            TutorialHandler.Instance.EndTutorial();
        }

        /// <summary>
        /// Null when there is no DisplayHands or that hand has been removed.
        /// </summary>
        public GameObject GetHandDisplay(HandType htype)
        {
            GameObject hand = null;

            if(displayHands != null)
            {
                hand = displayHands.GetHand(htype);
            }

            return hand;
        }

        /// <summary>
        /// Only the two bomb hands can be removed; other types are ignored.
        /// </summary>
        public void RemoveHandDisplay(HandType htype)
        {
            if (displayHands != null)
            {
                if(htype == HandType.HAND_BOMB1)
                {
                    displayHands.RemoveHandBomb1();
                }
                else if (htype == HandType.HAND_BOMB2)
                {
                    displayHands.RemoveHandBomb2();
                }
            }
        }

        // Use when explicilty text added that requires hand object
        public void ShowHandObject()
        {
            if (handObject != null)
            {
                handObject.SetActive(true);
            }
        }

        /// <summary>
        /// Hides the handler's shared hands as well as this display's own hand.
        /// </summary>
        public void HideHandObject()
        {
            TutorialHandler.Instance.Hands.HideAndDeactivate();
            if (handObject != null)
            {
                handObject.SetActive(false);
            }
        }

        public GameObject GetHandObject()
        {
            return handObject;
        }

        /// <summary>
        /// Within this class, only this and StartDisplayAnimation's reset change the text index,
        /// and advancing always shows the new text.
        /// </summary>
        public void IncrementText()
        {
            textCounter++;
            SetText(textCounter);
        }

        public  void SetText(int textIndex)
        {
            // The key is built from level and index, so level 3 index 2 gives TUTORIAL_INGAME_3_2;
            // a lookup that returns the key unchanged counts as missing text and shows as empty.
            string text = "TUTORIAL_INGAME_" + level + "_" + textIndex;
            string content = Localization.Get(text);
            if (text == content)
            {
                content = string.Empty;
            }

            if (textObject != null)
            {
                textBubble.SetText(content);
            }

            // The tutorial panel always receives the text, even when it is empty.
            TutorialHandler.Instance.Panel.SetText(content);
        }

        public void SkipClicked()
        {
            // Moving the cursor to the end makes IsExpectingEvent false and HasCompletedTutorials
            // true before the controller gets the skip.
            eventIdx = requiredEvents.Length;
            TutorialController tc = base.gameObject.GetComponent<TutorialController>();
            if (tc != null)
            {
                tc.SkipClicked();
            }
        }
    }
}
