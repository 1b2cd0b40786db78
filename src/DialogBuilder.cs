/*
 * Shows the generic dialog panel through ViewHandler and returns it with its message filled in, or
 * returns null when no ViewHandler exists.
 */
using UnityEngine;

public class DialogBuilder {
    
    // Choose what theme the dialog has
    public enum DialogType {
        GENERIC_DIALOG
        , CHAPTER_GATE_UNLOCK
        , LEVEL_COMPLETE
        , BOOSTER_UNLOCKED
    }
    
    /// <summary>
    /// Returns the dialog right after Show has been called, so the caller sets up buttons or timing
    /// on the active view.
    /// </summary>
    public static GenericDialog CreateDialog(string textKey, DialogType dialogTheme) {
        if (ViewHandler.Instance == null) {
            return null;
        }
        
        // Show the dialog based from the theme
        ViewHandler.Instance.Show(GetPanelStringBasedFromTheme(dialogTheme));
        // The explicit cast yields null only when GetActiveView returns null. An active view of
        // another type throws InvalidCastException instead of reaching the log below.
        GenericDialog genericDialog = (GenericDialog) ViewHandler.Instance.GetActiveView();
        
        if (genericDialog == null) {
            Debug.LogError("Dialog screen not created! Does the scene have the UIScreenManager component?");
        }
        else {
            genericDialog.SetMessageWithKey(textKey);
        }

        return genericDialog;
    }
    
    public static GenericDialog CreateDialog(DialogType dialogTheme) {
        if (ViewHandler.Instance == null) {
            return null;
        }
        
        // Show the dialog based from the theme
        ViewHandler.Instance.Show(GetPanelStringBasedFromTheme(dialogTheme));
        GenericDialog genericDialog = (GenericDialog) ViewHandler.Instance.GetActiveView();
        
        if (genericDialog == null) {
            Debug.LogError("Dialog screen not created! Does the scene have the UIScreenManager component?");
        }
        else {
            // This overload sets the message to an empty string.
            genericDialog.SetMessageWithText(string.Empty);
        }
        
        return genericDialog;
    }
    
    private static string GetPanelStringBasedFromTheme(DialogType dialogTheme) {
        // Every theme maps to the same panel name, so dialogTheme doesn't change which panel is
        // shown.
        return "GenericDialogPanel";
    }
    
}
