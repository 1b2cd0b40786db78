/*
 * Tracks a level's goals. SetupObjectives builds one child GravityObjective per data entry, and
 * game events (score, blockers, impurities, tiles, collectibles, boss damage) are then routed by
 * type to the matching objective. A per-type flag table, rebuilt by Reset from the current list,
 * answers HasObjective and gates each update and lookup. After a change, the progress of one
 * chosen objective is pushed to GamePlayMetrics. CheckComplete decides when every listed objective
 * is finished and posts the end-of-game event at most once per Reset. A score objective can hold
 * back an in-game completion unless SetFinishOnComplete has been called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GravityCore;

public class GameObjectives : MonoBehaviour
{

    // message shown when the objectives are complete
    [SerializeField] string completeMessage = string.Empty;

    // desired flags
    Dictionary<ObjectiveType, bool> checkList;

    // list of objectives
    [SerializeField] List<GravityObjective> objectiveList;

    // completion status
    bool completed;
    /// <summary>
    /// Set only by SetFinishOnComplete and never cleared here. It lets CheckComplete end the game
    /// mid-play even with a score objective, and lets OnThreeStarAchieved end it.
    /// </summary>
    bool forceFinishOnComplete;

    // handshake to prevent double calls to trigger end game
    bool dialogueAppeared;

    #region SETUP & TEARDOWN ==============================================

    private void Awake()
    {
        // assume all false
        checkList = new Dictionary<ObjectiveType, bool>();
        // Casting each index to ObjectiveType relies on the enum's values running from 0 to count
        // minus 1, so that each member gets one key.
        var typeLength = Enum.GetNames(typeof(ObjectiveType)).Length;
        for (var i = 0; i < typeLength; ++i)
        {
            checkList.Add((ObjectiveType)i, false);
        }

        // Reset copes with a null objectiveList, so the flags stay all false until a list exists;
        // a serialized list that is already filled has its types marked here.
        Reset();
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_THREESTAR_ACHIEVED, OnThreeStarAchieved);
    }

    private void OnDestroy()
    {
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_THREESTAR_ACHIEVED);
    }

    /// <summary>
    /// Marks each listed objective type as present and clears the completion flags. Types not in
    /// the current list are unmarked.
    /// </summary>
    private void Reset()
    {
        // The keys are copied to a new list first, because assigning entries while enumerating
        // Keys directly can invalidate the enumerator.
        foreach (var key in new List<ObjectiveType>(checkList.Keys))
        {
            checkList[key] = false;
        }

        if (objectiveList != null)
        {
            for (var i = 0; i < objectiveList.Count; ++i)
            {
                ObjectiveType type = objectiveList[i].Type;
                // Several objectives of one type just set the same flag again; GetObjective still
                // returns only the first of them.
                checkList[type] = true;
            }
        }

        completed = false;
        // Clearing this lets TriggerEndGame post once more after a reset.
        dialogueAppeared = false;
    }

    public int CountObjectives()
    {
        return objectiveList.Count;
    }

    public bool HasRemainingUnfinished()
    {
        // Once CheckComplete has recorded completion, the individual objectives are not consulted.
        if (completed)
        {
            return false;
        }

        for (int i = 0; i < objectiveList.Count; ++i)
        {
            if (!objectiveList[i].Finished)
            {
                return true;
            }
        }

        // An empty list also lands here, so having no objectives means nothing remains.
        return false;
    }

    public void SetupObjectives(List<GravityObjectivesData> dataList)
    {
        objectiveList = new List<GravityObjective>();
        // This is overwritten on every iteration, so it ends as the type of the last entry; with
        // an empty dataList it stays TARGET_SCORE.
        ObjectiveType firstType = ObjectiveType.TARGET_SCORE;

        for (int i = 0; i < dataList.Count; ++i)
        {
            GravityObjectivesData data = dataList[i];

            // The object is first named from data.id and renamed right after, so entries appear as
            // Objective_1, Objective_2 and so on under this object.
            GameObject objective = new GameObject(data.id);
            GravityUtils.SetParent(objective, gameObject);
            GravityObjective obj = objective.AddComponent<GravityObjective>();
            objective.name = "Objective_" + (i + 1);
            obj.Setup(data);

            objectiveList.Add(obj);
            firstType = (ObjectiveType)data.type;
        }

        // Reset must follow the loop so the flag table matches the new list and the completion
        // flags are cleared; UpdateObjectiveMetrics then sends the starting progress.
        Reset();
        UpdateObjectiveMetrics();

        // Analytics receives the reference type that GravityAnalytics maps from firstType, not
        // firstType itself.
        var objectiveType = GravityAnalytics.Instance.GetReferenceObjectiveType(firstType);
        GravityAnalytics.Instance.SetData(GravityAnalyticsKeys.OBJECTIVE_TYPE, objectiveType);
    }

    #endregion SETUP & TEARDOWN

    #region GET & QUERIES ==============================================

    public bool HasObjective(ObjectiveType objType)
    {
        // ContainsKey guards against values outside the table built in Awake.
        return checkList.ContainsKey(objType) && checkList[objType];
    }

    public string GetDescriptions()
    {
        var result = string.Empty;

        // iterate objective list, apply string operations
        for (var i = 0; i < objectiveList.Count; ++i)
        {
            // Descriptions are joined with one newline between entries and none at the end;
            // descriptions A and B give A, a newline, then B, and an empty list gives an empty
            // string.
            result += objectiveList[i].Description;
            if (i < (objectiveList.Count - 1))
            {
                result += "\n";
            }
        }

        return result;
    }

    public ObjectiveType GetCurrentObjectiveType()
    {
        // Falls back to TARGET_SCORE when the list is empty.
        return (objectiveList.Count > 0) ? objectiveList[0].Type : ObjectiveType.TARGET_SCORE;
    }

    public GravityObjective GetObjective(ObjectiveType objType)
    {
        // The flag check skips the scan for absent types, which return null; among several
        // objectives of one type, the earliest wins.
        if (HasObjective(objType))
        {
            for (var i = 0; i < objectiveList.Count; ++i)
            {
                if (objectiveList[i].Type == objType)
                {
                    return objectiveList[i];
                }
            }
        }
        return null;
    }

    // get objective status for objective collect cubes
    public int GetObjectiveCollectCubeTypeCountLeft(TileType type)
    {
        var obj = GetObjective(ObjectiveType.COLLECT_CUBES);
        if (obj != null)
        {
            var tileCounters = obj.GetTileCounters();
            if (tileCounters.ContainsKey(type))
            {
                // Zero comes back both when there is no cube objective and when this tile type is
                // not tracked.
                return tileCounters[type].cubesLeft;
            }
        }
        return 0;
    }

    // update the target score objective
    public void SetScore(int score)
    {
        if (HasObjective(ObjectiveType.TARGET_SCORE))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.TARGET_SCORE);
            // This sets the absolute score rather than adding a delta, so repeated calls with the
            // same total leave progress unchanged.
            tmp.SetCurrentValue(score);
            UpdateObjectiveMetrics();
        }
    }

    public void BlockerDestroyed(List<BlockerType> blockerTypesDestroyed)
    {
        if (HasObjective(ObjectiveType.DESTROY_BLOCKER))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.DESTROY_BLOCKER);
            // A null list counts as one generic destroyed blocker; a list updates the per-type
            // counters instead.
            if (blockerTypesDestroyed == null)
            {
                tmp.UpdateCurrentValue(1);
            }
            else
            {
                tmp.UpdateBlockerCounters(blockerTypesDestroyed);
            }

            UpdateObjectiveMetrics();
        }


        // This runs whether or not a blocker objective exists, so destroying blockers also
        // refreshes the disease-removal counters.
        UpdateRemoveItemCounters();
    }

    public void ImpurityDestroyed(int newImpuritiesDestroyed)
    {
        if (HasObjective(ObjectiveType.CLEAR_IMPURITIES))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.CLEAR_IMPURITIES);
            tmp.UpdateCurrentValue(newImpuritiesDestroyed);
            UpdateObjectiveMetrics();
        }
    }

    public void UpdateRemoveItemCounters()
    {
        if (HasObjective(ObjectiveType.REMOVE_DISEASE))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.REMOVE_DISEASE);
            tmp.UpdateRemovalItemCounters();
            var tmpVec = tmp.GetValues();
            // Sends this objective's x as current and y as limit straight to the metrics,
            // independent of which objective UpdateObjectiveMetrics would pick.
            GamePlayMetrics.Instance.UpdateObjectiveStats((int) tmpVec.x, (int) tmpVec.y);
        }
    }

    public void UpdateTilesCollected(List<int> tilesCollected)
    {
        if (HasObjective(ObjectiveType.COLLECT_CUBES))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.COLLECT_CUBES);
            tmp.UpdateTileCounters(tilesCollected);
            UpdateObjectiveMetrics();
        }
    }

    public void UpdateObjectsCollected(CollectibleType objectTypeCollected)
    {
        if (HasObjective(ObjectiveType.COLLECT_OBJECTS))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.COLLECT_OBJECTS);
            tmp.UpdateCollectibleCounters(objectTypeCollected);
            UpdateObjectiveMetrics();
        }
    }

    public void BossDamaged()
    {
        // for boss, hitpoints are inverted to be shown as hit it count. Get the number of hits left from blocker
        if (HasObjective(ObjectiveType.DEFEAT_BOSS))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.DEFEAT_BOSS);
            var bosses = GamePlayManager.Instance.GetBlockerHandler().GetBlockersOfType(BlockerType.BOSS);
            if (bosses.Count > 0)
            {
                // Progress is the limit minus the remaining hit points of the first boss found;
                // with Limit 10 and 7 hit points left, current becomes 3.
                tmp.SetCurrentValue(tmp.Limit - bosses[0].HitPoints);
            }
            else
            {
                // With no boss left among the blockers, progress advances by one instead.
                tmp.UpdateCurrentValue(1);
            }
            UpdateObjectiveMetrics();
        }
    }

    /// <summary>
    /// Reports only cube, blocker and score objectives, in that order and separated by newlines;
    /// other types add nothing, and no such objective gives an empty string.
    /// </summary>
    public string GetObjectiveStatusString()
    {
        string objectiveStatus = string.Empty;

        int objectiveDetailsCount = 0;
        if (HasObjective(ObjectiveType.COLLECT_CUBES))
        {
            GravityObjective objective = GetObjective(ObjectiveType.COLLECT_CUBES);
            objectiveStatus = "Collected : " + objective.GetStatusString();
            ++objectiveDetailsCount;
        }
        if (HasObjective(ObjectiveType.DESTROY_BLOCKER))
        {
            if (objectiveDetailsCount > 0)
            {
                objectiveStatus += "\n";
            }
            GravityObjective objective = GetObjective(ObjectiveType.DESTROY_BLOCKER);
            objectiveStatus += "Destroyed Blockers : " + objective.GetStatusString();
            ++objectiveDetailsCount;
        }
        if (HasObjective(ObjectiveType.TARGET_SCORE))
        {
            if (objectiveDetailsCount > 0)
            {
                objectiveStatus += "\n";
            }
            GravityObjective objective = GetObjective(ObjectiveType.TARGET_SCORE);
            objectiveStatus += "Score : " + objective.GetStatusString();
            ++objectiveDetailsCount;
        }

        return objectiveStatus;
    }

    public void UpdateObjectiveMetrics()
    {
        // only update if there's an objective that can be tracked
        if (objectiveList == null || objectiveList.Count <= 0)
        {
            return;
        }

        int current = 0;
        int limit = 0;

        // Metrics show a single objective: the first one, or the first non-score one after it when
        // the first is a score target. For example, [TARGET_SCORE, COLLECT_CUBES] reports the
        // cubes, while a list of only score objectives reports the first.
        GravityObjective tmp = objectiveList[0];
        var type = tmp.Type;
        if (type == ObjectiveType.TARGET_SCORE)
        {
            // when score is the first objective, update the gameplay metric with the next non-score objective
            for (int i = 1; i < objectiveList.Count; ++i)
            {
                GravityObjective next = objectiveList[i];
                if (next.Type != ObjectiveType.TARGET_SCORE)
                {
                    tmp = next;
                    break;
                }
            }
        }

        var objectives = tmp.GetValues();
        // The x of GetValues is taken as current progress and y as the limit, both truncated to
        // int.
        current += (int)objectives.x;
        limit += (int)objectives.y;
        GamePlayMetrics.Instance.UpdateObjectiveStats(current, limit);
    }


    // Bundle Objective Type to format string for UI
    public Dictionary<ObjectiveType, object> GetObjectivesBundle()
    {
        Dictionary<ObjectiveType, object> objBundle = new Dictionary<ObjectiveType, object>();

        // toggle all
        var typeLength = Enum.GetNames(typeof(ObjectiveType)).Length;
        // Walks the enum in value order and adds one entry per present type, formatted from the
        // first objective of that type.
        for (var i = 0; i < typeLength; ++i)
        {
            ObjectiveType type = (ObjectiveType)i;
            if (HasObjective(type))
            {
                GravityObjective obj = GetObjective(type);
                objBundle.Add(type, obj.CreateObjectiveFormatting());
            }
        }

        return objBundle;
    }

    /// <summary>
    /// Returns the formatting of the first type present in a fixed order: boss, impurities,
    /// blockers, collectibles, cubes, disease removal, then score. Finished state is not checked,
    /// and null comes back when no objective is present.
    /// </summary>
    public Dictionary<string, object> GetFirstUnfinishedObjective()
    {
        // check for boss fight
        if (HasObjective(ObjectiveType.DEFEAT_BOSS))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.DEFEAT_BOSS);
            return tmp.CreateObjectiveFormatting();
        }

        // check for impurity fight
        if (HasObjective(ObjectiveType.CLEAR_IMPURITIES))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.CLEAR_IMPURITIES);
            return tmp.CreateObjectiveFormatting();
        }

        // check for destroy blocker fight
        if (HasObjective(ObjectiveType.DESTROY_BLOCKER))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.DESTROY_BLOCKER);
            return tmp.CreateObjectiveFormatting();
        }

        // check for collectibles fight
        if (HasObjective(ObjectiveType.COLLECT_OBJECTS))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.COLLECT_OBJECTS);
            return tmp.CreateObjectiveFormatting();
        }

        // check for collect cubes
        if (HasObjective(ObjectiveType.COLLECT_CUBES))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.COLLECT_CUBES);
            return tmp.CreateObjectiveFormatting();
        }

        // check for remove diseases
        if (HasObjective(ObjectiveType.REMOVE_DISEASE))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.REMOVE_DISEASE);
            return tmp.CreateObjectiveFormatting();
        }

        // check for score objective
        if (HasObjective(ObjectiveType.TARGET_SCORE))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.TARGET_SCORE);
            return tmp.CreateObjectiveFormatting();
        }

        return null;
    }


    public int GetAcquiredObjectiveCount()
    {
        // The bundle follows the same order as the branches below, so each branch reads keys from
        // its own objective's formatting.
        Dictionary<string, object> formattedBundle = GetFirstUnfinishedObjective();
        int result = 0;
        int currentLimit = 0;
        int maxLimit = 0;

        // boss
        if (HasObjective(ObjectiveType.DEFEAT_BOSS))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.DEFEAT_BOSS);
            if (tmp.Finished)
            {
                // A finished objective reports its full limit instead of its counters.
                return tmp.LimitInt;
            }
            else
            {
                result = (int) formattedBundle["OBJECTIVE_CURRENT_LIMIT_KEY"];
                return result;
            }
        }

        // impurities
        if (HasObjective(ObjectiveType.CLEAR_IMPURITIES))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.CLEAR_IMPURITIES);
            if (tmp.Finished)
            {
                return tmp.LimitInt;
            }
            else
            { 
                result = (int) formattedBundle["OBJECTIVE_CURRENT_LIMIT_KEY"];
                return result;
            }
        }

        // destroy blockers
        if (HasObjective(ObjectiveType.DESTROY_BLOCKER))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.DESTROY_BLOCKER);
            if (tmp.Finished)
            {
                return tmp.LimitInt;
            }
            else
            {
                // Blocker progress is the sum of the current count for each tracked blocker type.
                var x = (Dictionary<BlockerType, ObstacleCounter>)formattedBundle["OBJECTIVE_COUNTING_BLOCKER_KEY"];
                foreach (BlockerType type in x.Keys)
                {
                    ObstacleCounter temp = x[type];
                    result += temp.current;
                }
                return result;
            }
        }

        // collect objects
        if (HasObjective(ObjectiveType.COLLECT_OBJECTS))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.COLLECT_OBJECTS);
            if (tmp.Finished)
            {
                return tmp.LimitInt;
            }
            else
            {
                var x = (Dictionary<CollectibleType, CollectibleCounter>)formattedBundle["OBJECTIVE_COUNTING_COLLECTIBLE_KEY"];
                foreach (CollectibleType type in x.Keys)
                {
                    CollectibleCounter temp = x[type];
                    result += temp.current;
                }
                return result;
            }
        }

        // collect cubes
        if (HasObjective(ObjectiveType.COLLECT_CUBES))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.COLLECT_CUBES);
            if (tmp.Finished)
            {
                return tmp.LimitInt;
            }
            else
            {
                var x = (Dictionary<TileType, TileCounter>)formattedBundle["OBJECTIVE_COUNTING_TILE_KEY"];
                foreach (TileType type in x.Keys)
                {
                    TileCounter temp = x[type];
                    // Cube progress counts the collected cubes per tile type; a tile with limit 20
                    // and 5 left adds 15.
                    result += temp.limit - temp.cubesLeft;
                }
                return result;
            }
        }

        //remove diseases
        if (HasObjective(ObjectiveType.REMOVE_DISEASE))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.REMOVE_DISEASE);
            if (tmp.Finished)
            {
                return tmp.LimitInt;
            }
            else
            {
                // Disease removal reports 0 until it is finished.
                return 0;
            }
        }

        // score
        if (HasObjective(ObjectiveType.TARGET_SCORE))
        {
            GravityObjective tmp = GetObjective(ObjectiveType.TARGET_SCORE);
            if (tmp.Finished)
            {
                return tmp.LimitInt;
            }
            else
            {
                currentLimit = (int) formattedBundle["OBJECTIVE_CURRENT_LIMIT_KEY"];
                maxLimit = (int) formattedBundle["OBJECTIVE_MAX_LIMIT_KEY"];
                result = currentLimit;
                return result;
            }
        }

        // Reached only when no objective is present, returning 0.
        return result;
    }

    // query the eventual finish status
    public bool Finished
    {
        // Reflects only the last CheckComplete result and is cleared by Reset.
        get { return completed; }
    }

    public bool CheckComplete(bool duringGame)
    {
        // Once complete, in-game checks return early without rebuilding the message or posting
        // events again.
        if (completed && duringGame)
        {
            return true;
        }

        bool allComplete = true;
        string completeMsg = string.Empty;
        int msgCount = 0;
        // The loop stops at the first unfinished objective, so the message holds the limit
        // messages of the finished objectives before it. An empty list leaves allComplete true, so
        // having no objectives counts as complete.
        for (int i = 0; i < objectiveList.Count; ++i)
        {
            GravityObjective tmp = objectiveList[i];
            if (tmp.Finished)
            {
                if (msgCount > 0)
                {
                    completeMsg += "\n";
                }
                completeMsg += tmp.LimitReachedMessage;
                ++msgCount;
            }

            allComplete = (allComplete && tmp.Finished);

            if (!allComplete)
            {
                break;
            }
        }
        completed = allComplete;
        // Overwrites the serialized message with the one built in this pass, even when that is
        // empty.
        completeMessage = completeMsg;

        if (completed)
        {
            // autoplay handling: don't autoend within the game because player might still want to change his mind and ignore the rest of the score
            if (duringGame && HasObjective(ObjectiveType.TARGET_SCORE) && !forceFinishOnComplete)
            {
                // Completion is still recorded, so Finished is true and OnThreeStarAchieved can
                // end the game later once SetFinishOnComplete has been called.
                return completed;
            }
            // The objective-update event goes out before TriggerEndGame posts the goals-achieved
            // event.
            EventBroadcaster.Instance.PostEvent(EventNames.ON_UPDATE_OBJECTIVE);
            TriggerEndGame();
        }

        return completed;
    }

    public string GetCompleteMessage()
    {
        return completeMessage;
    }

    public void SetFinishOnComplete()
    {
        forceFinishOnComplete = true;
    }

    public void OnThreeStarAchieved()
    {
        // Ends the game only when finishing on completion was requested and CheckComplete has
        // already recorded completion.
        if (forceFinishOnComplete && Finished)
        {
            TriggerEndGame();
        }
    }

    public void TriggerEndGame()
    {
        // dialogueAppeared makes repeated calls do nothing until Reset clears it.
        if (dialogueAppeared)
        {
            return;
        }

        Parameters parameters = new Parameters();
        // Sends the message built by the most recent CheckComplete under the key message.
        parameters.PutExtra("message", GetCompleteMessage());
        EventBroadcaster.Instance.PostEvent(EventNames.INGAME_GAMEGOALS_ACHIEVED, parameters);
        dialogueAppeared = true;
    }

    #endregion GET & QUERIES
}
