/*
 * The active simulation state. While it still needs a move, each frame it waits until the toucher
 * is idle and the game accepts input, then asks its ability for elements, records metrics and
 * hands the elements to the toucher. Setup must run before Start or Update, because it supplies
 * the settings, metrics, toucher and ability they use. Start and End both re-arm
 * needTouchElements. Once a move is handed over, no further analysis runs until the state is
 * started again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GravityPlayerSimulation
{
    public class SimulationStateActive : SimulationState
    {
        SimulationSettings settings;
        TouchTilesSimulation touchSimulator;
        SimulationMetrics metrics;
        
        string displayString = string.Empty;
        
        /// <summary>
        /// True until a move has been handed to the toucher.
        /// </summary>
        bool needTouchElements;
        
        SimulationAbility ability;
        
        public SimulationStateActive()
        {
            
        }
        public SimulationStateType GetStateType()
        {
            return SimulationStateType.ENABLED_ACTIVE;
        }

        public void Start()
        {
            needTouchElements = true;
        }

        public void Update()
        {
            if (needTouchElements)
            {
                // Analysis waits while the toucher still has elements queued or gameplay is not
                // accepting input.
                if (!touchSimulator.HasElements() && GamePlayManager.Instance.AllowInput())
                {
                    bool foundElements = false;
                    List<GravityTouchElement> touchElements = ability.Analyze();
                    if (touchElements != null && touchElements.Count > 0)
                    {
                        UpdateMetrics(touchElements);
                        touchSimulator.SetElementsToTouch(touchElements);
                        foundElements = true;
                    }
                    
                    // If the ability finds nothing, the flag stays set and analysis is retried
                    // next frame.
                    needTouchElements = !foundElements;
                }
            }
        }

        public void OnGui()
        {
            GUILayout.TextArea(displayString);
        }

        public void End()
        {
            needTouchElements = true;
        }

        public void SetDisplayString(string newText)
        {
            displayString = newText;
        }
        
        /// <summary>
        /// Must be called before Start; Update uses the toucher and ability assigned here. BASIC
        /// and DUMB pick the simple ability, every other type the goal ability.
        /// </summary>
        public void Setup(SimulationSettings newSettings, SimulationMetrics newMetrics, TouchTilesSimulation newToucher)
        {
            settings = newSettings;
            metrics = newMetrics;
            touchSimulator = newToucher;
            
            if (settings.SimulationType == SimulationAbilityType.BASIC || settings.SimulationType == SimulationAbilityType.DUMB)
            {
                ability = new SimulationAbilityDumb();
            }
            else
            {
                SimulationAbilityGoal goalAbility = new SimulationAbilityGoal();

                ability = goalAbility;
            }
        }

        public void UpdateMetrics(List<GravityTouchElement> elements)
        {
            if (elements == null || elements.Count <= 0)
            {
                return;
            }

            // Only the first element is checked. A bomb counts as bomb use; otherwise the list
            // counts as one move hitting its length in cubes, e.g. 5 elements give MoveUsed once
            // and CubesHit(5).
            GravityTouchElement touchElement = elements[0];
            if (touchElement.IsBomb())
            {
                metrics.BombUsed();
            }
            else
            {
                metrics.MoveUsed();
                metrics.CubesHit(elements.Count);
            }
        }
    }
}
