/*
 * Client request that passes edited contact settings for one device serial to the notification
 * database's EditContact and sends back that call's result in a TViewContactEdited reply.
 */
using System;

namespace TViewService
{
    [Serializable]
    public class TViewEditNotificationContact : TViewClientRequest
    {
        public TV2ContactNotificationSettings contactSettings;
        public string deviceSerial;
        internal override TViewServerResponse Process()
        {
            TViewContactEdited response = new TViewContactEdited();
            response.response = TViewDeviceNotificationDatabase.Instance.EditContact(deviceSerial, contactSettings);
            return response;
        }
    }
}
