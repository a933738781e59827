/*
 * Holds the service's default settings: file names for its databases, device configuration and
 * log, a data folder, a download folder, two network ports and an SMTP configuration. Public,
 * serializable members let the whole object be written and read back.
 */
using System;
using System.Xml.Serialization;

namespace TViewService
{
    [Serializable]
    public class TViewServerConfigurationSysData
    {
        public SMTPEmailConfig SMTPEmailConfig { get; set; }

        public string alarmDBName = "\\Alarms.sdb";
        public string deviceDBName = "\\Devices.xml";
        public string notificationsDBName = "\\Notifications.sdb";
        public string usersDBName = "\\Users.sdb";
        public string LogFileName = "\\TViewService.log";
        public string configFileName = "\\Config.xml";
        public string defaultDataPath = @"c:\ProgramData\ELVORA";
        public string deviceConfigName = "\\config.xml";
        public string downloadPath = "\\Downloads";
        /// <summary>
        /// TViewRequestHandler listens on ClientIPPort, not this port.
        /// </summary>
        public int ServerIPPort = 80;
        public int ClientIPPort = 51674;
    }
}
