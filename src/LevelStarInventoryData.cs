/*
 * Serializable record pairing a level identifier with its star count, defaulting to level -1 and
 * zero stars.
 */
using System;

[Serializable]
public class LevelStarInventoryData {
    public int levelId;
    public int count;

    public LevelStarInventoryData() {
        levelId = -1;
        count = 0;
    }

    public LevelStarInventoryData(int levelId, int count) {
        this.levelId = levelId;
        this.count = count;
    }
}
