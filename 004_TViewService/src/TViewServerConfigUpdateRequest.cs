using System;

namespace TViewService
{
    [Serializable]
    public class TViewServerConfigUpdateRequest : TViewClientRequest
    {
        public SMTPEmailConfig parameters;

        public TViewServerConfigUpdateRequest()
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
            // UpdateEmailParams decides success. The outcome is signalled by the response type
            // rather than by a flag, unlike the other requests here.
            if (TViewServerConfigurationSys.Instance.UpdateEmailParams(parameters))
            {
                TViewServerConfigUpdateSuccessful response = new TViewServerConfigUpdateSuccessful();
                return response;
            }
            else
            {
                TViewServerConfigUpdateFailed response = new TViewServerConfigUpdateFailed();
                return response;
            }
        }
    }
}
