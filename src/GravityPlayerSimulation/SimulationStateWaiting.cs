/*
 * Pause state that counts down settings.WaitingTime seconds and then fires waitEndEvent once.
 * Setup must be called before Start, because Start reads the settings.
 */
using UnityEngine;

namespace GravityPlayerSimulation
{
    public class SimulationStateWaiting : SimulationState
    {
        SimulationSettings settings;

        public delegate void OnWaitEnded();
        public OnWaitEnded waitEndEvent;

        float timer;
        
        string displayString = string.Empty;
        
        
        
        public SimulationStateWaiting()
        {
            
        }
        public SimulationStateType GetStateType()
        {
            return SimulationStateType.ENABLED_WAITING;
        }

        public void Start()
        {
            // Each Start resets the countdown, so re-entering the state waits the full time again.
            timer = settings.WaitingTime;
        }

        public void Update()
        {
            // Once the timer is at or below zero, Update does nothing, so the event fires once per
            // Start. A WaitingTime of 0 or less never fires it. Example: 1 second at 60 frames per
            // second is about 60 updates.
            if (timer > 0)
            {
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    if (waitEndEvent != null)
                    {
                        waitEndEvent();
                    }
                }
            }
        }

        public void OnGui()
        {
            // The remaining time can show slightly below zero after the event has fired.
            string infoString = displayString + "\n\nWait time " + timer;
            GUILayout.TextArea(infoString);
        }

        public void End()
        {
            
        }

        public void SetDisplayString(string newText)
        {
            displayString = newText;
        }
        
        
        public void Setup(SimulationSettings newSettings)
        {
            settings = newSettings;
        }
    }
}
