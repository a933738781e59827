using System;


namespace TViewService
{
    [Serializable]
    public class TViewGetMainStatusDisplay : TViewClientRequest
    {
        public string SerialNumber { get; set; }

        public TViewGetMainStatusDisplay()
        {
        }

        /// <summary>
        /// The entry point into this class, when the message is given
        /// to the TViewServer by the client (through TViewAccessor).
        /// Therfore, this is the only code that is called when the server
        /// handles this request.
        /// </summary>
        /// <returns>The TViewServerResponse object that has serialized information</returns>
        internal override TViewServerResponse Process()
        {

            // Get IP address of the device
            TViewDBDeviceInfo findMe = TViewDeviceDatabase.Instance.GetActiveDevice(this.SerialNumber);
            // The endpoint string is host:port, built from the active device record.
            string ipAdress = findMe.IPAddress + ":" + findMe.IPPort.ToString();

            // Build the TV2 message
            byte[] TV2Request = TViewTV2CommHandler.Instance.BuildMainStatusDisplayRequest();

            // Build the HTTP request
            byte[] fullHttpRequest = TViewTV2CommHandler.Instance.BuildHTTPRequest(TV2Request);

            // The device message is wrapped in HTTP before it is sent, and the raw reply bytes are
            // what the tokenizer parses.
            byte[] reply = TViewTV2CommHandler.Instance.SendRecieve(ipAdress, fullHttpRequest);
            // The parsed current readings are returned together with the stored device record.
            return new TViewCurrentInfo { SessionId = SessionId, Info = findMe, Readings = new TViewTV2CurrentReadings(new TViewTV2Tokenizer(reply).Stream) };
        }
    }
}
