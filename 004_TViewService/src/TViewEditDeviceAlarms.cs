using System;
using System.Collections.Generic;

namespace TViewService
{
    [Serializable]
    public class TViewEditDeviceAlarms : TViewClientRequest
    {
        public List<AlarmEditItem> edits;

        public TViewEditDeviceAlarms()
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
            try
            {
                // All edits go in one call. Any exception is swallowed and reported only as
                // response false, with no detail on which edit failed.
                TViewAlarmDatabase.Instance.UpdateAlarmLists(this.edits);
                TViewDeviceAlarmsEdited response = new TViewDeviceAlarmsEdited();
                response.response = true;
                return response;
            }
            catch
            {
                TViewDeviceAlarmsEdited response = new TViewDeviceAlarmsEdited();
                response.response = false;
                return response;
            }
        }
    }
}
