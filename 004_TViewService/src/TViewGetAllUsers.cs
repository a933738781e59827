using System;

namespace TViewService
{
    [Serializable]
    public class TViewGetAllUsers : TViewClientRequest
    {
        public TViewGetAllUsers()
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
            TViewUserList response = new TViewUserList();
            // SessionId is echoed so the client can tie the user list to the request that asked
            // for it.
            response.SessionId = this.SessionId;
            response.allUsers = TViewUserDatabase.Instance.GetAllUsers();
            return response;
        }
    }
}
