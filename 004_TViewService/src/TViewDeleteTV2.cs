using System;
using System.Linq;
using System.IO;
using System.Net.Sockets;

namespace TViewService
{
    [Serializable]
    public class TViewDeleteTV2 : TViewClientRequest
    {
        public string deviceSerial;
        public bool removeData;

        public TViewDeleteTV2()
        {

        }

        /// <summary>
        /// The entry point into this class, when the message is given
        /// to the TViewServer by the client (through TViewAccessor).
        /// Therfore, this is the only code that is called when the server 
        /// handles this request
        /// </summary>
        /// <returns>The TViewServerResponse object that has serialized information</returns>
        internal override TViewServerResponse Process()
        {
            // This stays false if any step throws, but steps that already ran are not undone.
            bool response = false;
            try
            {
                TViewDeviceDatabase.Instance.RemoveDevice(deviceSerial);
                // There is no active alarm database to remove device from since the device is not active,
                // so pass the serial to see if it's in there.
                TViewAlarmDatabase.Instance.RemoveDeviceFromDB(deviceSerial);
                TViewDeviceNotificationDatabase.Instance.RemoveDeviceFromList(deviceSerial);

                if (removeData)
                {
                    string downloadsPath = TViewServerConfigurationSys.Instance.dataPath + "\\Downloads\\";
                    // The device's data folder is Downloads\TV2<serial>, the same layout
                    // TViewRequestData reads from.
                    string filePath = downloadsPath + "TV2" + this.deviceSerial;
                    // The serial comes from the client, so the folder is deleted recursively only
                    // if its resolved path stays under Downloads.
                    if (IsInsideFolder(downloadsPath, filePath) && Directory.Exists(filePath))
                    {
                        Directory.Delete(filePath, true);
                        LogService.Instance.LogEvent(0L, "Data removed from: {0}", filePath);
                    }
                }

                response = true;
                LogService.Instance.LogEvent(0L, "Device removed: {0}", deviceSerial);
            }
            catch (Exception ex)
            {
                LogService.Instance.LogEvent(0L, "Device {0} not removed: {1}", deviceSerial, ex.Message);
            }

            TViewDeviceRemoved resp = new TViewDeviceRemoved();
            resp.success = response;

            return resp;
        }

        /// <summary>
        /// Both paths are resolved to full paths before the prefix check. The added trailing
        /// separator stops a sibling such as Downloads2 from matching Downloads. Any path error
        /// counts as outside.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            try
            {
                string root = Path.GetFullPath(baseFolder).TrimEnd(
                    Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                    + Path.DirectorySeparatorChar;
                return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
