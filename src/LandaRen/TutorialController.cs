/*
 * Base behaviour for per-tutorial controllers that sit beside a DisplayElement; DisplayElement
 * forwards events and its intro end here, and the virtual methods let subclasses take over the
 * step logic.
 */
using UnityEngine;

namespace LandaRen
{
    public class TutorialController : MonoBehaviour
    {
        /// <summary>
        /// Accepts only the event the display currently expects, then advances the text before the
        /// event index, moves the handler's tag and shows the hands; it returns true, unlike
        /// DisplayElement's own handling.
        /// </summary>
        public virtual bool ProcessTutorialEvent(Parameters tutorialParams)
        {
            DisplayElement display = GetDisplayElement();
            int eventOccurred = tutorialParams.GetIntExtra("event", 0);
            TutorialEvent tEvent = (TutorialEvent)eventOccurred;

            if (!display.IsExpectingEvent(tEvent))
            {
                return false;
            }

            display.IncrementText();
            display.IncrementEventIndex();
            TutorialHandler.Instance.IncrementTag();
            TutorialHandler.Instance.ShowHands();

            // Default implementation, give turn to the player
            // To be overridden by the child tutorial controllers
            return true;
        }

        public virtual void Setup()
        {
            // Default implementation, give turn to the player
            // To be overridden by the child tutorial controllers
            TutorialHandler.Instance.ShowHands();
        }

        public DisplayElement GetDisplayElement()
        {
            return base.gameObject.GetComponent<DisplayElement>();
        }

        public GameHudScreen GetHudScreen()
        {
            // Null when the HUD view does not exist.
            if (ViewHandler.Instance.IsViewExisting("GameHUDPanel"))
            {
                GameHudScreen hud = (GameHudScreen)ViewHandler.Instance.FindActiveView("GameHUDPanel");
                return hud;
            }
            return null;
        }

        public virtual void AnimationEnded()
        {

        }

        /// <summary>
        /// Posts the same booster-clickable broadcast that DisplayElement uses when it ends booster
        /// tutorials.
        /// </summary>
        public void SetBoosterClickable(bool clickable)
        {
            Parameters enableParams = new Parameters();
            enableParams.PutExtra("clickable", clickable);
            EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_SETBOOSTERCLICKABLE, enableParams);
        }

        public virtual void SkipClicked()
        {

        }
    }
}
