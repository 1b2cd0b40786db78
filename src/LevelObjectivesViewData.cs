/*
 * Lazily created singleton that holds a list of dictionaries for level objective data. The private
 * constructor leaves Instance as the only way to obtain it.
 */
using System.Collections.Generic;

public class LevelObjectivesViewData {
    // The actual objective data
    private List<Dictionary<string, object>> objectiveDataList;

    private LevelObjectivesViewData() {
        objectiveDataList = new List<Dictionary<string, object>>();
    }

    // instance
    private static LevelObjectivesViewData sharedInstance = null;
    
    // This instantiates the singleton
    public static LevelObjectivesViewData Instance {
        // Created on first access and reused afterwards; the list starts empty.
        get {
            if (sharedInstance == null) {
                sharedInstance = new LevelObjectivesViewData();
            }
            
            return sharedInstance;
        }
    }

    private void Populate() {
        for (int i = 1; i <= 100; i++) {
            GravityCore.GravityLevelPeek gravityLevelPeek = GravityCore.GravityLevelsPreview.Instance.GetLevelPeek(i);
        }
    }

}
