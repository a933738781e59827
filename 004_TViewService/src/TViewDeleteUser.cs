using System;

namespace TViewService
{
    [Serializable]
    public class TViewDeleteUser : TViewClientRequest
    {
        public string uniqueID { get; set; }
        public TViewDeleteUser()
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
            // The reply says nothing about the outcome of the delete; it only echoes the request's
            // SessionId.
            TViewUserDatabase.Instance.DeleteUser(this.uniqueID);
            TViewUpdateSuccessful response = new TViewUpdateSuccessful();
            response.SessionId = this.SessionId;
            return response;
        }
    }
}
