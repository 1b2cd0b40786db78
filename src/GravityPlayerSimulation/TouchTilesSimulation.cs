/*
 * Replays a list of touch targets one at a time, with a fixed delay between them.
 * SetElementsToTouch copies the list and touches the first element at once. Update then advances
 * touchTimer and touches the next element each time the timer passes touchDelay. Tiles go to
 * GamePlayManager as hit elements, and bombs get a TriggerPressedBomb message on their parent.
 * Once the index runs past the list, FinishTouches reports the release, hides hints and fires
 * touchEndEvent.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GravityPlayerSimulation
{
    public class TouchTilesSimulation : MonoBehaviour
    {
        const string ON_DRAGOVER = "OnDragOver";
        const string ON_PRESS = "OnPress";

        public delegate void OnTouchEnded();

        [SerializeField]
        private float touchDelay;

        //elements to interact
        private List<GravityTouchElement> touchList = null;
        /// <summary>
        /// Index of the last element touched; the first touch uses 0, and each later step
        /// increments before touching.
        /// </summary>
        private int touchIndex = 0;

        private float touchTimer = 0;

        //touch end event
        public OnTouchEnded touchEndEvent;

        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (HasElements() && UpdateTimer())
            {
                // The timer is set to 0 rather than reduced by touchDelay, so leftover frame time
                // is dropped.
                touchTimer = 0;

                //touch the next element in the list
                if (!TouchNextElement())
                {
                    FinishTouches();
                }
            }
        }

        public void ResetTouches()
        {
            // GamePlayManager hears of a cancel only when touches were still pending.
            if (HasElements())
            {
                touchList.Clear();
                GamePlayManager.Instance.TouchCancelled();
            }
            touchList = null;
            touchIndex = 0;
            touchTimer = 0;
        }

        public void FinishTouches()
        {
            if (HasElements())
            {
                touchList.Clear();
                GamePlayManager.Instance.TouchReleased();
            }

            GamePlayManager.Instance.GetTileHandler().HideTouchedHints();
            GamePlayManager.Instance.GetBombHandler().HideTouchedHints();
            GravityBlockerUtils.HideTouchHint(GamePlayManager.Instance.GetBlockerHandler().GetBlockers());

            touchList = null;
            touchIndex = 0;
            touchTimer = 0;

            if (touchEndEvent != null)
                touchEndEvent();
        }

        public bool HasElements ()
        {
            return (touchList != null && touchList.Count > 0);
        }

        private bool UpdateTimer ()
        {
            touchTimer += Time.deltaTime;
            if (touchTimer >= touchDelay)
                return true;

            return false;
        }

        private bool TouchNextElement ()
        {
            // With three elements and a 0.2 s delay, element 0 is touched at the
            // SetElementsToTouch call, 1 at about 0.2 s and 2 at about 0.4 s. At about 0.6 s the
            // index is 3, TouchElement does nothing, and returning false ends the run.
            touchIndex++;
            TouchElement(touchIndex);

            if (touchIndex >= touchList.Count)
                return false;

            return true;
        }

        private void TouchElement (int elementIdx)
        {
            if (!HasElements ())
                return;

            if (elementIdx >= touchList.Count)
                return;

            GravityTouchElement touchElement = touchList[elementIdx];
            if (touchElement.Destroyed)
            {
                Debug.Log("Element to touch is destroyed!");
                return;
            }

            // Bombs are handed to their parent through SendMessage, and a parent without a
            // receiver is not an error.
            if (touchElement.IsBomb())
            {
                //trigger the bomb
                touchElement.transform.parent.gameObject.SendMessage("TriggerPressedBomb", touchElement,
                    SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                //hit the tile
                bool touchRes = GamePlayManager.Instance.AddHitElement(touchElement);
                if (touchRes)
                {
                    // The element is marked touched only when GamePlayManager accepts the hit.
                    touchElement.SetTouched(true);
                }
            }
        }

        public void SetElementsToTouch (List<GravityTouchElement> elements)
        {
            if (elements == null || elements.Count <= 0)
                return;

            // Any run in progress is cancelled first, so the new list replaces it.
            ResetTouches();

            touchList = new List<GravityTouchElement>();
            touchList.AddRange(elements);

            GameInput.Instance.NothingPressed = false;

            TouchElement(touchIndex);
        }
    }
}
