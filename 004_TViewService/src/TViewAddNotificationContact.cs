/*
 * Client request that hands a device serial and new contact settings to the notification
 * database's AddContact and returns that call's result in a TViewContactAdded reply.
 */
using System;

namespace TViewService
{
    [Serializable]
    public class TViewAddNotificationContact : TViewClientRequest
    {
        public TV2ContactNotificationSettings contactSettings;
        public string deviceSerial;
        internal override TViewServerResponse Process()
        {
            TViewContactAdded response = new TViewContactAdded();
            // No check or change is made here; the reply carries AddContact's return value
            // unchanged.
            response.response = TViewDeviceNotificationDatabase.Instance.AddContact(deviceSerial, contactSettings);
            return response;
        }
    }
}
