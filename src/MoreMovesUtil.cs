/*
 * Tracks per-level extra-move counters kept by DNCPlayerDataHandler, plus a global on/off switch
 * kept in PersistentStorage. Counter reads and writes happen only once SocialInitialization
 * reports that it is initialized; before that, reads give 0 and writes are skipped.
 * GetAndConsumeMoreMovesOfLevel ties the two together: when the switch is on and the level's
 * counter is positive, it takes one from the counter and grants ADDITIONAL_MOVES.
 */
using UnityEngine;

public class MoreMovesUtil
{
    private const int ADDITIONAL_MOVES = 5;

    private static string MORE_MOVES_LEVEL_ = "MORE_MOVES_LEVEL_";
    private static string MORE_MOVES_ACTIVATION_KEY = "moremovesActive";

    public static void AddMoreMovesCounterToLevel(int level)
    {
        if(SocialInitialization.HasInitialized)
        DNCPlayerDataHandler.Instance.AddExtraMoveToLevel(level, 1);
    }

    public static void DeductMoreMovesCounterToLevel(int level)
    {
        if (SocialInitialization.HasInitialized)
        DNCPlayerDataHandler.Instance.DeductExtraMoveToLevel(level, 1);
    }

    public static int GetMoreMovesCounterOfLevel(int level)
    {
        int counter = 0;
        if (SocialInitialization.HasInitialized)
        {
            counter = DNCPlayerDataHandler.Instance.GetExtraMoveCount(level);
        }
        return counter;
    }

    public static bool IsMoreMovesAvailableAtLevel(int level)
    {
        bool result = GetMoreMovesCounterOfLevel(level) > 0;
        return result;
    }

    public static int GetAndConsumeMoreMovesOfLevel(int level)
    {
        // With the switch on and a counter of 2, this returns 5 and leaves 1; with the switch off
        // it returns 0 and leaves the counter untouched.
        if (IsMoreMovesActivated())
        {
            int counter = GetMoreMovesCounterOfLevel(level);
            if (counter > 0)
            {
                DeductMoreMovesCounterToLevel(level);
                return ADDITIONAL_MOVES;
            }
        }

        return 0;
    }

    public static void SetMoreMovesActive(bool activate)
    {
        if (activate)
        {
            PersistentStorage.SetInt(MORE_MOVES_ACTIVATION_KEY, 1);
        }
        else
        {
            PersistentStorage.SetInt(MORE_MOVES_ACTIVATION_KEY, 0);
        }
    }

    public static bool IsMoreMovesActivated()
    {
        // Any stored value above 0 counts as active.
        int isActive = PersistentStorage.GetInt(MORE_MOVES_ACTIVATION_KEY);
        return isActive > 0;
    }
}
