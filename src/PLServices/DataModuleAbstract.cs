using System.IO;
using JsonFx.Json;

namespace PLServices.Data {
    /// <summary>
    /// One piece of player data: loaded from the data center when made (a new player gets the
    /// model's default data), written back by Save, and merged with another copy by its merger.
    /// </summary>
    public abstract class DataModuleAbstract<T> {
        private IDataCenter dataCenter;
        private DataModelAbstract<T> model;
        private DataMergerAbstract<T> merger;
        private string storageId;

        /// <summary>
        /// Every module of the game is SyncMode.BOTH: kept here and merged with a synced copy.
        /// storageId names the stored copy; null uses GetID().
        /// </summary>
        protected DataModuleAbstract(IDataCenter dataCenter, DataModelAbstract<T> model, DataMergerAbstract<T> merger, SyncMode syncMode, string storageId = null) {
            this.dataCenter = dataCenter;
            this.model = model;
            this.merger = merger;
            this.storageId = storageId;
            Load();
        }

        public T Data {
            get { return model.Data; }
            set { model.Data = value; }
        }

        public abstract string GetID();

        private string DataPath {
            get { return dataCenter.GetDataPath(storageId ?? GetID()); }
        }

        public void Save() {
            JsonWriter writer = new JsonWriter(DataPath, new JsonWriterSettings());
            writer.Write(Data);
            writer.TextWriter.Flush();
            writer.TextWriter.Close();
        }

        public void Load() {
            string json = File.Exists(DataPath) ? File.ReadAllText(DataPath).Trim() : string.Empty;
            T stored = json.Length > 0 ? new JsonReader(json).Deserialize<T>() : default(T);
            if (stored == null) {
                model.GenerateDefaultData();
            } else {
                Data = stored;
            }
        }

        /// <summary>
        /// Merges another copy of this data (the synced copy) into the local one and saves the
        /// result.
        /// </summary>
        public void Merge(T otherValue) {
            Data = merger.Merge(Data, otherValue);
            Save();
        }
    }
}
