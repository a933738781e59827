using System;

namespace TViewService
{
    [Serializable]
    public class TViewRefreshData : TViewClientRequest
    {
        public TViewDBDeviceInfo device;
        public DateTime startTime;
        public DateTime endTime;

        public TViewRefreshData()
        {
        }

        /// <summary>
        /// The entry point into this class, when the message is given
        /// to the TViewServer by the client (through TViewAccessor).
        /// Therfore, this is the only code that is called when the server
        /// handles this request.
        /// </summary>
        /// <returns>The TViewServerResponse object that has serialized information</returns>
        internal override TViewServerResponse Process()
        {
            TViewDBRefreshItem refresh = new TViewDBRefreshItem();
            refresh.device = device;
            refresh.startTime = startTime;
            refresh.endTime = endTime;
            // The client's device, start and end are copied into a refresh item. The reply does
            // not carry any outcome from ActivateDataRefresh.
            TViewDeviceDatabase.Instance.ActivateDataRefresh(refresh);

            TViewFastDownload response = new TViewFastDownload();
            return response;
        }
    }
}
