/*
 * Initialization state of the gacha manager. Its Start logs and calls GachaManager.Initialize,
 * which loads data and saved progress, while its other hooks do nothing.
 */
using UnityEngine;

namespace IxviMex
{
    public class GachaMgrInitialize : GachaManagerState
    {

        public GachaMgrInitialize()
        {
            
        }


        public GachaStateType GetStateType()
        {
            return GachaStateType.INITIALIZATION;
        }

        public void Start(GachaManager gManager)
        {
            Debug.Log("starting GachaMgrInitialize");
            gManager.Initialize();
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
