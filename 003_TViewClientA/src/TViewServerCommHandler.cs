/*
 * Sends one serialized client request per new TCP connection to the configured server address and
 * port, stamping it with the current session id. The reply is read until the server closes the
 * connection and is then deserialized. SendRecieve blocks the caller, while AsyncSendRecieve runs
 * the same steps on a thread-pool task. Both take the same static lock, so only one exchange is in
 * progress at a time. Socket and IO failures come back as TViewServerUnreachable carrying the
 * exception, and any other failure yields null.
 */
using DataGridExtensions;
using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TViewService;

namespace TViewClient_A
{
    public  class TViewServerCommHandler
    {
        private static TViewServerCommHandler _instance;
        /// <summary>
        /// Creates the instance on first access, without locking.
        /// </summary>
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

        /// <summary>
        /// Static and shared by both send methods, so their exchanges run one at a time across
        /// threads.
        /// </summary>
        private static readonly Object _Locker = new Object();
        private TViewServerCommHandler()
        {
           
        }

      
        
        public TViewServerResponse SendRecieve(TViewClientRequest request)
        {
            TViewServerResponse response;
            System.Net.Sockets.Socket socket = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
            // The connect starts before the lock is taken, so a waiting caller's connection can
            // already be open while another exchange runs.
            IAsyncResult result = socket.BeginConnect(TViewConfigurationSys.Instance.parameters.ServerIPAddress, TViewConfigurationSys.Instance.parameters.ServerIPPort, null, null);
            // Any SessionId the caller set is overwritten here. It is 0 until the session
            // parameters are given one.
            request.SessionId = TViewSessionParameters.Instance.SessionId;
            byte[] sendBuffer = TViewClientRequest.Serialize(request);
            lock (_Locker)
            {
                try
                {


                    // Waits up to 5000 ms for the connect. socket.Connected, not the wait's
                    // result, decides which branch runs.
                    result.AsyncWaitHandle.WaitOne(5000, true);
                    if (socket.Connected == true)
                    {

                        System.Net.Sockets.NetworkStream networkStream = new NetworkStream(socket);
                        networkStream.Write(sendBuffer, 0, sendBuffer.Length);

                        // Roughly 2 MB, set after the request is written and before the reply is
                        // copied.
                        socket.ReceiveBufferSize = 2048576;
                        // Reads until the service closes the connection after its reply.
                        System.IO.MemoryStream reply = new System.IO.MemoryStream();
                        networkStream.CopyTo(reply);
                        byte[] byteResult = reply.ToArray();
                        // EndConnect completes the asynchronous connect only after the whole
                        // exchange has finished.
                        socket.EndConnect(result);
                        socket.Close();
                        response = TViewServerResponse.Deserialize(byteResult);



                    }
                    else
                    {
                        socket.Close();
                        // A failed or timed-out connect is turned into a SocketException so it
                        // reaches the catch that builds TViewServerUnreachable.
                        throw new SocketException();

                    }

                }

                catch (SocketException ex)
                {
                    response = new TViewServerUnreachable
                    {
                        Ex = ex
                    };
                }


                catch (System.IO.IOException ex)
                {
                    response = new TViewServerUnreachable
                    {
                        Ex = ex
                    };
                }

                catch (Exception)
                {
                    // Any other exception returns null, so callers must check for null separately
                    // from TViewServerUnreachable.
                    return null;
                }

                return response;
            }
          
        }

        /// <summary>
        /// Performs the same exchange as SendRecieve, but the blocking wait, write and read run
        /// inside Task.Run, keeping the caller's thread free. The result comes back through the
        /// captured response variable, not the lambda's return value.
        /// </summary>
        public async Task<TViewServerResponse> AsyncSendRecieve(TViewClientRequest request)
        {
            // Every path inside the task assigns response, so this initial object is never what
            // gets returned.
            TViewServerResponse response = new TViewServerResponse();
            System.Net.Sockets.Socket socket = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
            IAsyncResult result = socket.BeginConnect(TViewConfigurationSys.Instance.parameters.ServerIPAddress, TViewConfigurationSys.Instance.parameters.ServerIPPort, null, null);
            request.SessionId = TViewSessionParameters.Instance.SessionId;
            byte[] sendBuffer = TViewClientRequest.Serialize(request);
            bool success = false;
            await Task.Run(() =>
            {
                lock (_Locker)
                {
                    try
                    {
                        success = result.AsyncWaitHandle.WaitOne(5000, true);
                        if (socket.Connected == true)
                        {
                            NetworkStream networkStream = new NetworkStream(socket);

                            networkStream.Write(sendBuffer, 0, sendBuffer.Length);

                            socket.ReceiveBufferSize = 2048576;
                            // Reads until the service closes the connection after its reply.
                            System.IO.MemoryStream reply = new System.IO.MemoryStream();
                            networkStream.CopyTo(reply);
                            byte[] byteResult = reply.ToArray();
                            socket.EndConnect(result);
                            socket.Close();
                            response = TViewServerResponse.Deserialize(byteResult);
                        }
                        else
                        {
                            socket.Close();
                            // As in SendRecieve, a connect that did not complete becomes a
                            // SocketException and so a TViewServerUnreachable.
                            throw new SocketException();

                        }

                    }

                    catch (SocketException ex)
                    {
                        response = new TViewServerUnreachable
                        {
                            Ex = ex
                        };
                    }


                    catch (System.IO.IOException ex)
                    {
                        response = new TViewServerUnreachable
                        {
                            Ex = ex
                        };
                    }

                    catch (Exception)
                    {
                        // Unexpected failures yield null here too.
                        response = null;
                    }

                    return response;
                }
            });
            return response;
        }
        
    }
}
