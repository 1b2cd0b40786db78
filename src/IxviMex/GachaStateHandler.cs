/*
 * Runs a state machine over six state objects, keyed by the GachaStateType that each one reports.
 * Initialize builds them once, starts the initialization state, and sets the flag that lets Update
 * and OnGUI forward to the current state. When the GACHASTATE_INIT_COMPLETE event arrives,
 * OnInitComplete moves on to the debug or idle state. Every transition ends the old state before
 * starting the new one, passing GachaManager.Instance.
 */
using UnityEngine;
using System.Collections.Generic;

namespace IxviMex
{
	public class GachaStateHandler : MonoBehaviour {
		
		private Dictionary<GachaStateType, GachaManagerState> gMgrStates;
		private GachaStateType currentState;
		private bool initialized;
		private bool debugMode;
		
		private void Awake() {
			initialized = false;
			// Initialize must run before this event fires, because OnInitComplete calls SetState,
			// which reads the dictionary that Initialize builds.
			EventBroadcaster.Instance.AddObserver(EventNames.GACHASTATE_INIT_COMPLETE, OnInitComplete);
		}
		
		public void Initialize() {
			if (initialized) {
				return;
			}
			gMgrStates = new Dictionary<GachaStateType, GachaManagerState>();
			GachaMgrInitialize gMgrInitialize = new GachaMgrInitialize();
			GachaMgrIdle gMgrIdle = new GachaMgrIdle();
			GachaMgrEggPurchase gMgrEggPurchase = new GachaMgrEggPurchase();
			GachaMgrInformation gMgrInformation = new GachaMgrInformation();
			GachaMgrTutorial gMgrTutorial = new GachaMgrTutorial();
			GachaMgrDebug gMgrDebug = new GachaMgrDebug();
			// Dictionary.Add throws if two states report the same type, so each state must return
			// a distinct GachaStateType.
			gMgrStates.Add(gMgrInitialize.GetStateType(), (GachaManagerState)gMgrInitialize);
			gMgrStates.Add(gMgrIdle.GetStateType(), (GachaManagerState)gMgrIdle);
			gMgrStates.Add(gMgrEggPurchase.GetStateType(), (GachaManagerState)gMgrEggPurchase);
			gMgrStates.Add(gMgrInformation.GetStateType(), (GachaManagerState)gMgrInformation);
			gMgrStates.Add(gMgrTutorial.GetStateType(), (GachaManagerState)gMgrTutorial);
			gMgrStates.Add(gMgrDebug.GetStateType(), (GachaManagerState)gMgrDebug);
			
			// No state precedes this one, so it is started without calling End on anything.
			currentState = GachaStateType.INITIALIZATION;
			gMgrInitialize.Start(GachaManager.Instance);
			initialized = true;
		}
		
		public void SetState(GachaStateType newState) {
			// Both the current state and newState must be keys in the dictionary, or the indexer
			// throws. Setting the state that is already current ends it and starts it again.
			gMgrStates[currentState].End(GachaManager.Instance);
			currentState = newState;
			gMgrStates[currentState].Start(GachaManager.Instance);
		}
		
		public void Update() {
			if (initialized) {
				gMgrStates[currentState].Update(GachaManager.Instance);
			}
		}
		
		private void OnGUI() {
			if (initialized) {
				gMgrStates[currentState].OnGUI();
			}
		}
		
		private void OnDestroy() {
			// The dictionary is null here if Initialize never ran.
			if (gMgrStates != null) {
				gMgrStates.Clear();
			}
			EventBroadcaster.Instance.RemoveObserver(EventNames.GACHASTATE_INIT_COMPLETE);
		}
		
		public void OnInitComplete(Parameters sParams) {
			// A missing key falls back to 0, which selects IDLE; only a value of exactly 1 selects
			// DEBUG.
			debugMode = sParams.GetIntExtra("debugMode", 0) == 1;
			if (debugMode) {
				SetState(GachaStateType.DEBUG);
			}
			else {
				SetState(GachaStateType.IDLE);
			}
		}
	}
}
