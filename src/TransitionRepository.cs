/*
 * Builds one shared lookup for the world map that maps a level number to three things: the
 * transition played when moving to it, the action that unlocks its node, and the UI command shown
 * for it. Initialize must run first, because it creates the instance and Instance is null until
 * then. The constructor creates one object of each kind, fills the tables from the level nodes and
 * then overrides chosen levels. The getters fall back to a default object, with a warning, for any
 * level missing from a table. Because the same objects serve many levels, each transition sets its
 * positions and state again in its Initialize.
 */
using UnityEngine;
using System.Collections.Generic;

public class TransitionRepository
{
    private Dictionary<int, ITransition> transitionDirectory;
    private Dictionary<int, IUnlockAction> unlockActionDirectory;
    private Dictionary<int, UICommand> uiCommandDirectory;
    private NormalLevelTransition normalLevelTransition;
    private BossPreviewTransition bossPreviewTransition;
    private BossLevelCompleteTransition bossLevelCompleteTransition;

    private LevelNodeUnlockAction levelNodeUnlockAction;
    private ObjectiveUICommand objectiveUICommand;
    private EmptyUICommand emptyUICommand;
    private ComingSoonUICommand comingSoonUICommand;
    private GameFeedbackUICommand feedbackCommand;
    private RateUsUICommand rateUsCommand;

    private TransitionRepository(GameObject character, WorldMapLevelHandler worldMapLevelHandler)
    {
        // The shared objects are created before the tables are filled, since the tables only store
        // references to them.
        InitializeTransitions(character, worldMapLevelHandler);
        InitializeNodeUnlockActions(worldMapLevelHandler);
        InitializeUICommands();

        transitionDirectory = new Dictionary<int, ITransition>();
        unlockActionDirectory = new Dictionary<int, IUnlockAction>();
        uiCommandDirectory = new Dictionary<int, UICommand>();

        // Nodes 0 to 104 inclusive, 105 in all, are mapped to level numbers. Every level gets the
        // normal transition, node unlock and objective UI by default, and a level number returned
        // for two nodes is simply overwritten.
        for (int i = 0; i <= 104; i++)
        {
            int levelNum = LevelProgressionManager.Instance.GetLevelNumAtNode(i);

            transitionDirectory[levelNum] = normalLevelTransition;
            unlockActionDirectory[levelNum] = levelNodeUnlockAction;
            uiCommandDirectory[levelNum] = objectiveUICommand;
        }

        // Boss transitions are assigned only when ActivityWatcher.HasRecentlyLoggedIn() returns
        // false; otherwise those levels keep the normal transition from the loop.
        if (!ActivityWatcher.HasRecentlyLoggedIn())
        {
            transitionDirectory[3] = bossPreviewTransition;
            transitionDirectory[21] = bossPreviewTransition;
            transitionDirectory[41] = bossPreviewTransition;
            transitionDirectory[61] = bossPreviewTransition;
            transitionDirectory[81] = bossPreviewTransition;
            transitionDirectory[10001] = bossLevelCompleteTransition;
            transitionDirectory[10002] = bossLevelCompleteTransition;
            transitionDirectory[10003] = bossLevelCompleteTransition;
            transitionDirectory[10004] = bossLevelCompleteTransition;
            transitionDirectory[10005] = bossLevelCompleteTransition;
        }
        // These UI overrides run after the loop and apply regardless of the login check. Because
        // they are written in this order, a minimum rate level of 11 or 10005 would end with the
        // rate-us command, as the last write wins.
        uiCommandDirectory[10005] = comingSoonUICommand;
        uiCommandDirectory[11] = feedbackCommand;
        uiCommandDirectory[RateUsScreen.GetMinimumRateLevel()] = rateUsCommand;
    }

    /*** Singleton ***/

    private static TransitionRepository sharedInstance = null;

    public static TransitionRepository Instance {
		get {
            return sharedInstance;
        }
    }

    /*** Initializers ***/

    private void InitializeTransitions(GameObject character, WorldMapLevelHandler worldMapLevelHandler)
    {
        normalLevelTransition 			= new NormalLevelTransition(character, worldMapLevelHandler);
        bossPreviewTransition 			= new BossPreviewTransition(character, worldMapLevelHandler);
        bossLevelCompleteTransition 	= new BossLevelCompleteTransition(character, worldMapLevelHandler);
    }

    private void InitializeNodeUnlockActions(WorldMapLevelHandler worldMapLevelHandler)
    {
        levelNodeUnlockAction 			= new LevelNodeUnlockAction(worldMapLevelHandler);
    }

    private void InitializeUICommands() 
    {
        objectiveUICommand 				= new ObjectiveUICommand();
        emptyUICommand 					= new EmptyUICommand();
        comingSoonUICommand 			= new ComingSoonUICommand();
        feedbackCommand 				= new GameFeedbackUICommand();
        rateUsCommand 					= new RateUsUICommand();
    }

    public static void Initialize(GameObject character, WorldMapLevelHandler worldMapLevelHandler) 
	{
		sharedInstance = new TransitionRepository (character, worldMapLevelHandler);
	}

    /*** Functionalities ***/

    public ITransition GetLevelTransitionBehavior(int levelNum)
    {
        // Unknown levels fall back to the normal transition rather than null, so callers always
        // receive an object to initialize.
        if (transitionDirectory.ContainsKey(levelNum))
        {
            return transitionDirectory[levelNum];
        }
        else
        {
            Debug.LogWarning(levelNum + " does not have a transition behavior! Returning normal type");
            return normalLevelTransition;
        }
    }

    public IUnlockAction GetUnlockAction(int levelNum)
    {
        if (unlockActionDirectory.ContainsKey(levelNum))
        {
            return unlockActionDirectory[levelNum];
        }
        else
        {
            Debug.LogWarning(levelNum + " does not have an unlock behavior! Returning normal type");
            return levelNodeUnlockAction;
        }
    }

    public UICommand GetUICommand(int levelNum) 
    {
        if (uiCommandDirectory.ContainsKey(levelNum))
        {
            return uiCommandDirectory[levelNum];
        }
        else
        {
            Debug.LogWarning(levelNum + " does not have any UI's to show! Returning null type");
            return emptyUICommand;
        }
    }
}
