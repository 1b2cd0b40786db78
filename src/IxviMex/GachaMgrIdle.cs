/*
 * Idle state for the gacha manager. Start logs and the other hooks are empty, so the manager is
 * left untouched while GetStateType reports IDLE.
 */
using UnityEngine;

namespace IxviMex
{
    public class GachaMgrIdle : GachaManagerState
    {

        public GachaMgrIdle()
        {

        }

        public GachaStateType GetStateType ()
        {
            return GachaStateType.IDLE;
        }

        public void Start(GachaManager gManager)
        {
            Debug.Log("starting GachaMgrIdle");
        }

        public void Update(GachaManager gManager)
        {
            
        }

        public void End(GachaManager gManager)
        {
            
        }

        public void OnGUI()
        {
            
        }
    }
}
