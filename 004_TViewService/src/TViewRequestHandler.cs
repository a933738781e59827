/*
 * Accepts TCP connections one at a time, turns each request into a response and writes it back
 * before closing the connection. The constructor starts the listener that ProcessRequestLoop then
 * polls. ProcessRequest deserializes the request and answers TViewSessionExpired unless the
 * session is active or the message is a logon. Otherwise it runs the request's own Process and
 * serializes the reply, turning exceptions into TViewServerError.
 */
using System;
using System.Net;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

namespace TViewService
{
    public class TViewRequestHandler
    {
        /// <summary>
        /// Created and started in the constructor, then polled by ProcessRequestLoop.
        /// </summary>
        readonly TcpListener server;
        

        public TViewRequestHandler()
        {
            try
            {
                int port = TViewServerConfigurationSys.Instance.ServerIPPort;
                // The listener binds ClientIPPort on every local address.
                IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, TViewServerConfigurationSys.Instance.ClientIPPort);

                server = new TcpListener(localEndPoint);

                LogService.Instance.LogEvent(0, "Request Handler started on port {0}",port);
                LogService.Instance.LogEvent(0, "Client Request Handler started on port {0}", TViewServerConfigurationSys.Instance.ClientIPPort);
                server.Start();


            }
            catch (Exception ex)
            {
                LogService.Instance.LogEvent(0, "Exception instantiating Request Handler");
                LogService.Instance.LogEvent(0, ex.ToString());
                // Rethrowing after logging means the caller never receives a half-built handler
                // whose listener failed to start.
                throw;
            }

        }

        public void ProcessRequestLoop()
        {
            while (true)
            {
                try
                {
                    // Pending lets the loop poll without blocking in AcceptTcpClient. The 500 ms
                    // sleep in finally runs on every pass, whether or not a client was served.
                    if (server.Pending())
                    {
                        // Disposing the client closes the connection after the single response, so
                        // each connection carries one request and one reply.
                        using (TcpClient client = server.AcceptTcpClient())
                        {
                        IPAddress remoteAddress = ((IPEndPoint)client.Client.RemoteEndPoint).Address;
                        string remoteAddressStr = remoteAddress.ToString();
                        NetworkStream stream = client.GetStream();
                        // a request may come in several segments: it is read as far as it goes
                        byte[] serverResponse = ProcessRequest(stream);

                        stream.Write(serverResponse, 0, serverResponse.Length);
                        }

                    }
                }
                catch (ThreadAbortException)
                {
                    LogService.Instance.LogEvent(0, "Request Handler received shutdown request");
                }
                catch (Exception ex)
                {
                    LogService.Instance.LogEvent(0, "Exception in Request Handler: ProcesssRequestLoop");
                    LogService.Instance.LogEvent(0, ex.ToString());
                }
                finally
                {
                    Thread.Sleep(500);
                }
            }
        }

        private byte[] ProcessRequest(System.IO.Stream request)
        {
            TViewServerResponse response = null;
            
            TViewClientRequest clientRequest;
            
            clientRequest = TViewClientRequest.Deserialize(request);
           
            // The check runs before Process, so only a TViewLogonMessage passes without an active
            // session; the exact type comparison rejects subclasses of it.
            if ((!TViewUserDatabase.Instance.IsSessionActive(clientRequest.SessionId))
                && (clientRequest.GetType() != typeof(TViewLogonMessage)))
            {
                response = new TViewSessionExpired();
            }
            else
            {
                try
                {
                    response = clientRequest.Process();
                }
                catch (Exception ex)
                {
                    LogService.Instance.LogEvent(clientRequest.SessionId, "Request {0} failed: {1}", clientRequest.GetType().Name, ex.ToString());
                    // Only the message is copied into the new Exception, so the client gets the
                    // text but not the original type or stack trace, which stay in the log.
                    response = new TViewServerError { SessionId = clientRequest.SessionId, Ex = new Exception(ex.Message) };
                }
            }

            return TViewServerResponse.Serialize(response);

        }
    }
}
