/*
 * Handles a client request that sets a new password for the user named by uniqueID. The user
 * database returns null on success or an error text. The error text goes back to the client in the
 * failure response, and only a success is logged.
 */
using System;

namespace TViewService
{
    [Serializable]
    public class TViewEditUser : TViewClientRequest
    {
        public string uniqueID { get; set; }
        public string Password { get; set; }

        internal override TViewServerResponse Process()
        {
            string errorReason = TViewUserDatabase.Instance.UpdateUser(uniqueID, Password);
            if (errorReason != null)
                return new TViewUpdateUnsuccessful { SessionId = SessionId, errorReason = errorReason };
            LogService.Instance.LogEvent(SessionId, "changed the password of user {0}", uniqueID);
            return new TViewUpdateSuccessful { SessionId = SessionId };
        }
    }
}
