/*
 * Serializable record holding a torch count, zero by default.
 */
using System;

[Serializable]
public class TorchInventoryData {
    public int count;

    public TorchInventoryData() {
        count = 0;
    }

    public TorchInventoryData(int count) {
        this.count = count;
    }
}
