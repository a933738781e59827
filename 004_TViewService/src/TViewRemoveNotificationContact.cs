/*
 * Client request that asks the notification database to delete the contact with the given serial
 * from a device's list and returns the outcome in a TViewContactRemoved reply.
 */
using System;

namespace TViewService
{
    [Serializable]
    public class TViewRemoveNotificationContact : TViewClientRequest
    {
        public string deviceSerial;
        public string contactSerial;
        internal override TViewServerResponse Process()
        {
            TViewContactRemoved response = new TViewContactRemoved();
            response.response = TViewDeviceNotificationDatabase.Instance.DeleteContact(deviceSerial, contactSerial);
            return response;
        }
    }
}
