/*
 * Loads the main menu scene by name when TransitionToMainMenuScene is called.
 */
using UnityEngine;

public class SplashScene : MonoBehaviour
{
    public void TransitionToMainMenuScene()
    {
        Application.LoadLevel("MainMenuScene");
    }
}
