/*
 * Periodically highlights the obstacles that the current level's objective asks the player to
 * clear. In Start, only levels with a destroy or impurity objective build the blocker-type list
 * and subscribe to events. The game-start event creates a countdown whose end calls ShowHint.
 * ShowHint plays each matching blocker's animation, bursts particles over them and restarts the
 * countdown. Pause events stop and resume the timer, and each score update restarts it, so hints
 * appear only after a stretch without scoring.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GravityCore;

public class ObstacleHintHandler : MonoBehaviour {
    [Header("Hint time is used is from OBSTACLE_HINT_TIME in game constants config")]
    [SerializeField]
    private GravityBlockerHandler blockerHandler;

    /// <summary>
    /// Stays null until StartHint runs, so every other handler checks it before use.
    /// </summary>
    CountdownTimer timer;

    /// <summary>
    /// Blocker types to hint, filled once by ProcessObjectives.
    /// </summary>
    List<BlockerType> blockerTypeList = new List<BlockerType>();

        	void Start () {
		int currLevel = LevelProgressionManager.Instance.GetCurrentLevel();
		if( LevelDataHolder.Instance.HasDestroyObjective( currLevel ) || LevelDataHolder.Instance.HasImpurityObjective( currLevel ) ) {
			ProcessObjectives( currLevel );
			
			// Event Listening to Interval Hint and Start Hint.
            EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_HINT_OBSTACLE, ShowHint);
            EventBroadcaster.Instance.AddObserver( EventNames.ON_INGAME_START, StartHint );
			EventBroadcaster.Instance.AddObserver(EventNames.ON_PAUSESTATE_STOPPED, UnPause);
			EventBroadcaster.Instance.AddObserver(EventNames.ON_PAUSESTATE_START, Pause);
			EventBroadcaster.Instance.AddObserver(EventNames.ON_UPDATE_SCORE, Reset);
		}
	}
	
	private void ProcessObjectives( int currLevel ) {
		GravitySimpleLevelData thisLevelData = LevelDataHolder.Instance.GetLevelData(currLevel);
		if( thisLevelData != null ) {
			int newObjType = thisLevelData.GetObjectiveType();
			
			// Type 1 lists its target types as numeric strings, each parsed and cast to
			// BlockerType; int.Parse throws on a non-number. Types 3 and 6 add a single impurity
			// type, and any other type adds nothing.
			if(newObjType == 1) {
				foreach( string destroy in thisLevelData.objectiveCollectType) {
					blockerTypeList.Add( (BlockerType) int.Parse(destroy) )  ;
				}
			}
			else if( newObjType == 3 ) {
				blockerTypeList.Add( BlockerType.IMPURITY )  ;
			} 
			else if( newObjType == 6 ) {
				blockerTypeList.Add( BlockerType.IMPURITY_CONTAGIOUS )  ;
			} 
		}
	}

    void OnDestroy() {
        EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.TUTORIAL_HINT_OBSTACLE, ShowHint);
        EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.ON_INGAME_START, StartHint);
		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.ON_PAUSESTATE_START, Pause);
		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.ON_PAUSESTATE_STOPPED, UnPause);
		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.ON_UPDATE_SCORE, Reset);
    }

	void StartHint () {
		timer = GetComponent<CountdownTimer>();
		// Called on game start. The timer calls ShowHint each time it ends.
		timer.SetupTimer(GameConstants.Instance.Get<float>("OBSTACLE_HINT_TIME"));
		timer.StartTimer();
        timer.onTimerEnded = ShowHint;
	}

	void ShowHint () {
		// If a blocker highlight is still running, the countdown restarts and the highlights are
		// rewound instead of a new hint being stacked.
		if(GravityBlockerUtils.IsBlockerHinting) {
			//Retry hint if hinting is still occuring
			if(timer != null) {
				timer.StartTimer();
				
				HideHint();
				
			}
			return;
		}
		
        // With input blocked, the hint is skipped and the timer is not restarted, so hints wait
        // until Reset or another ShowHint call starts it again.
        if (!GamePlayManager.Instance.AllowInput()) {
            return;
        }

		List<GameObject> hintObjList = new List<GameObject>();

        // When IMPURITY is in the list, any blocker with IsImpurity set also matches, beyond exact
        // type matches.
        bool hasImpurity = blockerTypeList.Contains(BlockerType.IMPURITY);
        foreach (GravityBlocker blocker in blockerHandler)
        {
            if ((hasImpurity && blocker.IsImpurity) || blockerTypeList.Contains(blocker.Type))
            {
                if (blocker == null)
                continue;

                hintObjList.Add(blocker.gameObject);

                if (blocker.animation != null)
                {
                    blocker.animation.Play();
                }
            }
        }
		
		// Particles are requested even for an empty list, but the sound plays only when something
		// was found.
		ParticleHandler.Instance.PlayParticlesAt("HintingObstaclesParticleBurst", hintObjList, false, 2.0f, 20);

		if(hintObjList.Count > 0)
			SoundManager.Instance.PlaySFX("obstacleHint", 0f, 1f);
		
		if(timer != null) {
			timer.StartTimer();
		}
	}

	public void HideHint()
    {
        foreach (GravityBlocker blocker in blockerHandler)
        {
			// Matches by exact type only, unlike the wider IsImpurity match in ShowHint.
			if(blockerTypeList.Contains(blocker.Type)) {
				if(blocker.animation != null)
				{
					// Rewind followed by Sample applies the clip's first frame before Stop, so the
					// blocker returns to its starting pose instead of freezing mid-highlight.
					blocker.animation.Rewind("HighlightAnimation");
					blocker.animation.Sample();
					blocker.animation.Stop("HighlightAnimation");
				}
			}
		}
	}

    /// <summary>
    /// Bound to score updates; restarts the countdown from its full time.
    /// </summary>
    public void Reset() {
		if(timer != null) {
			timer.StartTimer();
		}
	}

	public void Pause () {
		if(timer != null) {
			timer.StopTimer();
		}
	}

	public void UnPause () {
		if(timer != null) {
			timer.ResumeTimer();
		}
	}
}
