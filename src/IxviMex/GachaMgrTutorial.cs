/*
 * Tutorial state of the gacha manager. Only Start acts, by logging; Update, End and OnGUI are
 * empty, and GetStateType reports TUTORIAL.
 */
using UnityEngine;

namespace IxviMex
{
    public class GachaMgrTutorial : GachaManagerState
    {
        public GachaMgrTutorial()
        {
            
        }


        public GachaStateType GetStateType()
        {
            return GachaStateType.TUTORIAL;
        }

        public void Start(GachaManager gManager)
        {
            Debug.Log("starting GachaMgrTutorial");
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
