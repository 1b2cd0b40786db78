namespace PLServices.Data {
    /// <summary>
    /// Holds a module's data; GenerateDefaultData fills in a new player's data.
    /// </summary>
    public abstract class DataModelAbstract<T> {
        public T Data;

        public abstract void GenerateDefaultData();
    }
}
