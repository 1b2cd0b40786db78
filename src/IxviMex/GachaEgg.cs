/*
 * Tracks how many gacha eggs have been bought and prices the next one. The price rises in steps:
 * every increaseInterval purchases adds increasePercent of basePrice. HasEgg allows buying while
 * Counter is below MaxGachas, which the manager sets. A debug event switches on an OnGUI panel
 * whose button posts GACHA_EGG_PURCHASED.
 */
using UnityEngine;

namespace IxviMex
{
    public class GachaEgg : MonoBehaviour
    {
        [SerializeField]
        private int basePrice;
        [SerializeField]
        private int increaseInterval;
        [SerializeField]
        private float increasePercent;

        private int counter = 0;

        private bool debugMode = false;

        private int maxGachas;

        public int Counter 
        {
            get { return counter; }
        }

        public int MaxGachas
        {
            get {return maxGachas;}
            set{maxGachas = value;}
        }

        public int Price 
        {
            get 
            {
                // Counter/increaseInterval is integer division. For example, basePrice 100,
                // interval 5, percent 0.1 and counter 12 give 12/5 = 2, then (2 * 0.1 + 1) * 100 =
                // 120, truncated to int.
                return (int)(((float)(Counter/increaseInterval) * increasePercent + 1.0f) * basePrice);
            }
        }

        public bool HasEgg()
        {
            return (Counter < MaxGachas);
        }

        public void SetCounter(int counter)
        {
            this.counter = counter;
        }

        public void BuyEgg()
        {
            counter++;
        }

        void Awake()
        {
            EventBroadcaster.Instance.AddObserver(EventNames.GACHADEBUG_EGGINFO, OnEggDebug);
        }
        
        void OnDestroy()
        {
            EventBroadcaster.Instance.RemoveObserver(EventNames.GACHADEBUG_EGGINFO);
        }

        public void OnEggDebug(Parameters eggParams)
        {
            // Only an int extra of exactly 1 turns the panel on; a missing extra defaults to 0,
            // which means off.
            debugMode = (eggParams.GetIntExtra("debugMode", 0) == 1);
        }

        void OnGUI()
        {
            if (debugMode)
            {
                GUILayout.BeginArea(new Rect(10, Screen.height/2, Screen.width/2, Screen.height/2));
                GUILayout.TextArea("EGG INFO: \n counter: " + Counter + "\nprice: " + Price);
                GUILayout.Space(10);
                GUILayout.BeginHorizontal();
                if (HasEgg())
                {
                    if (GUILayout.Button("BUY GACHA DRAGON"))
                    {
                        EventBroadcaster.Instance.PostEvent(EventNames.GACHA_EGG_PURCHASED);
                    }
                }
                else
                    GUILayout.TextArea("No more Gacha Dragons available");

                GUILayout.EndHorizontal();
                GUILayout.EndArea();
            }
        }
    }
}
