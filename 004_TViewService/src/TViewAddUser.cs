/*
 * Handles a client request that adds a user with the given ID and password to the user database. A
 * successful add is logged under the request's session and answered with success; a refused add
 * gets the unsuccessful response.
 */
using System;

namespace TViewService
{
    [Serializable]
    public class TViewAddUser : TViewClientRequest
    {
        public string UserID { get; set; }
        public string Password { get; set; }

        internal override TViewServerResponse Process()
        {
            if (TViewUserDatabase.Instance.AddUser(UserID, Password))
            {
                LogService.Instance.LogEvent(SessionId, "added user {0}", UserID);
                return new TViewAddUserSuccessful { SessionId = SessionId };
            }
            return new TViewAddUserUnsuccessful { SessionId = SessionId };
        }
    }
}
