/*
 * Owns the level's limits and objectives and exposes them through a static instance. Setup creates
 * one child object for each, adds GameLimits and GameObjectives, and configures them from data.
 * Score changes are forwarded to the objectives and pause state to the limits, while StartLimit
 * and EndLimit switch the limits' started flag together with a local copy.
 */
using GravityCore;
using UnityEngine;
using System.Collections.Generic;

public class GameRules : PausableObject
{
    [SerializeField] GameLimits limits;
    [SerializeField] GameObjectives objectives;
    public bool limitStarted;

    private static GameRules instance;

    public static GameRules Instance { get { return instance; } }

    private void Awake()
    {
        // Each Awake overwrites the instance, so the most recently awakened GameRules is the one
        // returned.
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
    }

    public bool GetLimitStarted { get { return limitStarted; } }

    public void Setup(GravityLimitsData limitsData, List<GravityObjectivesData> objectivesDataList)
    {
        GameObject limitsContainer = new GameObject("GameLimits");
        GameObject objectivesContainer = new GameObject("GameObjectives");
        GravityUtils.SetParent(limitsContainer, gameObject);
        GravityUtils.SetParent(objectivesContainer, gameObject);
        limits = limitsContainer.AddComponent<GameLimits>();
        limits.SetupLimits(limitsData);
        objectives = objectivesContainer.AddComponent<GameObjectives>();
        objectives.SetupObjectives(objectivesDataList);
    }


    private void OnDestroy()
    {
    }

    // pause
    public override void Pause()
    {
        base.Pause();
        if (limits != null)
        {
            limits.Pause();
        }
    }

    // unpause
    public override void UnPause()
    {
        base.UnPause();
        if (limits != null)
        {
            limits.UnPause();
        }
    }

    // pass out limits
    public GameLimits GetLimits()
    {
        return limits;
    }

    public GameObjectives GetObjectives()
    {
        return objectives;
    }

    public bool LimitsAllowMoves()
    {
        // Needs limits to be set by Setup or the serialized field before it is called.
        return !(limits.IsFinished());
    }

    public void OnPlayerScoreChanged(int currentScore)
    {
        objectives.SetScore(currentScore);
    }


    public void StartLimit()
    {
        limits.IsStarted = true;
        // Kept in step with limits.IsStarted so GetLimitStarted can be read without going through
        // limits.
        limitStarted = true;
    }


    public void EndLimit()
    {
        limits.IsStarted = false;
        limitStarted = false;
    }
}
