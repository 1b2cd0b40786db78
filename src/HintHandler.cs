/*
 * Drives in-game hints. After a start delay, one countdown timer alternates between two phases:
 * finding a group of connected cubes to highlight, and ending that highlight. A separate shuffle
 * countdown in Update asks for a shuffle when no group is large enough and no bombs are left.
 * Broadcast events start the system, toggle whether hints may show and reset the shuffle
 * countdown. hintList holds the highlighted cubes, and clearing it first stops their animations
 * and the looping sound. Pausing freezes the shuffle and connection checks in Update, but not the
 * start delay.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * HintHandler
 * 
 * This handles the hinting for this game.
 */
public class HintHandler : MonoBehaviour {
	public enum HintingType {
		LARGEST = 0,
		SMALLEST = 1,
		RANDOM = 2
	}

	/// <summary>
	/// Current pulse scale, changed only by ActivateCubeHintScales.
	/// </summary>
	private float scale = 1f;
	private bool isDelayTimer = true; 
	/// <summary>
	/// Overwritten in Awake with the CountdownTimer's own Duration, which becomes the length of
	/// both the search phase and the display phase.
	/// </summary>
	private float hintDuration=4.0f; 
	/// <summary>
	/// Picks which group StartHintingCubes looks for. Any value other than SMALLEST or RANDOM falls
	/// back to the biggest group.
	/// </summary>
	private Balancing.DC_HintingPriority hintPriority = Balancing.DC_HintingPriority.RANDOM ;

    /// <summary>
    /// Smallest group size worth hinting. A smaller biggest group counts as no valid move and can
    /// lead to a shuffle request.
    /// </summary>
    [SerializeField]
    private int hintMinimum;

	private CountdownTimer hintTimer;

	private List<GravityTouchElement> allElements;

	// Only those that will be hinted
	[SerializeField]
	private List<GravityTouchElement> hintList;

	private int hintCounter;
	private bool isHintActive;

	private bool isPause;

	[SerializeField]
	private bool LimitedHint;

    #region HintModifications
    [SerializeField]
    private float minScale;

    [SerializeField]
    private float maxScale;

    [SerializeField]
    private float incrementScale;

    [SerializeField]
    private float delayFirstTimer;

    [SerializeField]
    private float resetHintTimer;

    /// <summary>
    /// Counts down the start delay in Update. ProceedStart runs once, on the frame it reaches zero
    /// or below.
    /// </summary>
    private float firstTimer;
    private bool allowHints;
    private bool hintAnimationPlaying;

    /// <summary>
    /// Not reset when a new hint begins, so the first connection check of a hint can come sooner
    /// than one second.
    /// </summary>
    private float hintDistanceCheckTimer;
    #endregion HintModifications

    private float shuffleTimer;
    /// <summary>
    /// Shuffle interval read from game constants in Awake. shuffleTimer counts down from this
    /// value.
    /// </summary>
    private float MAX_TIMER;
    private bool isShuffle;

	public bool PauseState {
		get {
			return isPause;
		}
	}

	void Awake() {
		allElements = new List<GravityTouchElement>();
		hintList = new List<GravityTouchElement>();
		isHintActive = false;
		isPause = false;
        allowHints = false;
		// Requires a CountdownTimer on the same object.
		hintTimer = GetComponent<CountdownTimer>();
        hintDuration = hintTimer.Duration;
        MAX_TIMER = GameConstants.Instance.Get<float>("SHUFFLE_TIME");

        shuffleTimer = MAX_TIMER;
	}

    void Start() {
        EventBroadcaster.Instance.AddObserver(EventNames.ON_INGAME_START, StartHintSystem);
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_TRIGGER_ALLOWHINTS, AllowHints);
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_TRIGGER_DISALLOWHINTS, DisallowHints);
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_CUBES_ADDED, ResetShuffleTimer);
    }

    //USE THIS IF HintHandler GETS DESTROYED
    void OnDestroy() {
        // Unsubscribes by event name alone, unlike ObstacleHintHandler, which also passes its
        // callback.
        EventBroadcaster.Instance.RemoveObserver(EventNames.ON_INGAME_START);
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_TRIGGER_ALLOWHINTS);
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_TRIGGER_DISALLOWHINTS);
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_CUBES_ADDED);
    }

    void Update() {
        // This runs even while paused, since it sits outside the isPause check.
        if (firstTimer > 0f) {
            firstTimer -= Time.deltaTime;
            if (firstTimer <= 0f) {
                ProceedStart();
            }
        }

        if (isPause == false) {
            if (isShuffle) {
                // After a shuffle request, shuffleTimer is doubled above MAX_TIMER, so this check
                // halts the countdown until ResetShuffleTimer or QuickResetHint brings it back in
                // range. With a 10 s interval it becomes 20 and stays there.
                if (shuffleTimer <= MAX_TIMER) {
                    shuffleTimer -= Time.deltaTime;

                    if (shuffleTimer <= 0f) {
                        // Reset before CheckShuffle, which may double it again.
                        shuffleTimer = MAX_TIMER;
                        CheckShuffle();
                    }
                }
            }

            // While highlighted cubes animate, their connection is rechecked once a second. If a
            // move broke the group, ForceResetHint drops the hint and restarts the search phase.
            if (hintAnimationPlaying && hintList.Count > 0) {
                hintDistanceCheckTimer -= Time.deltaTime;
                if (hintDistanceCheckTimer <= 0f) {
                    hintDistanceCheckTimer = 1f;

                    bool isConnected = GravityHintUtils.CheckElementsConnected(hintList);
                    if (!isConnected) {
                        ForceResetHint();
                    }
                }
            }
        }
    }

    //CALLED WHEN WE NEED TO ACTIVATE THIS SCRIPT
    public void StartHintSystem() {
        // Only arms the delay; the hint timer and shuffle checks begin in ProceedStart.
        firstTimer = delayFirstTimer;
        isDelayTimer = true;
    }

    private void ProceedStart() {
        isDelayTimer = false;
        // First phase: when the timer ends, ReportFindHint searches for a group.
        hintTimer.onTimerEnded = ReportFindHint;
        hintTimer.SetupTimer(hintDuration);
        hintTimer.StartTimer();

        isShuffle = true;
    }

    public void AllowHints() {
        allowHints = true;
    }

    public void DisallowHints() {
        allowHints = false;
    }

    public void ResetShuffleTimer() {
        shuffleTimer = MAX_TIMER;
    }

    private void CheckShuffle() {
        //IF NOT IN TUTORIAL MODE AND HINTING IS NOT ALREADY ACTIVE
        if (!LandaRen.TutorialHandler.Instance.IsTutorialActive() && !isHintActive) {
            if (!GamePlayManager.Instance.AllowInput()) {
                return;
            }

            if (GravityInGame.GamePlayVariables.IsScrolling) {
                return;
            }

            List<GravityTouchElement> cubeList = GravityHintUtils.GetBiggestGroupedElements();
            if (cubeList != null) {
                if (cubeList.Count < hintMinimum) {
                    // ForceResetHint restarts the hint timer and ForceStopHintTimer then stops it,
                    // so the hint cycle is left halted after this branch.
                    ForceResetHint();
                    ForceStopHintTimer();
                    ClearHintList();

                    int numBombs = GamePlayManager.Instance.GetBombHandler().GetBombCount();
                    if (numBombs <= 0) {
                        ResetShuffleTimer();

                        // Doubling lifts shuffleTimer above MAX_TIMER, which suspends the
                        // countdown in Update until it is reset.
                        shuffleTimer *= 2f;
                        EventBroadcaster.Instance.PostEvent(EventNames.INGAME_TRIGGER_SHUFFLE);
                    }
                }
            }
        }
    }

    // Sets the hinting priority
    public void SetHintingPriority(Balancing.DC_HintingPriority newPriority) {
        hintPriority = newPriority;
    }

    /// <summary>
    /// Timer callback for the search phase. Scrolling calls StopHint, which stops the timer, and
    /// the early return skips any restart. Falling cubes or a delayed touch retry after 1.5 s.
    /// Otherwise a group is highlighted and the same timer is reused for the display phase, which
    /// ends in OnEndHint. During a tutorial nothing is searched, but the timer still moves on to
    /// the display phase.
    /// </summary>
    public void ReportFindHint() {
        //IF NOT IN TUTORIAL MODE
        if (!LandaRen.TutorialHandler.Instance.IsTutorialActive()) {
            if (GravityInGame.GamePlayVariables.IsScrolling) {
                StopHint();
                return;
            }

            //WAIT UNTIL THE CUBES ARE FALLEN AND STOPPED
            if (GravityElementHandler.Instance.CheckPhysicsDelayed() || GameInput.TouchDelayed) {
                // QuickResetHint sets its own 1.5 s timer, and returning here keeps the lines
                // below from replacing it.
                QuickResetHint(1.5f);
                return;
            }

            StartHintingCubes();
        }

        hintTimer.SetupTimer(hintDuration);
        hintTimer.onTimerEnded = OnEndHint;
        hintTimer.StartTimer();
    }

    // Finds a list of connected cubes to hint.
    public void StartHintingCubes(bool forceHints = false) {
        // With forceHints set, the biggest group is used and allowHints is ignored.
        List<GravityTouchElement> cubeList = null;
        if (forceHints) {
            cubeList = GravityHintUtils.GetBiggestGroupedElements();
        } else {
            if (hintPriority == Balancing.DC_HintingPriority.SMALLEST) {
                cubeList = GravityHintUtils.GetSmallestGroupedElements();
            } else if (hintPriority == Balancing.DC_HintingPriority.RANDOM) {
                cubeList = GravityHintUtils.GetRandomGroupedElements();
            } else {
                cubeList = GravityHintUtils.GetBiggestGroupedElements();
            }
        }
        // Cleared first, so a failed search leaves isHintActive false.
        isHintActive = false;

        if (cubeList != null) {
            // Example: with hintMinimum 3, a group of 2 goes to the else branch and may request a
            // shuffle, while a group of 3 is highlighted if hints are allowed.
            if (cubeList.Count >= hintMinimum) {
                if (allowHints || forceHints) {
                    isHintActive = true;
                    ClearHintList();
                    for (int i = 0; i < cubeList.Count; ++i) {
                        AddToHintList(cubeList[i]);
                    }
                    StartHintingEffects();
                } else {
                    // A valid group exists but hints are disallowed, so highlights are stopped and
                    // the hint timer is left halted.
                    ForceResetHint();
                    ForceStopHintTimer();
                }
            } else {
                ClearHintList();
                int numBombs = GamePlayManager.Instance.GetBombHandler().GetBombCount();
                if (numBombs <= 0) {
                    ResetShuffleTimer();
                    shuffleTimer *= 2f;
                    EventBroadcaster.Instance.PostEvent(EventNames.INGAME_TRIGGER_SHUFFLE);
                }
            }
        } else {
            // A null result is handled like a group that is too small.
            ClearHintList();
            int numBombs = GamePlayManager.Instance.GetBombHandler().GetBombCount();
            if (numBombs <= 0) {
                ResetShuffleTimer();
                shuffleTimer *= 2f;
                EventBroadcaster.Instance.PostEvent(EventNames.INGAME_TRIGGER_SHUFFLE);
            }
        }
    }

    /// <summary>
    /// Display phase over: the highlight is removed and searching resumes after another full
    /// duration.
    /// </summary>
    private void OnEndHint() {
        StopHint();

        hintTimer.SetupTimer(hintDuration);
        hintTimer.onTimerEnded = ReportFindHint;
        hintTimer.StartTimer();
    }

    // Stops hinting.
    public void StopHint() {
		// Order matters: ResetCubeScales reads hintList before ClearHintList empties it.
		hintTimer.StopTimer();
		ResetCubeScales();
		ClearHintList();
	}

    public void ForceResetHint() {
        StopHint();

        hintTimer.SetupTimer(hintDuration);
        hintTimer.onTimerEnded = ReportFindHint;
        hintTimer.StartTimer();
    }

    /// <summary>
    /// The shuffle countdown is also pulled to resetTime, clamped between 1 s and MAX_TIMER. With
    /// 1.5 and a 10 s interval it becomes 1.5, which also restarts a suspended countdown.
    /// </summary>
    public void QuickResetHint(float resetTime = 1f) {
        StopHint();

        hintTimer.SetupTimer(resetTime);
        hintTimer.onTimerEnded = ReportFindHint;
        hintTimer.StartTimer();

        shuffleTimer = Mathf.Clamp(resetTime, 1f, MAX_TIMER);
    }

	/// <summary>
	/// Stops highlights and leaves the hint timer halted until ForceResetHint, QuickResetHint or
	/// ProceedStart restarts it.
	/// </summary>
	public void ForceStopHintTimer() {
		StopHint();
		hintTimer.StopTimer();
	}

	public void StopHintTimer() {
		hintTimer.StopTimer();
	}
	
	public void ResumeHintTimer() {
		hintTimer.ResumeTimer();
	}

	//===============================================================================================\\
	// List Management \\
	public void AddToAllElementList(GravityTouchElement element) {

		// A null element is logged but still added.
		if (element == null) {
			Debug.Log("NULL ELEMENT");
		}
		
		// allElements is only created in Awake, so this covers calls that come before Awake.
		if (allElements == null) {
			Debug.Log("NULL allElements");
			allElements = new List<GravityTouchElement>();
		}

		allElements.Add(element);
	}
	
	/// <summary>
	/// Returns the live list, so changes made by callers affect this handler.
	/// </summary>
	public List<GravityTouchElement> GetAllElementList() {
		return allElements;
	}
	
	public void RemoveFromAllElementList(GravityTouchElement element) {
		allElements.Remove(element);
	}
	
	public void ClearAllElementList() {
		allElements.Clear();
	}

	/// <summary>
	/// Duplicates are rejected and return false, so the counter only counts new entries.
	/// </summary>
	public bool AddToHintList(GravityTouchElement element) {
		if (hintList.Contains(element)) {
			return false; 
		}
		
		hintList.Add(element);
		++hintCounter;
		return true;
	}
	
	public List<GravityTouchElement> GetHintList() {
		return hintList;
	}
	
	/// <summary>
	/// Tells the tile it stopped moving before removing it from hintList.
	/// </summary>
	public void RemoveFromHintList(GravityTouchElement element) {
		GravityTile gravityTile = element.GetComponent<GravityTile>();
		if (gravityTile != null) {
			gravityTile.StoppedMoving();
		}
		
		hintList.Remove(element);
	}
	
	/// <summary>
	/// StopHintingCubes walks the current entries, so it must run before the list is emptied.
	/// </summary>
	public void ClearHintList() {
		StopHintingCubes();
		
		hintCounter = 0;
		hintList.Clear();
	}

	public void SetPauseState(bool pause) {
		isPause = pause;
	}

	//=================================================================================================\\
	// Effects \\
	private void StartHintingEffects() {
        SoundManager.Instance.PlaySFX("dragon_hint", 0f, 1f);//LOOPING DRAGON SFX

        //ANIMATING THE CUBES
		int size = hintList.Count;

		for (int i = 0; i < size; ++i) {
			GravityTile gravityTile = hintList[i].GetComponent<GravityTile>();
			if (gravityTile != null) {
				gravityTile.PlayHinting();
			}
		}

        // This flag drives the connection check in Update; an empty list leaves it off.
        hintAnimationPlaying = size > 0;
	}

    private void StopHintingCubes() {
        hintAnimationPlaying = false;

        SoundManager.Instance.StopSFX("dragon_hint");

        for (int i = 0, size = hintList.Count; i < size; ++i) {
            GravityTile gravityTile = hintList[i].GetComponent<GravityTile>();
            if (gravityTile != null) {
                gravityTile.StopAnimations();
            }
        }
    }

    //NOT USED
	//SCALING
	private void ActivateCubeHintScales() {
		// Each call moves scale by incrementScale and applies it to every hinted sprite, and to
		// the children of any blocker a tile is attached to.
		scale+= incrementScale;
		
		for (int i = hintList.Count - 1; i >= 0; --i) {
			hintList[i].ScaleSprite(new Vector3(scale, scale, scale));

            GravityTile g = hintList[i].GetComponent<GravityTile>();
            if (g == null)
            {
                continue;
            }

            if (g.IsAttachedToObstacle())
            {
                GameObject attached = g.GetAttachedObject();
                GravityBlocker blocker = attached.GetComponent<GravityBlocker>();
                List<Transform> listChildren = new List<Transform>();
                for (int j = 0; j < blocker.transform.childCount; ++j)
                {
                    listChildren.Add(blocker.transform.GetChild(j));
                }

                foreach (var item in listChildren)
                {
                    item.GetComponent<SpriteRenderer>().transform.localScale = new Vector3(scale, scale, scale);;
                }
            }
		}
		
		
		// Once scale leaves the range the step flips sign, so it overshoots by one step and swings
		// back. Starting at 1.0 with step 0.1 and a max of 1.2, it goes 1.1, 1.2, 1.3, then 1.2,
		// 1.1, and so on.
		if (scale < minScale || scale > maxScale) {
			incrementScale*= -1;
		}
	}

	/// <summary>
	/// Sets every hinted sprite back to unit scale and clears isHintActive; hintList must still
	/// hold the cubes when this runs.
	/// </summary>
	private void ResetCubeScales() {
		isHintActive = false;

		for(int i = hintList.Count - 1; i >= 0; --i) {
			hintList[i].ScaleSprite(Vector3.one);

            GravityTile g = hintList[i].GetComponent<GravityTile>();
            if (g == null)
            {
                continue;
            }

            if (g.IsAttachedToObstacle())
            {
                GameObject attached = g.GetAttachedObject();
                GravityBlocker blocker = attached.GetComponent<GravityBlocker>();
                List<Transform> listChildren = new List<Transform>();
                for (int j = 0; j < blocker.transform.childCount; ++j)
                {
                    listChildren.Add(blocker.transform.GetChild(j));
                }
            }
		}
	}

	public bool IsHintActive() {
		return isHintActive;
	}

    /// <summary>
    /// True from StartHintSystem until the start delay ends in ProceedStart, and also before the
    /// system first starts.
    /// </summary>
    public bool IsDelayTimer() {
        return isDelayTimer;
    }
}
