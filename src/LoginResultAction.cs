/*
 * Loads the given scene when login succeeded; otherwise it only logs a warning.
 */
using UnityEngine;

public class LoginResultAction
{
    public static void HandleResult(bool success, string toScreen)
    {
        if (success)
        {
            LoadingManager.LoadScene(toScreen);
        }
        else
        {
            Debug.LogWarning("Failed to login successfully via Facebook!");
        }

    }
}
