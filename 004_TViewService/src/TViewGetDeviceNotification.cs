/*
 * Client request that looks up the notification entry stored for one device serial and returns it
 * in a TViewDeviceNotificationsResponse.
 */
using System;

namespace TViewService
{
    [Serializable]
    public class TViewGetDeviceNotification : TViewClientRequest
    {
        public string deviceSerial;
        internal override TViewServerResponse Process()
        {
            TViewDeviceNotificationsResponse response = new TViewDeviceNotificationsResponse();

            // The lookup result goes to the client as is, with no check.
            response.Notifications = TViewDeviceNotificationDatabase.Instance.GetEntryBySerial(deviceSerial);

            return response;
        }
    }
}
