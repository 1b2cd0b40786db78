/*
 * Information view state of the gacha manager. Start only logs, Update, End and OnGUI are empty,
 * and GetStateType reports INFO_VIEW.
 */
using UnityEngine;

namespace IxviMex
{
    public class GachaMgrInformation : GachaManagerState
    {
        public GachaMgrInformation()
        {

        }

        public GachaStateType GetStateType()
        {
            return GachaStateType.INFO_VIEW;
        }

        public void Start(GachaManager gManager)
        {
            Debug.Log("starting GachaMgrInformation");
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
