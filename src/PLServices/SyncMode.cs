namespace PLServices.Data {
    /// <summary>
    /// How a data module is kept: BOTH is on the device and merged with a synced copy.
    /// </summary>
    public enum SyncMode {
        BOTH
    }
}
