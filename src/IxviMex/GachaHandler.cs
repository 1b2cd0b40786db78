/*
 * Tracks cube collection toward each gacha and triggers the gacha's ability once it is charged.
 * LoadGachaData reads the gacha table. SyncWithTileData must run before the counters are used: it
 * maps each gacha to its tile type, creates one CubeCounter per type with the level-1 charge as
 * max, and subscribes OnCubesCollected. Collected counts add to the counters, and a full counter
 * makes the gacha active; ActivateGacha then resets it and posts the event for its ability.
 * Pressing G toggles an on-screen debug bar and syncs on first use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GravityCore;

namespace IxviMex
{
    public class GachaHandler : MonoBehaviour
    {
        private bool debugGacha;

        /// <summary>
        /// Gacha definitions, keyed as returned by IxviMexData.GetAllData.
        /// </summary>
        private Dictionary<string, GachaData> gachasData;

        /// <summary>
        /// One counter per tile type; it stays null until SyncWithTileData runs, and
        /// OnCubesCollected ignores events until then.
        /// </summary>
        private Dictionary<int, CubeCounter> gachasCubeCounter;

        void Awake()
        {
            debugGacha = false;

            //load gacha data
            LoadGachaData();
        }

        void OnDestroy()
        {
            // Removes the observer that SyncWithTileData adds.
            EventBroadcaster.Instance.RemoveObserver(EventNames.ON_LOG_CUBES_COLLECTED);
        }

        // Update is called once per frame
        void Update()
        {
            UpdateGachaDebug();
        }

        public void LoadGachaData()
        {
            IxviMexData gachaData = IxviMexData.LoadData();
            gachasData = gachaData.GetAllData();
        }

        public void SyncWithTileData()
        {
            // The dictionary is rebuilt on each call, so all counts start again from zero.
            gachasCubeCounter = new Dictionary<int, CubeCounter>();
            foreach (string gName in gachasData.Keys)
            {
                GachaData gData = gachasData[gName];
                // A gacha's tile is looked up as "tiledata_" plus its tileName. Gachas with no
                // such tile get tileType -1 and no counter.
                TileData tData = TileDataHandler.Instance.GetData("tiledata_" + gData.tileName);
                if (tData != null)
                {
                    gData.tileType = (int)tData.Type;
                    
                    CubeCounter counter = new CubeCounter();
                    counter.Reset();
                    // GetCharge with no argument reads "1_CHARGE", so the level-1 charge is the
                    // target.
                    counter.max = gData.GetCharge();

                    // Gachas that share a tile type share one counter, and its max comes from the
                    // first of them enumerated.
                    if (!gachasCubeCounter.ContainsKey(gData.tileType))
                    {
                        gachasCubeCounter.Add(gData.tileType, counter);
                    }
                }
                else
                    gData.tileType = -1;
            }

            //add log marked cubes count observer
            EventBroadcaster.Instance.AddObserver(EventNames.ON_LOG_CUBES_COLLECTED, OnCubesCollected);
        }

        public void OnCubesCollected(Parameters cubeParams)
        {
            if (gachasCubeCounter == null)
                return;

            foreach (int cubeType in gachasCubeCounter.Keys)
            {
                // Each tracked type reads its own extra, so type 3 reads "cubeType3". Types
                // missing from the event add 0.
                int collectedCount = cubeParams.GetIntExtra("cubeType" + cubeType, 0);
                gachasCubeCounter[cubeType].Increment(collectedCount);
            }
        }

        public CubeCounter GetCubeCount (int cubeType)
        {
            if (gachasCubeCounter.ContainsKey(cubeType))
                return gachasCubeCounter[cubeType];

            return null;
        }

        public bool IsGachaActive (string gachaName)
        {
            if (gachasData.ContainsKey(gachaName))
            {
                GachaData gData = gachasData[gachaName];
                CubeCounter counter = GetCubeCount(gData.tileType);
                if (counter != null)
                {
                    // Active means the counter for the gacha's tile type has reached its charge.
                    return counter.IsFull();
                }
            }

            return false;
        }

        public string GetStatus (string gachaName)
        {
            if (gachasData.ContainsKey(gachaName))
            {
                GachaData gData = gachasData[gachaName];
                CubeCounter counter = GetCubeCount(gData.tileType);
                if (counter != null)
                {
                    // Returns text such as "7/10"; it gives "NA" when the gacha is unknown or has
                    // no counter.
                    return counter.counter + "/" + counter.max;
                }
            }

            return "NA";
        }

        private void UpdateGachaDebug()
        {
            if (Input.GetKeyDown(KeyCode.G))
            {
                // Counters are built here on first toggle so the debug bar has data to show.
                if (gachasCubeCounter == null)
                    SyncWithTileData();
                
                debugGacha = !debugGacha;
            }
        }

        void OnGUI()
        {
            if (debugGacha)
            {
                int screenw = Screen.width;
                int screenh = Screen.height;
                int guiW = (int)(screenw * 0.75f);
                int guiH = (int)(screenh * 0.2f);
                int guiX = 10;
                int guiY = screenh - guiH;
                GUILayout.BeginArea(new Rect(guiX, guiY, guiW, guiH));
                GUILayout.TextArea("GACHA DEBUGGING");
                GUILayout.BeginHorizontal();
                // Charged gachas show as buttons that call ActivateGacha; the rest show their name
                // and progress.
                foreach (string gName in gachasData.Keys)
                {
                    if (IsGachaActive (gName))
                    {
                        if (GUILayout.Button(gName.ToUpper()))
                            ActivateGacha(gName);
                    }
                    else
                    {
                        string gInfo = gName + " " + GetStatus(gName) + "  ";
                       
                        GUILayout.TextArea(gInfo);
                    }
                }
                GUILayout.EndHorizontal();

                GUILayout.EndArea();
            }
        }

        public void ActivateGacha(string gachaName)
        {
            if (IsGachaActive(gachaName))
            {
                GachaData gData = gachasData[gachaName];
                CubeCounter counter = GetCubeCount(gData.tileType);
                // The reset happens before the ability fires, and because the counter is shared
                // per tile type, every gacha on that type loses its charge too.
                counter.Reset();

                GamePlayMetrics.Instance.LogGachaUsed (gachaName);

                // ability is stored as an int and cast to GachaAbility; values without a case are
                // only logged.
                switch ((GachaAbility)gData.ability)
                {
                    case GachaAbility.AREA_BOMB:
                        ActivateAreaBomb ();
                        break;
                    case GachaAbility.HORIZONTAL_LINE_BOMB:
                        ActivateHorizontalBomb ();
                        break;
                    case GachaAbility.VERTICAL_LINE_BOMB:
                        ActivateVertBomb ();
                        break;
                    case GachaAbility.MIDDLE_ROW_TO_CUBE:
                        ActivateRowCubes (gData);
                        break;
                    case GachaAbility.MIDDLE_COL_TO_CUBE:
                        ActivateColumnCubes (gData);
                        break;
                    case GachaAbility.COLLECT_CUBES:
                        // The collect amount comes from the level-1 entry "1_AMOUNT".
                        ActivateCollectCubes (gData.GetAmount(1));
                        break;
                    default:
                        UnityEngine.Debug.Log ("Ability " + (GachaAbility)gData.ability + " not Triggered");
                        break;
                }
            }
        }

        public void ActivateAreaBomb()
        {
            // Each bomb helper posts its own event name, with bombType, bombHorizontal and
            // bombAmount set for one bomb.
            Parameters bombParams = new Parameters();
            bombParams.PutExtra("bombType", 0); //0 is area bomb
            bombParams.PutExtra("bombHorizontal", 1);//area bomb does not have horizontal and vertical segments
            bombParams.PutExtra("bombAmount", 1);

            EventBroadcaster.Instance.PostEvent(EventNames.TRIGGER_GACHA_AREABOMB, bombParams);
        }

        public void ActivateVertBomb()
        {
            Parameters bombParams = new Parameters();
            bombParams.PutExtra("bombType", 1); //1 is PLUS bomb
            bombParams.PutExtra("bombHorizontal", 0);//trigger a vertical bomb
            bombParams.PutExtra("bombAmount", 1);

            EventBroadcaster.Instance.PostEvent(EventNames.TRIGGER_GACHA_VERTICALBOMB, bombParams);
        }

        public void ActivateHorizontalBomb()
        {
            Parameters bombParams = new Parameters();
            bombParams.PutExtra("bombType", 1); //1 is PLUS bomb
            bombParams.PutExtra("bombHorizontal", 1);//trigger a horizontal bomb
            bombParams.PutExtra("bombAmount", 1);

            EventBroadcaster.Instance.PostEvent(EventNames.TRIGGER_GACHA_HORIZONTALBOMB, bombParams);
        }

        public void ActivateColumnCubes(GachaData gdata)
        {
            int gachaLevel = 1;
            Parameters cubeParams = new Parameters();
            // Position is posted as 0, 0, and horizontal 0 marks a column, where ActivateRowCubes
            // sends 1.
            cubeParams.PutExtra("posX", 0);
            cubeParams.PutExtra("posY", 0);
            cubeParams.PutExtra("horizontal", 0);
            cubeParams.PutExtra("cubetype", gdata.tileType);
            // Width is read as a float from "1_WIDTH" because gachaLevel is fixed at 1;
            // ActivateRowCubes does the same.
            cubeParams.PutExtra("width", gdata.GetData(gachaLevel+"_WIDTH"));

            EventBroadcaster.Instance.PostEvent(EventNames.TRIGGER_GACHA_COLUMNCUBES, cubeParams);
        }

        public void ActivateRowCubes(GachaData gdata)
        {
            int gachaLevel = 1;
            Parameters cubeParams = new Parameters();
            cubeParams.PutExtra("posX", 0);
            cubeParams.PutExtra("posY", 0);
            cubeParams.PutExtra("horizontal", 1);
            cubeParams.PutExtra("cubetype", gdata.tileType);
            cubeParams.PutExtra("width", gdata.GetData(gachaLevel+"_WIDTH"));

            EventBroadcaster.Instance.PostEvent(EventNames.TRIGGER_GACHA_ROWCUBES, cubeParams);
        }

        public void ActivateCollectCubes(int amount)
        {
            Parameters p = new Parameters();
            p.PutExtra("cubeAmount", amount);
            // amount is posted unchanged as "cubeAmount".
            EventBroadcaster.Instance.PostEvent(EventNames.TRIGGER_GACHA_COLLECTCUBES, p);
        }
    }
}
