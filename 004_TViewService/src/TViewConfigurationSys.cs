/*
 * Holds the client settings in one XML-serialized parameters object. The object is loaded once
 * when the singleton is created and written back only when SaveDatabase is called. DisplayinF
 * reads and writes through that object, so a change stays in memory until the next save.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace TViewService
{
    /// <summary>
    /// The clients' settings: where the TView service is (this machine and the service's ClientIPPort by
    /// default) and whether readings show in Fahrenheit. Kept in TViewClientSettings.xml beside the client.
    /// </summary>
    public class TViewConfigurationSys
    {
        [Serializable]
        public class TViewConfigurationParameters
        {
            public string ServerIPAddress = "127.0.0.1";
            /// <summary>
            /// Takes the default from a new server configuration object, not from the service's
            /// loaded Config.xml.
            /// </summary>
            public int ServerIPPort = new TViewServerConfigurationSysData().ClientIPPort;
            public bool DisplayinF;
        }

        private static readonly object _Locker = new object();
        private static TViewConfigurationSys _instance;
        public static TViewConfigurationSys Instance
        {
            get
            {
                lock (_Locker)
                {
                    if (_instance == null)
                        _instance = new TViewConfigurationSys();
                    return _instance;
                }
            }
        }

        public TViewConfigurationParameters parameters;
        private readonly string fileName = AppDomain.CurrentDomain.BaseDirectory + "TViewClientSettings.xml";

        public bool DisplayinF
        {
            get { return parameters.DisplayinF; }
            set { parameters.DisplayinF = value; }
        }

        private TViewConfigurationSys()
        {
            // Set before reading so that parameters is never null, whether or not the file exists.
            parameters = new TViewConfigurationParameters();
            try
            {
                if (File.Exists(fileName))
                {
                    using (FileStream fs = File.OpenRead(fileName))
                        parameters = (TViewConfigurationParameters)new XmlSerializer(typeof(TViewConfigurationParameters)).Deserialize(fs);
                }
            }
            catch (Exception)
            {
                // unreadable settings leave the defaults
            }
        }

        public void SaveDatabase()
        {
            // File.Create replaces any existing file, and exceptions are not caught here, so they
            // reach the caller.
            using (FileStream fs = File.Create(fileName))
                new XmlSerializer(typeof(TViewConfigurationParameters)).Serialize(fs, parameters);
        }
    }
}
