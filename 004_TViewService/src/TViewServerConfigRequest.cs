using System;

namespace TViewService
{
    [Serializable]
    public class TViewServerConfigRequest : TViewClientRequest
    {
        public TViewServerConfigRequest()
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
            TViewServerConfigResponse response = new TViewServerConfigResponse();
            // The reply carries the whole SMTPEmailConfig object held by the configuration
            // singleton.
            response.response = TViewServerConfigurationSys.Instance.SMTPEmailConfig;
            return response;
        }
    }
}
