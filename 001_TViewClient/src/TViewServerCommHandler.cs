using System;
using System.Net.Sockets;
using TViewService;

namespace TViewClient
{
    public class TViewServerCommHandler
    {
        private static readonly object _Locker = new object();
        private static TViewServerCommHandler _instance = null;
        public static TViewServerCommHandler Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TViewServerCommHandler();
                }
                return _instance;
            }
        }
        private TViewServerCommHandler()
        {
        }

        /// <summary>
        /// Opens a new connection for each request. The lock lets only one exchange run at a time.
        /// </summary>
        public TViewServerResponse SendRecieve(TViewClientRequest request)
        {
            TViewServerResponse response;
            int totalBytesRead = 0, bytesRead;
            lock (_Locker)
            {
                TcpClient tcpClient = new TcpClient();
                try
                {
                    tcpClient.Connect(TViewConfigurationSys.Instance.ServerIPAddress, TViewConfigurationSys.Instance.ServerIPPort);
                    var netwrkStream = tcpClient.GetStream();

                    byte[] sockdata = TViewClientRequest.Serialize(request);
                    netwrkStream.Write(sockdata, 0, sockdata.Length);

                    // The whole reply must fit in this buffer of about 10 MB.
                    byte[] data = new byte[10048576];
                    do
                    {
                        // Asks for at least one byte so that Read blocks until the reply starts.
                        // The loop ends once nothing is buffered.
                        int bytesAvailable = tcpClient.Available < 1 ? 1 : tcpClient.Available;
                        bytesRead = netwrkStream.Read(data, totalBytesRead, bytesAvailable);
                        totalBytesRead += bytesRead;
                    }
                    while (netwrkStream.DataAvailable );

                    response = TViewServerResponse.Deserialize(data);
                }
                catch (Exception ex)
                {
                    // Any failure is returned as TViewServerUnreachable carrying the exception
                    // instead of being thrown.
                    response = new TViewServerUnreachable() { Ex = ex };
                }
                finally
                {
                    tcpClient.Close();
                }

                return response;
            }
        }
    }
}
