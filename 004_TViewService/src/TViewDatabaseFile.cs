/*
 * Reads and writes whole object graphs with BinaryFormatter under the configured data folder. Load
 * returns a new empty T when the file is missing; when reading fails, it logs the error and also
 * returns a new empty T. Save lets every exception reach its caller.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace TViewService
{
    /// <summary>
    /// Loads and saves one of the service's database files (named in TViewServerConfigurationSysData)
    /// in the data folder.
    /// </summary>
    internal static class TViewDatabaseFile
    {
        public static string PathOf(string fileName)
        {
            // Joined by plain concatenation, so dataPath must end with a separator for the file to
            // land inside the folder.
            return TViewServerConfigurationSys.Instance.dataPath + fileName;
        }

        public static T Load<T>(string fileName) where T : new()
        {
            try
            {
                if (File.Exists(PathOf(fileName)))
                {
                    using (FileStream fs = File.OpenRead(PathOf(fileName)))
                        return (T)new BinaryFormatter().Deserialize(fs);
                }
            }
            catch (Exception ex)
            {
                LogService.Instance.LogEvent(0, "Database {0} not read: {1}", fileName, ex.Message);
            }
            return new T();
        }

        public static void Save(string fileName, object data)
        {
            using (FileStream fs = File.Create(PathOf(fileName)))
                new BinaryFormatter().Serialize(fs, data);
        }
    }
}
