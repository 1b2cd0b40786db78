/*
 * Final state of the bomb handler's state machine. Start arms a fixed 0.1-second delay, and Update
 * counts it down each frame before deciding whether the level passed. On a fail it reports that
 * the move limit was reached. On a pass it arms a second timer from the handler's ShowResultDelay,
 * and when that runs out it posts INGAME_ALLBOMBS_TRIGGERED. Both timers fire once, and only Start
 * arms them again.
 */
using UnityEngine;

namespace GravityBombs {
    public class BombHandlerStateEnd : BombHandlerState {

        private const float END_DELAY = 0.1f;
        private float delayTimer;
        private bool countdownDelayEnabled;

        private float showResultsTimer;
        private bool countdownShowResultsEnabled;

        /// <summary>
        /// Counts Start calls over this object's lifetime and is never reset, so any call after the
        /// first is logged.
        /// </summary>
        private int callCounter = 0;

        public BombHandlerStateType GetStateType() {
            return BombHandlerStateType.END;
        }

        public void Start( GravityBombHandler bHandler ) {
            callCounter++;
            if (callCounter > 1) {
                Debug.Log("End was called more than once : " + callCounter);
            }

            countdownDelayEnabled = true;
            delayTimer = END_DELAY;

            countdownShowResultsEnabled = false;
            showResultsTimer = 0;
        }

        public void Update( GravityBombHandler bHandler ) {

            // 1. Countdown delay - to make sure all match reactions are done -- Delay post bombs triggered
            if (countdownDelayEnabled)
            {
                delayTimer -= Time.deltaTime;

                // At 60 frames per second, 0.1 seconds runs out after about 6 frames.
                if( delayTimer <= 0 )
                {
                    countdownDelayEnabled = false;

                    DelayedPostBombsTriggered(bHandler);
                }
            }

            // 2. Countdown results show delay - Start countdown to show results alters
            if( countdownShowResultsEnabled ) {
				// This block runs after the first block in the same Update, so a ShowResultDelay
				// of 0 or less broadcasts in the same frame as the pass check.
				showResultsTimer -= Time.deltaTime;

				if( showResultsTimer <= 0 ) {
					countdownShowResultsEnabled = false;

					BroadcastShowResults();
				}
			}
        }

        public void End( GravityBombHandler bHandler ) {

        }

        private void DelayedPostBombsTriggered(GravityBombHandler bHandler)
        {
            // The result is stored on the handler, and either the objectives or GameEndHandler can
            // mark a pass.
            bHandler.IsLevelPass = GameRules.Instance.GetObjectives().CheckComplete(false) || GameEndHandler.Instance.HasPassedLevel();

            if (!bHandler.IsLevelPass)
            {
                // A fail leaves the results timer unarmed, so this state never broadcasts on that
                // path.
                GameRules.Instance.GetLimits().MoveLimitReached();
            }
            else {
                countdownShowResultsEnabled = true;
                showResultsTimer = bHandler.ShowResultDelay;

                int bombCount = bHandler.GetBombCount();
                if (bombCount > 0)
                {
                    Debug.Log("Showing end summary with bombs remaining : " + bombCount);
                }
            }
        }

		private void BroadcastShowResults() {
			EventBroadcaster.Instance.PostEvent(EventNames.INGAME_ALLBOMBS_TRIGGERED);
		}
    }
}
