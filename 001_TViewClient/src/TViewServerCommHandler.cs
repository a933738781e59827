/*
 * Sends one client request to the configured service and returns its reply, opening a new TCP
 * connection for each call. The shared Instance is created on first use, and a static lock lets
 * only one exchange run at a time. The reply is read until the service closes the connection and
 * is then deserialized. Any exception on the way, including a failed connect, is returned as a
 * TViewServerUnreachable that carries it.
 */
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

        public TViewServerResponse SendRecieve(TViewClientRequest request)
        {
            TViewServerResponse response;
            int totalBytesRead = 0, bytesRead;
            lock (_Locker)
            {
                TcpClient tcpClient = new TcpClient();
                try
                {
                    tcpClient.Connect(TViewConfigurationSys.Instance.parameters.ServerIPAddress, TViewConfigurationSys.Instance.parameters.ServerIPPort);
                    var netwrkStream = tcpClient.GetStream();

                    byte[] sockdata = TViewClientRequest.Serialize(request);
                    netwrkStream.Write(sockdata, 0, sockdata.Length);

                    byte[] data = new byte[10048576];
                    do
                    {
                        // Reads until the service closes the connection after its reply.
                        bytesRead = netwrkStream.Read(data, totalBytesRead, data.Length - totalBytesRead);
                        // totalBytesRead is also the write offset, so each read appends to the
                        // data already received instead of overwriting it.
                        totalBytesRead += bytesRead;
                    }
                    while (bytesRead > 0);

                    // The whole buffer is passed here, not only the totalBytesRead bytes that were
                    // received.
                    response = TViewServerResponse.Deserialize(data);
                }
                catch (Exception ex)
                {
                    response = new TViewServerUnreachable() { Ex = ex };
                }
                finally
                {
                    // Runs on success and on failure, so the connection is closed before the
                    // response is returned.
                    tcpClient.Close();
                }

                return response;
            }
        }
    }
}
