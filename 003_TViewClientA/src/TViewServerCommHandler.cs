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

        private static readonly Object _Locker = new Object();
        private TViewServerCommHandler()
        {
           
        }

      
        
        public TViewServerResponse SendRecieve(TViewClientRequest request)
        {
            TViewServerResponse response;
            System.Net.Sockets.Socket socket = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
            IAsyncResult result = socket.BeginConnect(TViewConfigurationSys.Instance.parameters.ServerIPAddress, TViewConfigurationSys.Instance.parameters.ServerIPPort, null, null);
            request.SessionId = TViewSessionParameters.Instance.SessionId;
            byte[] sendBuffer = TViewClientRequest.Serialize(request);
            byte[] buffer = new byte[20048576];
             buffer = new byte[2048576];
            int bufSize = 0;
            int readCount = 0;
            int segmentCount = 0;
            int socketAvail = 0;
            lock (_Locker)
            {
                try
                {


                    result.AsyncWaitHandle.WaitOne(5000, true);
                    if (socket.Connected == true)
                    {

                        System.Net.Sockets.NetworkStream networkStream = new NetworkStream(socket);
                        networkStream.Write(sendBuffer, 0, sendBuffer.Length);

                        socket.ReceiveBufferSize = 2048576;
                         do
                         {
                             
                              
                              socketAvail = socket.Available;
                              bufSize = socket.Available < 1 ? 1 : socket.Available;
                              segmentCount = networkStream.Read(buffer, readCount, bufSize);
                              readCount += segmentCount;
                              System.Threading.Thread.Sleep(200);
                              
                         }
                         while (networkStream.DataAvailable);

                       

                        byte[] byteResult = new byte[readCount];
                        System.Array.Copy(buffer, byteResult, byteResult.Length);
                        socket.EndConnect(result);
                        socket.Close();
                        response = TViewServerResponse.Deserialize(byteResult);



                    }
                    else
                    {
                        socket.Close();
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
                    return null;
                }

                return response;
            }
          
        }

        public async Task<TViewServerResponse> AsyncSendRecieve(TViewClientRequest request)
        {
            TViewServerResponse response = new TViewServerResponse();
            System.Net.Sockets.Socket socket = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
            IAsyncResult result = socket.BeginConnect(TViewConfigurationSys.Instance.parameters.ServerIPAddress, TViewConfigurationSys.Instance.parameters.ServerIPPort, null, null);
            request.SessionId = TViewSessionParameters.Instance.SessionId;
            byte[] sendBuffer = TViewClientRequest.Serialize(request);
             byte[] buffer = new byte[20048576];
            buffer = new byte[20048576];
            int bufSize = 0;
            int readCount = 0;
            int segmentCount = 0;
            bool success = false;
            int socketAvail = 0;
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
                            do
                            {
                                socketAvail = socket.Available;
                                bufSize = socket.Available < 1 ? 1 : socket.Available;
                                segmentCount = networkStream.Read(buffer, readCount, bufSize);
                                readCount += segmentCount;
                                System.Threading.Thread.Sleep(200);
                            }
                            while (networkStream.DataAvailable);


                            byte[] byteResult = new byte[readCount];
                            System.Array.Copy(buffer, byteResult, byteResult.Length);
                            socket.EndConnect(result);
                            socket.Close();
                            response = TViewServerResponse.Deserialize(byteResult);
                        }
                        else
                        {
                            socket.Close();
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
                        response = null;
                    }

                    return response;
                }
            });
            return response;
        }
        
    }
}
