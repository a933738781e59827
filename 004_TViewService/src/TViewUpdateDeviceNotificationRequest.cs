/*
 * Client request carrying a whole TViewTV2DeviceNotification for the notification database's
 * UpdateDeviceNotification, whose return value is sent back in a TViewDeviceNotificationUpdated
 * reply.
 */
using System;

namespace TViewService
{
    [Serializable]
    public class TViewUpdateDeviceNotificationRequest : TViewClientRequest
    {

        public TViewTV2DeviceNotification newNotifications;

        internal override TViewServerResponse Process()
        {
            TViewDeviceNotificationUpdated response = new TViewDeviceNotificationUpdated();
            
            response.response = TViewDeviceNotificationDatabase.Instance.UpdateDeviceNotification(newNotifications);

            return response;
        }
    }
}
