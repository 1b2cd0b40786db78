using UnityEngine;
using System.Collections.Generic;
using GravityCore;

namespace IxviMex
{
    public class GachaMgrDebug : GachaManagerState
    {
        private bool showEgg;
        private bool showInfo;
        private bool showGachaInfo;

        //data
        private List<string> gachaNames;

        private string infoString = "gacha";
        
        public GachaMgrDebug()
        {
            
        }

        public GachaStateType GetStateType()
        {
            return GachaStateType.DEBUG;
        }

        public void Start(GachaManager gManager)
        {
            Debug.Log("starting GachaMgrDebug");
            // The names are copied once here, so gachas loaded later do not appear in DrawInfo.
            gachaNames = gManager.GetGachaNames();
        }

        public void Update(GachaManager gManager)
        {
            CheckInput();
        }

        public void End(GachaManager gManager)
        {
            
        }

        private void CheckInput()
        {
            //toggle gacha info
            if (Input.GetKeyDown(KeyCode.I))
            {
                showInfo = !showInfo;
                if (showInfo)
                {
                    // The text is captured when the summary is shown, not every frame, so it can
                    // go stale until refreshed.
                    infoString = GachaManager.Instance.GetSaveDataInfo();
                }
            }
            
            //toggle egg info
            if (Input.GetKeyDown(KeyCode.E))
            {
                showEgg = !showEgg;
                Parameters eggDebugParam = new Parameters();
                int debugMode = (showEgg) ? 1 : 0;
                eggDebugParam.PutExtra("debugMode", debugMode);
                // GachaEgg listens for this event and reads debugMode 1 as on.
                EventBroadcaster.Instance.PostEvent(EventNames.GACHADEBUG_EGGINFO, eggDebugParam);
            }

            //toggle gacha level controls

            if (Input.GetKeyDown(KeyCode.G))
            {
                showGachaInfo = !showGachaInfo;
            }
            
        }

        public void OnGUI()
        {
            DrawInfo();
            DrawGachaLevel();
        }

        private void DrawInfo()
        {
            if (!showInfo)
                return;
            GUILayout.TextArea("GACHA INFORMATION \n\n" + infoString);

            GUILayout.BeginHorizontal();
            for (int i = 0; i < gachaNames.Count; i++)
            {
                string gachaName = gachaNames[i];
                GachaSavedData savedData = GachaManager.Instance.GetGachaSavedData(gachaName);
                // Level-0 gachas are unowned eggs and cannot be selected.
                if (savedData.IsEgg())
                {
                    GUILayout.TextArea("(EGG) " + gachaName);
                }
                else
                {
                    if (GUILayout.Button(gachaName.ToUpper()))
                    {
                        Parameters p = new Parameters();
                        p.PutExtra("gacha", gachaName);
                        EventBroadcaster.Instance.PostEvent(EventNames.GACHA_VIEW_SELECTED, p);
                    }
                }
            }
            GUILayout.EndHorizontal();
        }

        private void DrawGachaLevel()
        {
            if (showGachaInfo)
            {
                GachaData selectedGacha = GachaManager.Instance.GetSelectedGacha();
                if (selectedGacha != null)
                {
                    GUILayout.BeginArea(new Rect(10, Screen.height * 0.7f, Screen.width / 2, Screen.height / 2));
                    GUILayout.TextArea("Selected: " + selectedGacha.name + "\ntype: " + selectedGacha.tileName + "\ndisplayName: "
                       +selectedGacha.gachaDisplayName+ "\ncapability: " + (GachaAbility)selectedGacha.ability);
                    GachaSavedData savedData = GachaManager.Instance.GetGachaSavedData(selectedGacha.name);
                    // The controls show below level 20, while OnGachaLevelUp itself checks the
                    // gacha's maxLevel and the gold.
                    if (savedData.Level < 20)
                    {
                        // Shows the price of the next level, including GetCost's fallback to the
                        // level-1 cost.
                        int cost = selectedGacha.GetCost(savedData.Level + 1);
                        if (GUILayout.Button("LEVEL UP for : " + cost))
                        {
                            Parameters p = new Parameters();
                            p.PutExtra("gacha", selectedGacha.name);
                            EventBroadcaster.Instance.PostEvent(EventNames.GACHA_LEVELUP, p);

                            //update the infoString
                            if (showInfo)
                                infoString = GachaManager.Instance.GetSaveDataInfo();
                        }
                    }
                    GUILayout.EndArea();
                }
            }
        }
    }
}
