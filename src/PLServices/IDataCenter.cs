namespace PLServices.Data {
    /// <summary>
    /// Where the data modules keep their data on the device: one file per module id.
    /// </summary>
    public interface IDataCenter {
        string GetDataPath(string id);
    }
}
