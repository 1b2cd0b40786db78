/*
 * Static tutorial helpers keyed on fixed level numbers. InitialTutorialSetups runs at level start.
 * It fills or hides the game HUD and hides booster UI on early levels by posting EventBroadcaster
 * events. It ends with AdjustForTutorialBoosterLevel, which shares its booster-level test,
 * AllowExtrasForBoosterLevel, with GetAdjustedCubeTypes. SetupTutorialBooster and
 * AssignHandOnBoosterButton tie the tutorial hand to the HUD booster button for the level, and the
 * tile helpers pick tutorial-tagged or typed tiles from AllTiles and shade or darken them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LandaRen
{
    /// <summary>
    /// Helper functions used in the landaren
    /// </summary>
    public static class TutorialUtils
    {
        /// <summary>
        /// Some values repeat below: 9 is also TUTORIAL_QUEST_BUTTON_LEVEL, and 12 is also
        /// TUTORIAL_QUEST_REWARD_REDEEM.
        /// </summary>
        public const int TUTORIAL_FIRST_LEVEL = 1;
        public const int TUTORIAL_AREABOMB_LEVEL = 2;
        public const int TUTORIAL_COLLECTCUBES_LEVEL = 3;
        public const int TUTORIAL_BLOCKER_LEVEL = 5;
        public const int TUTORIAL_SHAKE_LEVEL = 6;
        public const int TUTORIAL_LINEBOMB_LEVEL = 7;
        public const int TUTORIAL_DOUBLEBOMB_LEVEL = 8;
        public const int TUTORIAL_WEBS_LEVEL = 9;
        public const int TOWER_LEVEL = 10;
        public const int TUTORIAL_COLORBOMB_LEVEL = 12;
        /// <summary>
        /// The four BOOSTER_LEVEL_* values (13, 22, 25, 28) form the booster-level set tested
        /// throughout. Level 13 is also the bound below which InitialTutorialSetups hides booster
        /// UI.
        /// </summary>
        public const int BOOSTER_LEVEL_AXE = 13;
        public const int BOSS_LEVEL = 20;
        public const int BOOSTER_LEVEL_AREABOMB = 22;
        public const int BOOSTER_LEVEL_LINEBOMB = 25;
        public const int BOOSTER_LEVEL_COLORBOMB = 28;
        public const int COLLECTMEAT_LEVEL = 41;
        public const int TOWER_TNT_LEVEL = 48;
        public const int ROTTENMEAT_LEVEL = 49;
        public const int TUTORIAL_HIGHSCORE_LEVEL = 999;

        public const int TUTORIAL_DRAGONSHOP_LEVEL = 16;

        public const int TUTORIAL_LEVEL_2_PREVIEW = 2;
        public const int TUTORIAL_LEVEL_3_PREVIEW = 3;

        public const int TUTORIAL_QUEST_BUTTON_LEVEL = 9;

        public const int TUTORIAL_QUEST_REWARD_REDEEM = 12;

        /// <summary>
        /// The cubes are added to the tile handler's max tiles in AdjustForTutorialBoosterLevel,
        /// and the moves are returned by GetExtraMovesForBoosterLevel.
        /// </summary>
        public const int ADDITIONAL_CUBES_ON_BOOSTER_LEVELS = 5;
        public const int ADDITIONAL_MOVES_ON_BOOSTER_LEVELS = 2;

        public const string TUTORIAL_LEVEL2BUTTON_NAME = "1_2";
        public const string TUTORIAL_QUEST_BUTTON_NAME = "QuestButton";
        public const string TUTORIAL_QUEST_REDEEM_BUTTON_NAME = "RedeemBtn";

        /// <summary>
        /// With tutorials it reads GameRules limits and objectives, so those must exist when this
        /// runs. Without tutorials the HUD panel is hidden instead, if it is active.
        /// </summary>
        public static void InitialTutorialSetups(int levelNumber, bool hasTutorials)
        {
            int latestLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();

            if (hasTutorials)
            {
                // first, setup game's UI
                string gamelimitName = GameRules.Instance.GetLimits().LimitsName;
                int gameLimitCount = GameRules.Instance.GetLimits().CurrentValue;
                string objectiveStatus = GameRules.Instance.GetObjectives().GetObjectiveStatusString();

                // The HUD gets its starting limit count, limit name and objective status as
                // Parameters extras under GameHudScreen's keys.
                var parameters = new Parameters();
                parameters.PutExtra(GameHudScreen.GAMELIMIT_COUNT_KEY, gameLimitCount);
                parameters.PutExtra(GameHudScreen.GAMELIMIT_NAME_KEY, gamelimitName);
                parameters.PutExtra(GameHudScreen.OBJECTIVE_STATUS_KEY, objectiveStatus);

                EventBroadcaster.Instance.PostEvent(EventNames.UI_SETUP_GAMEHUD, parameters);
            }
            else
            {
                var hudScreen = (GameHudScreen)ViewHandler.Instance.FindActiveView("GameHUDPanel");
                if (hudScreen != null)
                {
                    hudScreen.SetVisibility(false);
                }
            }


            // adjust UI and game board for tutorial boosters

            var adjustedLevel = GameConstants.Instance.Get<int>("TUTORIAL_UIADJUSTED_LEVEL");

            // Entered when tutorials run on a non-booster level, or for any level below 13.
            // Inside, only levels below 13 act: levels 1–5 hide the game boosters and levels 6–12
            // hide just the booster buttons. Example: level 3 without tutorials enters through the
            // second test and posts UI_HIDE_GAMEBOOSTERS. Level 41 with tutorials enters but
            // neither branch fires, and level 22 with tutorials skips the block.
            if ((hasTutorials 
                && 
                levelNumber != BOOSTER_LEVEL_AXE
                && levelNumber != BOOSTER_LEVEL_AREABOMB
                && levelNumber != BOOSTER_LEVEL_LINEBOMB
                && levelNumber != BOOSTER_LEVEL_COLORBOMB
                )
                || levelNumber < BOOSTER_LEVEL_AXE)
            {
                if (levelNumber < TUTORIAL_SHAKE_LEVEL)
                {
                    // hide game boosters for certain tutorial levels
                    Debug.Log("Hiding boosters for tutorials");
                    EventBroadcaster.Instance.PostEvent(EventNames.UI_HIDE_GAMEBOOSTERS);
                }
                else if (levelNumber < BOOSTER_LEVEL_AXE)
                {
                    // hide booster buttons for other tutorial levels
                    EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_HIDE_BOOSTERBUTTONS);
                }
            }


            if (levelNumber == BOSS_LEVEL && hasTutorials)
            {
                EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_BOSS_IGNORE);
            }


            // Tiles tagged 2 start darkened here, and FocusOnTiles(2) undoes this by resetting
            // their shade.
            if (levelNumber == ROTTENMEAT_LEVEL && hasTutorials)
            {
                RemoveFocusOnTiles(2);
            }

            // Runs whatever hasTutorials is. It tests TutorialHandler's level and tutorial flag
            // rather than levelNumber, so those must agree for the extra tiles to land on the
            // intended level.
            AdjustForTutorialBoosterLevel();
        }

        /// <summary>
        /// Returns at once unless display.level is a booster level. The booster itself is chosen
        /// from TutorialHandler's level, and its name and type are stored on TutorialHandler.
        /// </summary>
        public static void SetupTutorialBooster(DisplayElement display)
        {
            if (display.level != BOOSTER_LEVEL_AXE
                && display.level != BOOSTER_LEVEL_AREABOMB
                && display.level != BOOSTER_LEVEL_LINEBOMB
                && display.level != BOOSTER_LEVEL_COLORBOMB)
            {
                return;
            }

            if (ViewHandler.Instance.IsViewExisting("GameHUDPanel"))
            {
                var hudScreen = (GameHudScreen)ViewHandler.Instance.FindActiveView("GameHUDPanel");
                var currentLevel = TutorialHandler.Instance.GetLevel();

                // Defaults cover level 13, which gets AXE with extraCount 3. Levels 22, 25 and 28
                // switch to WHIRLWIND, LIMESTONE or MAGIC_DUST with extraCount 2.
                var boosterType = BoosterConstants.MainGameBoosterType.AXE;
                int extraCount = 3;

                if (currentLevel == BOOSTER_LEVEL_AREABOMB)
                {
                    boosterType = BoosterConstants.MainGameBoosterType.WHIRLWIND;
                    extraCount = 2;
                }
                else if (currentLevel == BOOSTER_LEVEL_LINEBOMB)
                {
                    boosterType = BoosterConstants.MainGameBoosterType.LIMESTONE;
                    extraCount = 2;
                }
                else if (currentLevel == BOOSTER_LEVEL_COLORBOMB)
                {
                    boosterType = BoosterConstants.MainGameBoosterType.MAGIC_DUST;
                    extraCount = 2;
                }

                var boosterButton = hudScreen.GetBoosterButton((int)boosterType);
                var boosterScript = boosterButton.gameObject.GetComponent<GameBoosterButton>();

                TutorialHandler.Instance.TutorialBoosterName = boosterScript.BoosterName;
                TutorialHandler.Instance.TutorialBoosterType = (int)boosterType;


                // control hand that comes out of the booster holder
                var handController = display.gameObject.GetComponent<TutorialControllerBoosters>();
                // A TutorialControllerBoosters on the display is prepared with the booster and
                // count, and its StartFliers is handed to the tutorial panel as the mascot action.
                if (handController != null)
                {
                    handController.Prepare(boosterType, extraCount);
                    TutorialHandler.Instance.Panel.AssignMascotAction(handController.StartFliers);
                }

                PlayerInventory.ResetFreeBooster(boosterScript.BoosterName);

                var parameters = new Parameters();
                parameters.PutExtra("BOOSTER_TYPE_KEY", (int)boosterType);
                parameters.PutExtra("boosterName", boosterScript.BoosterName);

                EventBroadcaster.Instance.PostEvent(EventNames.TRIGGER_PREPARE_BOOSTER, parameters);
                display.HideHandObject();
            }
            else
            {
                Debug.LogWarning("Cannot find Game Hud");
            }
        }


        /// <summary>
        /// Adds 5 to the tile handler's max tiles only when AllowExtrasForBoosterLevel is true;
        /// otherwise it does nothing.
        /// </summary>
        public static void AdjustForTutorialBoosterLevel()
        {
            // here, difficulty is made slightly relaxed at booster tutorial levels
            if (AllowExtrasForBoosterLevel())
            {
                GamePlayManager.Instance.GetTileHandler().AddToMaxTiles(ADDITIONAL_CUBES_ON_BOOSTER_LEVELS);
            }
        }


        /// <summary>
        /// True only on levels 13, 22, 25 or 28, and only when TutorialHandler reports no tutorial.
        /// For example, level 22 with a tutorial gives false.
        /// </summary>
        public static bool AllowExtrasForBoosterLevel()
        {
            var currentLevel = TutorialHandler.Instance.GetLevel();
            if (currentLevel == BOOSTER_LEVEL_AXE
                || currentLevel == BOOSTER_LEVEL_AREABOMB
                || currentLevel == BOOSTER_LEVEL_LINEBOMB
                || currentLevel == BOOSTER_LEVEL_COLORBOMB)
            {
                if (!TutorialHandler.Instance.HasTutorial())
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Returns 2 on levels 13, 22 and 25 and 0 elsewhere, including 28. Unlike
        /// AllowExtrasForBoosterLevel, it ignores whether a tutorial runs.
        /// </summary>
        public static int GetExtraMovesForBoosterLevel()
        {
            var currentLevel = TutorialHandler.Instance.GetLevel();
            if (currentLevel == BOOSTER_LEVEL_AXE
                || currentLevel == BOOSTER_LEVEL_AREABOMB
                || currentLevel == BOOSTER_LEVEL_LINEBOMB)
            {
                return ADDITIONAL_MOVES_ON_BOOSTER_LEVELS;
            }

            return 0;
        }

        /// <summary>
        /// When extras are allowed, one fewer cube type is used, clamped to 0–6: 5 becomes 4, 8
        /// becomes 6 and 0 stays 0.
        /// </summary>
        public static int GetAdjustedCubeTypes(int originalTypeCount)
        {
            int adjustedTypeCount = originalTypeCount;
            if (AllowExtrasForBoosterLevel())
            {
                adjustedTypeCount = Mathf.Clamp(originalTypeCount - 1, 0, 6);
            }

            return adjustedTypeCount;
        }


        /// <summary>
        /// Returns Vector3.zero when the handbooster child or the HUD panel is missing. Otherwise
        /// the button's screen position goes through the tutorial camera into world space. The
        /// method returns that point at z 0 but places the pivot 0.75 higher. For example, a world
        /// point (1, -3) returns (1, -3, 0) and puts the pivot at (1, -2.25, 0).
        /// </summary>
        public static Vector3 AssignHandOnBoosterButton(DisplayElement display, BoosterConstants.MainGameBoosterType boosterType)
        {
            var vector = Vector3.zero;
            var boosterPivot = display.transform.FindChild("handbooster");
            if (boosterPivot == null)
            {
                Debug.Log("Cannot find hand booster object");
                return vector;
            }

            if (ViewHandler.Instance.IsViewExisting("GameHUDPanel"))
            {
                var buttonName = GetBoosterUIButtonName(boosterType);

                var hudScreen = (GameHudScreen)ViewHandler.Instance.FindActiveView("GameHUDPanel");
                var ptr = hudScreen.GetBoosterPos(buttonName);

                // screen to world cordinates so we can move in desired place
                var worldPtr = TutorialHandler.Instance.tutorialCamera.ScreenToWorldPoint(ptr);
                worldPtr.z = 0;
                vector = new Vector3(worldPtr.x, worldPtr.y, 0);
                // offset further to up
                worldPtr.y += 0.75F;
                boosterPivot.position = worldPtr;
            }

            return vector;
        }


        /// <summary>
        /// AXE and any other value fall back to DestroyObsBooster.
        /// </summary>
        public static string GetBoosterUIButtonName(BoosterConstants.MainGameBoosterType boosterType)
        {
            var buttonName = "DestroyObsBooster";

            if (boosterType == BoosterConstants.MainGameBoosterType.WHIRLWIND)
            {
                buttonName = "AreaBombBooster";
            }
            else if (boosterType == BoosterConstants.MainGameBoosterType.LIMESTONE)
            {
                buttonName = "LineBombBooster";
            }
            else if (boosterType == BoosterConstants.MainGameBoosterType.MAGIC_DUST)
            {
                buttonName = "ColorBombBooster";
            }

            return buttonName;
        }


        /// <summary>
        /// Looks the object up under the display's content child and deactivates it if it is found.
        /// </summary>
        public static void HideContentObject(DisplayElement display, string objectName)
        {
            var contentPivot = display.transform.FindChild("content");
            var objectPivot = contentPivot.transform.FindChild(objectName);
            if (objectPivot != null)
            {
                objectPivot.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Like HideContentObject, but for a direct child of the display.
        /// </summary>
        public static void HideObject(DisplayElement display, string childName)
        {
            var childPivot = display.transform.FindChild(childName);
            if (childPivot != null)
            {
                childPivot.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Gives null when the object is not under content.
        /// </summary>
        public static Transform GetContentXform(DisplayElement display, string objectName)
        {
            var contentPivot = display.transform.FindChild("content");
            return contentPivot.FindChild(objectName);
        }


        /// <summary>
        /// Moves a direct child to a world position and activates it. If the child is missing,
        /// nothing happens.
        /// </summary>
        public static void AssignChildToPosition(DisplayElement display, string objectName, Vector3 newPos)
        {
            var holderPivot = display.transform.FindChild(objectName);
            if (holderPivot != null)
            {
                holderPivot.position = newPos;
                holderPivot.gameObject.SetActive(true);
            }
        }


        /// <summary>
        /// Uses GamePlayManager's level number, not TutorialHandler's, and is true on levels 2, 7
        /// and 12.
        /// </summary>
        public static bool InBombLevel()
        {
            var levelNumber = GamePlayManager.Instance.GetLevelNumber();
            return (levelNumber == TUTORIAL_AREABOMB_LEVEL
                || levelNumber == TUTORIAL_LINEBOMB_LEVEL
                || levelNumber == TUTORIAL_COLORBOMB_LEVEL);
        }


        /// <summary>
        /// True at or below level 2 and on the bomb levels 7 and 12; level 3, for example, gives
        /// false.
        /// </summary>
        public static bool CheckHideUI()
        {
            var levelNumber = GamePlayManager.Instance.GetLevelNumber();
            return (levelNumber <= TUTORIAL_AREABOMB_LEVEL
                || InBombLevel());
        }


        /// <summary>
        /// Builds a new list on each call of undestroyed tutorial tiles with the tag, in AllTiles
        /// order. The list is empty when no tile matches.
        /// </summary>
        public static List<GravityTile> GetTutorialTaggedTiles(int tag)
        {
            var taggedTiles = new List<GravityTile>();
            var tiles = GamePlayManager.Instance.GetTileHandler().AllTiles;

            for (int i = 0; i < tiles.Count; i++)
            {
                var tile = tiles[i];
                if (tile.isTutorialObject
                    && !tile.Destroyed
                    && tile.tutorialTag == tag)
                {
                    taggedTiles.Add(tile);
                }
            }

            return taggedTiles;
        }

        /// <summary>
        /// Uses the same filter but returns the first match's GameObject, or null.
        /// </summary>
        public static GameObject GetTutorialTagObject(int tag)
        {
            var tiles = GamePlayManager.Instance.GetTileHandler().AllTiles;

            for (int i = 0; i < tiles.Count; i++)
            {
                var tile = tiles[i];
                if (tile.isTutorialObject
                    && !tile.Destroyed
                    && tile.tutorialTag == tag)
                {
                    return tile.gameObject;
                }
            }

            return null;
        }


        /// <summary>
        /// Only the tagged tiles get their shade reset, so other tiles keep any earlier darkening.
        /// </summary>
        public static void FocusOnTiles(int tag)
        {
            var taggedTiles = GetTutorialTaggedTiles(tag);
            for (int i = 0; i < taggedTiles.Count; i++)
            {
                var tile = taggedTiles[i];
                tile.ResetTileShade();
            }
        }


        public static void RemoveFocusOnTiles(int tag)
        {
            var taggedTiles = GetTutorialTaggedTiles(tag);
            for (int i = 0; i < taggedTiles.Count; i++)
            {
                var tile = taggedTiles[i];
                tile.DarkenTile();
            }
        }


        /// <summary>
        /// Unlike the tag overload, this touches every tile: matching types are reset and all
        /// others darkened.
        /// </summary>
        public static void FocusOnTiles(TileType focusedType)
        {
            var tiles = GamePlayManager.Instance.GetTileHandler().AllTiles;

            for (int i = 0; i < tiles.Count; i++)
            {
                var tile = tiles[i];
                if (tile.GravityTileType == focusedType)
                {
                    tile.ResetTileShade();
                }
                else
                {
                    tile.DarkenTile();
                }
            }
        }


        /// <summary>
        /// Does nothing when there is no tutorial collectible. Otherwise it takes the collectible
        /// off physics and has a new GravityMover move it 2 units down.
        /// </summary>
        public static void MoveMeatTutorial()
        {
            var meat = GamePlayManager.Instance.GetCollectibleHandler().GetTutorialCollectible();
            if (meat != null)
            {
                var rigibody = meat.GetComponent<Rigidbody2D>();
                if (rigibody != null)
                {
                    // A kinematic body ignores forces but still follows its velocity, so velocity
                    // and spin are zeroed and the GravityMover alone moves it.
                    rigibody.isKinematic = true;
                    rigibody.velocity = Vector2.zero;
                    rigibody.angularVelocity = 0;
                }

                var gravityMover = meat.AddComponent<GravityMover>();
                var movePos = meat.transform.position;
                movePos.y -= 2F;
                gravityMover.StartMoving(movePos, 0.5F);
            }
        }
    }
}
