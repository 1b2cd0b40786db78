using System.IO;
using UnityEngine;

namespace PLServices.Data {
    /// <summary>
    /// Keeps each data module as a JSON file under Application.persistentDataPath/DataCenter/.
    /// </summary>
    public class DataCenter : IDataCenter {
        private static string Folder {
            get { return Path.Combine(Application.persistentDataPath, "DataCenter"); }
        }

        public string GetDataPath(string id) {
            Directory.CreateDirectory(Folder);
            return Path.Combine(Folder, id + ".json");
        }

        /// <summary>
        /// Deletes every stored module; the modules keep what they hold until they save again.
        /// </summary>
        public void Clear() {
            if (Directory.Exists(Folder)) {
                Directory.Delete(Folder, true);
            }
        }
    }
}
