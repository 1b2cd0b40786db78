/*
 * Loads the localization CSV as a TextAsset from the Resources folder; the result is null when no
 * asset is found at that path or it is not a TextAsset.
 */
using UnityEngine;

public static class CustomLocalizationLoader
{
    public static TextAsset LoadLocalizationCSV()
    {
        TextAsset textAsset = Resources.Load("Localization/Localization", typeof(TextAsset)) as TextAsset;
		return textAsset;
    }
	
}
