/*
 * Singleton hub for gacha ownership and eggs. Awake registers the instance, creates a
 * GachaStateHandler child and subscribes to egg purchase, selection and level-up events, and Start
 * initializes the state handler. GachaMgrInitialize calls Initialize, which loads gacha data,
 * builds the save handler, binds the child GachaEgg to the saved egg count and posts
 * GACHASTATE_INIT_COMPLETE. An egg purchase picks a random unowned gacha and sets it to level 1,
 * and a level-up raises a saved level within maxLevel. The data getters need Initialize to have
 * run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GravityCore;

namespace IxviMex
{
    public class GachaManager : MonoBehaviour
    {
        [SerializeField]
        private 
        bool debugGacha;

        //singleton
        private static GachaManager instance;

        private GachaStateHandler stateHandler;

        //info
        //gacha level data
        private GachaSavedDataHandler saveHandler;
        private Dictionary<string, GachaData> gachasData;

        //egg
        private GachaEgg egg;

        //current displayed
        private string selectedGacha = String.Empty;

        public static GachaManager Instance 
        {
            get 
            {
                // Logs, but still returns null, when no GachaManager has woken.
                if (instance == null)
                    Debug.Log("NULL GACHA MANAGER!");

                return instance;
            }
        }

        void Awake()
        {
            // Each Awake overwrites the instance, so the last one woken wins.
            instance = this;
            selectedGacha = String.Empty;

            //create state handler
            GameObject stateHandlerGO = new GameObject("StateHandler");
            stateHandlerGO.transform.parent = this.transform;
            stateHandler = stateHandlerGO.AddComponent<GachaStateHandler>();
            
            //add observer for the egg
            EventBroadcaster.Instance.AddObserver(EventNames.GACHA_EGG_PURCHASED, OnEggPurchased);
            EventBroadcaster.Instance.AddObserver(EventNames.GACHA_VIEW_SELECTED, OnGachaSelected);
            EventBroadcaster.Instance.AddObserver(EventNames.GACHA_LEVELUP, OnGachaLevelUp);
        }

        void Start()
        {
            stateHandler.Initialize();
        }

        void OnDestroy()
        {
            EventBroadcaster.Instance.RemoveObserver(EventNames.GACHA_EGG_PURCHASED);
            EventBroadcaster.Instance.RemoveObserver(EventNames.GACHA_VIEW_SELECTED);
            EventBroadcaster.Instance.RemoveObserver(EventNames.GACHA_LEVELUP);
        }

        public void Initialize ()
        {
           IxviMexData gachaData = IxviMexData.LoadData();
           this.gachasData = gachaData.GetAllData();

            //instantiate a save handler when created
           saveHandler = new GachaSavedDataHandler (this.gachasData);
            
           //initialize the eggs
           egg = this.gameObject.GetComponentInChildren<GachaEgg>();
           // Restores the egg count from PlayerPrefs through the save handler.
           egg.SetCounter(saveHandler.EggCounter);
           // There is one egg per gacha, so after as many purchases as there are gachas, HasEgg
           // returns false.
           egg.MaxGachas = this.gachasData.Count;

           Parameters eggDebugParam = new Parameters();
           int debugMode = (debugGacha) ? 1 : 0;
           eggDebugParam.PutExtra("debugMode", debugMode);
           // Listeners of the init event receive the inspector debug flag as debugMode 1 or 0.
           EventBroadcaster.Instance.PostEvent(EventNames.GACHASTATE_INIT_COMPLETE, eggDebugParam);
        }

        public void Save()
        {
            // Copies the live egg count into the handler before it is written to PlayerPrefs.
            saveHandler.UdpateEggCounter(egg);
            saveHandler.SaveData();
        }

	    // Update is called once per frame
	    void Update () {
		
	    }

        public void OnEggPurchased ()
        {
            if (!egg.HasEgg())
            {
                Debug.Log("No more gacha eggs left!!");
                return;
            }

            int currentGold = 1000;
            // Gold is fixed at 1000 here, so only a Price above 1000 blocks the purchase.
            if (currentGold < egg.Price)
            {
                Debug.Log("NOT ENOUGH GOLD");
                return;
            }

            //get an egg gacha and put into database
            List<string> eggDragons = saveHandler.GetEggGachas();
            // With int arguments, Random.Range excludes the upper bound, so it picks an index from
            // 0 to Count-1 among gachas still at level 0.
            int randDragon = UnityEngine.Random.Range(0, eggDragons.Count);
            randDragon = Mathf.Clamp(randDragon, 0, eggDragons.Count-1);
            string gachaName = eggDragons[randDragon];
            // Level 1 marks the gacha as owned, which removes it from the egg pool.
            saveHandler.SetGachaLevel(gachaName, 1);

            //update egg counter
            egg.SetCounter(egg.Counter + 1);

            //save data
            saveHandler.UdpateEggCounter(egg);
            saveHandler.SaveData();
        }

        public void OnGachaLevelUp(Parameters gParams)
        {
            string gachaName = gParams.GetStringExtra("gacha", String.Empty);
            // Names of length 0 or 1 are ignored, and a missing extra defaults to empty.
            if (gachaName.Length <= 1)
                return;

            GachaData gData = GetGachaData(gachaName);
            if (gData == null)
            {
                Debug.Log("Cannot find Gacha: " + gachaName);
                return;
            }

            GachaSavedData savedData = GetGachaSavedData(gachaName);
            if (savedData == null)
            {
                Debug.Log("Cannot find Gacha Saved Data: " + gachaName);
                return;
            }

            int levelUp = savedData.Level + 1;
            // For example, at level 20 with maxLevel 20, levelUp is 21 and nothing changes.
            if (levelUp > gData.maxLevel)
                return;
            // GetCost falls back to the level-1 cost when the target level has none.
            int cost = gData.GetCost(levelUp);
            int currentGold = 1000;
            // Gold equal to the cost is not enough. No gold is deducted.
            if (currentGold <= cost)
            {
                Debug.Log("Not enough gold to buy : " + gachaName + " " + levelUp);
                return;
            }

            // Writes the level to PlayerPrefs at once, without going through SaveData.
            savedData.SetGachaLevel(levelUp);
        }

        public void OnGachaSelected(Parameters gParams)
        {
            string gachaName = gParams.GetStringExtra("gacha", String.Empty);
            Debug.Log("Selected gacha: " + gachaName);
            if (gachaName.Length <= 1)
                return;
             
            selectedGacha = gachaName;
        }

        public List<string> GetGachaNames ()
        {
            List<string> names = new List<string>(gachasData.Keys);
            return names;
        }

        public GachaData GetGachaData (string name)
        {
            if (gachasData.ContainsKey (name))
                return gachasData[name];

            return null;
        }

        public GachaData GetSelectedGacha ()
        {
            // An empty or one-character selection counts as none.
            if (selectedGacha.Length <= 1)
                return null;

            if (gachasData.ContainsKey(selectedGacha))
                return gachasData[selectedGacha];

            return null;
        }

        public GachaSavedData GetGachaSavedData (string name)
        {
            return saveHandler.GetGachaData(name);
        }

        public string GetSaveDataInfo ()
        {
            return saveHandler.GetInfo();
        }
    }
}
