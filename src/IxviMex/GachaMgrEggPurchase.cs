/*
 * Egg purchase state of the gacha manager. It only logs on Start, its Update, End and OnGUI do
 * nothing, and GetStateType reports EGG_VIEW.
 */
using UnityEngine;

namespace IxviMex
{
    public class GachaMgrEggPurchase : GachaManagerState
    {

        public GachaMgrEggPurchase()
        {

        }

        public GachaStateType GetStateType()
        {
            return GachaStateType.EGG_VIEW;
        }

        public void Start(GachaManager gManager)
        {
            Debug.Log("starting GachaMgrEggPurchase");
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
