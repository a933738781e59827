using System;
using System.Linq;

namespace TViewService
{
    [Serializable]
    public class TViewGetDeviceAlarms : TViewClientRequest
    {
        public string SerialNumber { get; set; }

        public TViewGetDeviceAlarms()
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
            // Look up the device record from the alarm database, and return it.
            TViewDBDeviceAlarmList foundDevice = TViewAlarmDatabase.Instance.GetDevice(this.SerialNumber);
            // A null lookup means there is no alarm list for this serial. The client then gets a
            // separate response type instead of an empty list.
            if (foundDevice != null)
            {
                TViewDeviceAlarms response = new TViewDeviceAlarms();
                response.deviceAlarms = foundDevice;
                return response;
            }
            else
            {
                TViewDeviceAlarmsDoNotExist otherResponse = new TViewDeviceAlarmsDoNotExist();
                return otherResponse;
            }
        }
    }
}
