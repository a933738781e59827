/*
 * Builds the server configuration once, on first use. It starts from defaults, chooses the data
 * folder, creates it, and replaces the defaults with the XML configuration file's contents if that
 * file is there. Other classes read file names, ports and SMTP settings from Data, and dataPath is
 * the prefix of every data file. Only UpdateEmailParams writes back, and it saves all of Data, not
 * just the e-mail part.
 */
using System;
using System.Configuration;
using System.IO;
using System.Xml.Serialization;

namespace TViewService
{
    /// <summary>
    /// The service's configuration: the data folder (the "DataPath" setting of the service's .exe.config, environment variables expanded,
    /// else the default) and the settings kept in Config.xml there.
    /// </summary>
    public class TViewServerConfigurationSys
    {
        private static readonly object _Locker = new object();
        private static TViewServerConfigurationSys _instance;
        public static TViewServerConfigurationSys Instance
        {
            get
            {
                lock (_Locker)
                {
                    if (_instance == null)
                        _instance = new TViewServerConfigurationSys();
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Replaced only in the constructor, by the contents of the loaded file.
        /// </summary>
        public TViewServerConfigurationSysData Data { get; private set; }
        public string dataPath { get; private set; }
        public int ServerIPPort { get { return Data.ServerIPPort; } }
        public int ClientIPPort { get { return Data.ClientIPPort; } }
        public SMTPEmailConfig SMTPEmailConfig { get { return Data.SMTPEmailConfig; } }

        private TViewServerConfigurationSys()
        {
            Data = new TViewServerConfigurationSysData();
            // The default path also goes through variable expansion.
            dataPath = Environment.ExpandEnvironmentVariables(ConfigurationManager.AppSettings["DataPath"] ?? Data.defaultDataPath);
            try
            {
                // Creating the folder is part of the same try, so a failure to create it is
                // swallowed along with read errors.
                Directory.CreateDirectory(dataPath);
                // Paths are built by plain concatenation, so dataPath must end with a separator.
                if (File.Exists(dataPath + Data.configFileName))
                {
                    using (FileStream fs = File.OpenRead(dataPath + Data.configFileName))
                        Data = (TViewServerConfigurationSysData)new XmlSerializer(typeof(TViewServerConfigurationSysData)).Deserialize(fs);
                }
            }
            catch (Exception)
            {
                // a missing or unreadable configuration leaves the defaults
            }
            // A file without an SMTP section leaves this null, so a default is filled in and
            // SMTPEmailConfig never returns null.
            if (Data.SMTPEmailConfig == null)
                Data.SMTPEmailConfig = new SMTPEmailConfig();
        }

        public bool UpdateEmailParams(SMTPEmailConfig config)
        {
            lock (_Locker)
            {
                try
                {
                    // A null argument resets the e-mail settings to defaults. The new settings
                    // stay in memory even when the file write below fails.
                    Data.SMTPEmailConfig = config ?? new SMTPEmailConfig();
                    using (FileStream fs = File.Create(dataPath + Data.configFileName))
                        new XmlSerializer(typeof(TViewServerConfigurationSysData)).Serialize(fs, Data);
                    return true;
                }
                catch (Exception ex)
                {
                    LogService.Instance.LogEvent(0, "Config.xml not saved: {0}", ex.Message);
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// XML-serialized inside the configuration data; the constructor's defaults remain for any
    /// value the file leaves out.
    /// </summary>
    [Serializable]
    public class SMTPEmailConfig
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public bool EnableSsl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FromAddress { get; set; }

        /// <summary>
        /// Defaults are a local SMTP server on port 25, without SSL and without a login.
        /// </summary>
        public SMTPEmailConfig()
        {
            Host = "localhost";
            Port = 25;
            FromAddress = "tview@localhost";
        }
    }
}
