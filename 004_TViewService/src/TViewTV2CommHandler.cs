/*
 * Talks to a device in four steps. Each Build method turns a command and its arguments into ASCII
 * bytes. BuildHTTPRequest wraps those bytes in a GET request. SendRecieve opens a TCP connection,
 * writes the request and reads until the device closes the connection. RequestLines chains these
 * steps and hands the raw reply to TViewTV2Tokenizer. RequestDBDeviceInfo uses two such exchanges,
 * info and sensors, to update a registered device's record with its firmware, type, sensors and
 * channels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace TViewService
{
    /// <summary>
    /// Talks HTTP to the TV2 devices: builds the requests ("/tv2?command&amp;arguments") and sends them.
    /// The replies are chunked HTTP, read by TViewTV2Tokenizer.
    /// </summary>
    public class TViewTV2CommHandler
    {
        private static readonly object _Locker = new object();
        private static TViewTV2CommHandler _instance;
        public static TViewTV2CommHandler Instance
        {
            get
            {
                lock (_Locker)
                {
                    if (_instance == null)
                        _instance = new TViewTV2CommHandler();
                    return _instance;
                }
            }
        }

        /// <summary>
        /// In milliseconds, as WaitOne and TcpClient.ReceiveTimeout take them: five seconds to
        /// connect and thirty seconds for each read.
        /// </summary>
        private const int ConnectTimeout = 5000;
        private const int ReceiveTimeout = 30000;

        private static byte[] Command(string command)
        {
            return Encoding.ASCII.GetBytes(command);
        }

        public byte[] BuildDeviceInfoRequest() { return Command("info"); }
        public byte[] BuildSensorInfoRequest() { return Command("sensors"); }
        public byte[] BuildAlarmInfoRequest() { return Command("alarms"); }
        public byte[] BuildCurrentInfoRequest() { return Command("current"); }
        public byte[] BuildCurrentInfo2Request() { return Command("current2"); }
        public byte[] BuildMainStatusDisplayRequest() { return Command("status"); }

        public byte[] BuildDownloadRequest(int port, DateTime start, int count)
        {
            // count is capped at 5000, so a count of 12000 sends count=5000. The start time is
            // written as fourteen digits, from year down to second.
            return Command(string.Format("download&port={0}&start={1:yyyyMMddHHmmss}&count={2}", port, start, Math.Min(count, 5000)));
        }

        public byte[] BuildRenameSensorRequest(int port, string name)
        {
            // Spaces are replaced so the name cannot split the GET request line; for example,
            // "Cold room" becomes "Cold&sproom".
            return Command(string.Format("rename&port={0}&name={1}", port, name.Replace(" ", "&sp")));
        }

        /// <summary>The rename as a complete form post, for devices that refuse it as a query.</summary>
        public byte[] BuildRenameSenserRequestBF(int port, string name)
        {
            // Content-Length counts the body's characters, which equals its byte count because the
            // body is encoded as ASCII.
            string body = string.Format("rename&port={0}&name={1}", port, name.Replace(" ", "&sp"));
            return Encoding.ASCII.GetBytes(string.Format("POST /tv2 HTTP/1.1\r\nHost: tv2\r\nConnection: close\r\n" +
                "Content-Type: application/x-www-form-urlencoded\r\nContent-Length: {0}\r\n\r\n{1}", body.Length, body));
        }

        public byte[] BuildHTTPRequest(byte[] request)
        {
            // Connection: close makes the device end the connection after replying, and that is
            // what lets SendRecieve read to the end of the stream.
            return Encoding.ASCII.GetBytes("GET /tv2?" + Encoding.ASCII.GetString(request) + " HTTP/1.1\r\nHost: tv2\r\nConnection: close\r\n\r\n");
        }

        /// <summary>
        /// Sends the request to "ip:port" and returns the whole raw reply; throws SocketException when
        /// the device cannot be reached.
        /// </summary>
        public byte[] SendRecieve(string target, byte[] request)
        {
            // target must be "ip:port"; a missing or non-numeric port throws before any connection
            // is tried.
            string[] address = target.Split(':');
            using (TcpClient client = new TcpClient())
            {
                IAsyncResult connect = client.BeginConnect(address[0], Convert.ToInt32(address[1]), null, null);
                // A connect that does not finish within ConnectTimeout is reported as a timeout
                // SocketException.
                if (!connect.AsyncWaitHandle.WaitOne(ConnectTimeout) || !client.Connected)
                    throw new SocketException((int)SocketError.TimedOut);
                // EndConnect throws a connect error that happened within the wait.
                client.EndConnect(connect);
                client.ReceiveTimeout = ReceiveTimeout;
                NetworkStream stream = client.GetStream();
                stream.Write(request, 0, request.Length);
                MemoryStream reply = new MemoryStream();
                try
                {
                    // Reads until the device closes the connection; a read that waits longer than
                    // ReceiveTimeout fails with an IOException.
                    stream.CopyTo(reply);
                }
                catch (IOException ex)
                {
                    // The IOException becomes its inner SocketException, or a ConnectionReset one,
                    // so callers only have to handle SocketException.
                    throw ex.InnerException as SocketException ?? new SocketException((int)SocketError.ConnectionReset);
                }
                // The raw HTTP response, including headers and the chunked body.
                return reply.ToArray();
            }
        }

        public byte[] AsyncSendReceive(string target, byte[] request)
        {
            // Calls SendRecieve directly and blocks until it returns.
            return SendRecieve(target, request);
        }

        private List<string> RequestLines(string target, byte[] request)
        {
            // Wraps the command in a GET request, sends it and returns the reply as lines from the
            // tokenizer.
            return new TViewTV2Tokenizer(SendRecieve(target, BuildHTTPRequest(request))).Lines;
        }

        /// <summary>
        /// Refreshes the registered record of the device at "ip:port" from the device (firmware,
        /// sensors, channels) and returns that record.
        /// </summary>
        public TViewDBDeviceInfo RequestDBDeviceInfo(string target)
        {
            string[] address = target.Split(':');
            // Finds the registered record by address before the info and sensors requests are
            // sent.
            TViewDBDeviceInfo device = TViewDeviceDatabase.Instance.RetreiveDeviceInfoByIP(address[0], Convert.ToInt32(address[1]));
            TViewTV2DeviceHeader header = new TViewTV2DeviceHeader(RequestLines(target, BuildDeviceInfoRequest()));
            TViewTV2DeviceDetail detail = new TViewTV2DeviceDetail(RequestLines(target, BuildSensorInfoRequest()));
            device.Firmware = header.Firmware;
            device.DeviceType = header.DeviceType;
            List<TViewDBSensorInfo> sensors = new List<TViewDBSensorInfo>();
            // Sensors marked NoData are left out, so their records are dropped from the device.
            foreach (TViewTV2SensorInformation info in detail.Sensors.Where(s => !s.NoData))
            {
                // Existing sensor records are reused by serial so fields not set here, such as
                // LastDownload, are kept. A new sensor starts LastDownload at its first stored
                // time.
                TViewDBSensorInfo sensor = device.Sensors.FirstOrDefault(s => s.SerialNumber == info.SerialNumber)
                    ?? new TViewDBSensorInfo { SerialNumber = info.SerialNumber, LastDownload = info.FirstStored };
                sensor.PortNumber = info.PortNumber;
                sensor.FirstStored = info.FirstStored;
                sensor.LastStored = info.LastStored;
                sensor.StorePeriod = info.StorePeriod;
                sensor.SensorName = info.SensorName;
                for (int i = 0; i < info.ChannelInfo.Count; i++)
                {
                    // Channels are matched by position: existing ones are updated and missing ones
                    // appended. Example: with 2 stored and 3 reported, index 2 appends one.
                    if (i == sensor.Channels.Count)
                        sensor.Channels.Add(new TViewDBChannelInfo());
                    TViewTV2SensorChannelInfo source = info.ChannelInfo[i];
                    TViewDBChannelInfo channel = sensor.Channels[i];
                    channel.ChannelType = source.ChannelType;
                    channel.Bits = source.Bits;
                    channel.Signed = source.Signed;
                    channel.MinCode = source.MinCode;
                    channel.MaxCode = source.MaxCode;
                    channel.RangeMin = source.MinRange;
                    channel.RangeMax = source.MaxRange;
                }
                // Drops stored channels beyond the reported count; with 4 stored and 3 reported,
                // the one at index 3 is removed.
                sensor.Channels.RemoveRange(info.ChannelInfo.Count, sensor.Channels.Count - info.ChannelInfo.Count);
                sensors.Add(sensor);
            }
            // The record is changed in place and is not saved here.
            device.Sensors = sensors;
            return device;
        }
    }
}
