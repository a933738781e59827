// STAND-IN for a TV2 data logger: no device exists here. It acts like one device on 127.0.0.1 and answers
// the requests that the service's TViewTV2CommHandler sends, computed from its own state: two sensors
// (temperature + humidity on port 1, pressure on port 2), two empty ports, readings that change with time,
// samples stored every store period since it started, alarm limits with alarm codes and stored alarm
// events, AC status and sensor names. Beside the service's requests it takes "set" (a reading),
// "limits" and "ac", so that a run or a test can drive it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TV2Device
{
    public class TV2Device
    {
        class Channel
        {
            public char Type, Unit;
            public double Scale, Base, Swing;
            public double? Override;
            public double Min, Max, Low = double.MaxValue, High = double.MinValue;
            public char Code = 'N';
        }

        class Port
        {
            public string Serial, Model, Name = "";
            public bool AlarmEnabled = true;
            public int Relay = 30;
            public List<Channel> Channels = new List<Channel>();
            public List<Tuple<DateTime, short[]>> Records = new List<Tuple<DateTime, short[]>>();
        }

        public string Serial = "TV2000042";
        public string Firmware = "10.1d.07d";
        public char AC = 'C';
        public readonly int StorePeriod;
        public readonly DateTime Started;
        private readonly Port[] ports = new Port[4];
        private DateTime lastTick;
        private readonly TcpListener listener;
        private readonly object state = new object();

        public TV2Device(int tcpPort, int storePeriod = 60, int historyMinutes = 0)
        {
            StorePeriod = storePeriod;
            DateTime now = DateTime.Now;
            // a device stores on whole minutes
            Started = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerMinute).AddMinutes(-historyMinutes);
            lastTick = Started.AddSeconds(-storePeriod);
            ports[0] = new Port { Serial = "00A1234", Model = "TV2 TH" };
            ports[0].Channels.Add(new Channel { Type = 'T', Unit = 'C', Scale = 100, Base = 21, Swing = 2, Min = -40, Max = 60 });
            ports[0].Channels.Add(new Channel { Type = 'H', Unit = '%', Scale = 100, Base = 45, Swing = 5, Min = 0, Max = 100 });
            ports[1] = new Port { Serial = "00B5678", Model = "TV2 P" };
            ports[1].Channels.Add(new Channel { Type = 'P', Unit = '"', Scale = 1000, Base = 1.234, Swing = 0.1, Min = -10, Max = 10 });
            listener = new TcpListener(IPAddress.Loopback, tcpPort);
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            TV2Device device = new TV2Device(port, args.Length > 1 ? int.Parse(args[1]) : 60, args.Length > 2 ? int.Parse(args[2]) : 0);
            if (args.Length > 3)
                device.Serial = args[3];
            Console.WriteLine("TV2 stand-in {0} on 127.0.0.1:{1}", device.Serial, port);
            device.Run();
        }

        public void Start()
        {
            listener.Start();
            new Thread(Run) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Run()
        {
            if (!listener.Server.IsBound)
                listener.Start();
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                using (client)
                {
                    try
                    {
                        Answer(client.GetStream());
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("request failed: " + ex.Message);
                    }
                }
            }
        }

        private void Answer(NetworkStream stream)
        {
            byte[] buffer = new byte[8192];
            string request = "";
            int read, body = -1;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                request += Encoding.ASCII.GetString(buffer, 0, read);
                int end = request.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (end < 0)
                    continue;
                string length = request.Split(new[] { "\r\n" }, StringSplitOptions.None)
                    .FirstOrDefault(h => h.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase));
                body = end + 4;
                if (length == null || request.Length - body >= int.Parse(length.Substring(15).Trim()))
                    break;
            }
            // "GET /tv2?command&... HTTP/1.1", or a form post whose body is the command
            string command = request.StartsWith("POST") ? request.Substring(body) : request.Split(' ')[1].Substring("/tv2?".Length);
            byte[] reply;
            lock (state)
                reply = Reply(command);
            MemoryStream output = new MemoryStream();
            byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nTransfer-Encoding: chunked\r\nConnection: close\r\n\r\n");
            output.Write(header, 0, header.Length);
            for (int at = 0; at < reply.Length; at += 1024)
            {
                int size = Math.Min(1024, reply.Length - at);
                byte[] sizeLine = Encoding.ASCII.GetBytes(size.ToString("x") + "\r\n");
                output.Write(sizeLine, 0, sizeLine.Length);
                output.Write(reply, at, size);
                output.Write(new byte[] { 13, 10 }, 0, 2);
            }
            byte[] last = Encoding.ASCII.GetBytes("0\r\n\r\n");
            output.Write(last, 0, last.Length);
            stream.Write(output.ToArray(), 0, (int)output.Length);
        }

        private static string Argument(string command, string name)
        {
            int at = command.IndexOf("&" + name + "=", StringComparison.Ordinal);
            if (at < 0)
                return null;
            string value = command.Substring(at + name.Length + 2);
            // a name runs to the end, since "&sp" stands for its spaces
            return name == "name" ? value : value.Split('&')[0];
        }

        private byte[] Reply(string command)
        {
            DateTime now = DateTime.Now;
            Advance(now);
            string name = command.Split('&')[0];
            Port port = null;
            string portArgument = Argument(command, "port");
            if (portArgument != null)
                port = ports[int.Parse(portArgument) - 1];
            Func<string, double> number = key => double.Parse(Argument(command, key), CultureInfo.InvariantCulture);
            switch (name)
            {
                case "info":
                    return Text(Serial + "\n" + "TV2\n" + Firmware + "\n");
                case "sensors":
                    return Text(SensorDetail());
                case "alarms":
                    return Text(string.Concat(ports.Select((p, i) => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}\n", i + 1,
                        p != null && p.AlarmEnabled ? 1 : 0, p == null ? 0 : p.Relay,
                        string.Join(" ", Enumerable.Range(0, 2).Select(c => p == null || c >= p.Channels.Count ? "0 0 0 0"
                            : string.Format(CultureInfo.InvariantCulture, "{0} {1} 0 0", p.Channels[c].Min, p.Channels[c].Max)))))));
                case "current":
                case "current2":
                case "status":
                    return Text(Current(now, name != "current"));
                case "download":
                    return Download(port, DateTime.ParseExact(Argument(command, "start"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture),
                        int.Parse(Argument(command, "count")));
                case "rename":
                    port.Name = Argument(command, "name").Replace("&sp", " ");
                    return Text("N0\n");
                case "set":
                    Channel channel = port.Channels[int.Parse(Argument(command, "ch"))];
                    channel.Override = Argument(command, "value") == "" ? (double?)null : number("value");
                    Evaluate(port, now);
                    return Text("N0\n");
                case "limits":
                    port.Channels[int.Parse(Argument(command, "ch"))].Min = number("min");
                    port.Channels[int.Parse(Argument(command, "ch"))].Max = number("max");
                    port.Relay = (int)number("relay");
                    Evaluate(port, now);
                    return Text("N0\n");
                case "ac":
                    AC = Argument(command, "on") == "1" ? 'C' : 'D';
                    return Text("N0\n");
            }
            return Text("N1\n");
        }

        private static byte[] Text(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }

        private double Value(Channel channel, DateTime time)
        {
            return channel.Override ?? Math.Round(channel.Base + channel.Swing * Math.Sin(time.Ticks / (double)TimeSpan.TicksPerSecond * 2 * Math.PI / 600), 3);
        }

        // stores a record for every store period up to now
        private void Advance(DateTime now)
        {
            for (DateTime tick = lastTick.AddSeconds(StorePeriod); tick <= now; tick = tick.AddSeconds(StorePeriod))
            {
                foreach (Port port in ports.Where(p => p != null))
                {
                    Evaluate(port, tick);
                    port.Records.Add(Tuple.Create(tick, port.Channels.Select(c => (short)Math.Round(Value(c, tick) * c.Scale)).ToArray()));
                }
                lastTick = tick;
            }
        }

        // sets each channel's alarm code from its reading at the time, and stores an alarm start or end event,
        // stamped with the next store time, when it changes
        private void Evaluate(Port port, DateTime time)
        {
            for (int i = 0; i < port.Channels.Count; i++)
            {
                Channel channel = port.Channels[i];
                double value = Value(channel, time);
                channel.Low = Math.Min(channel.Low, value);
                channel.High = Math.Max(channel.High, value);
                char code = !port.AlarmEnabled ? 'N' : value < channel.Min ? 'L' : value > channel.Max ? 'H' : 'N';
                if (code == channel.Code)
                    continue;
                if (channel.Code != 'N')
                    port.Records.Add(Tuple.Create(lastTick.AddSeconds(StorePeriod), Event(port, 0x8004 + i)));
                if (code != 'N')
                    port.Records.Add(Tuple.Create(lastTick.AddSeconds(StorePeriod), Event(port, 0x8002 + i)));
                channel.Code = code;
            }
        }

        private static short[] Event(Port port, int code)
        {
            short[] record = new short[port.Channels.Count];
            record[0] = unchecked((short)code);
            return record;
        }

        private string SensorDetail()
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < 4; i++)
            {
                Port port = ports[i];
                text.Append(i + 1).Append('\n');
                if (port == null)
                {
                    text.Append("No data\n");
                    continue;
                }
                text.AppendFormat("Model {0}\nSerial {1}\n{2} channels\nCalibrated 01/02/15 10:00:00\n", port.Model, port.Serial, port.Channels.Count);
                for (int c = 0; c < port.Channels.Count; c++)
                {
                    Channel channel = port.Channels[c];
                    double range = 32767 / channel.Scale;
                    text.AppendFormat(CultureInfo.InvariantCulture, "{0}{1}\n16 bits signed\n7fff {2}\n8001 {3}\n{4}\nIIR filter 50% last output\n0 points\n",
                        c, channel.Type, range, -range, channel.Unit);
                }
                DateTime last = port.Records.Count > 0 ? port.Records.Last().Item1 : Started;
                text.AppendFormat(CultureInfo.InvariantCulture, "Sampled every {0} seconds\nStored every {0} seconds\n{1:MM/dd/yy HH:mm:ss}\n{2:MM/dd/yy HH:mm:ss}\n{3}\n",
                    StorePeriod, last, Started, port.Name == "" ? "Default name" : port.Name.Replace(" ", "&sp"));
            }
            return text.ToString();
        }

        private string Current(DateTime now, bool withMinMax)
        {
            StringBuilder text = new StringBuilder();
            text.AppendFormat(CultureInfo.InvariantCulture, "Time={0:MM/dd/yy HH:mm:ss};AC={1};Battery=G;\n", now, AC);
            for (int i = 0; i < 4; i++)
            {
                Port port = ports[i];
                text.AppendFormat("Conn{0}={1};", i + 1, port == null ? "D" : "C");
                for (int c = 0; port != null && c < port.Channels.Count; c++)
                {
                    Channel channel = port.Channels[c];
                    string format = channel.Type == 'T' ? "{0:0.00}{1}" : channel.Type == 'H' ? "{0:0}{1}" : "{0:0.000}{1}";
                    text.AppendFormat(CultureInfo.InvariantCulture, "R{0}.{1}={2};A{0}.{1}={3};", i + 1, c,
                        string.Format(CultureInfo.InvariantCulture, format, Value(channel, now), channel.Unit), channel.Code);
                    if (withMinMax)
                        text.AppendFormat(CultureInfo.InvariantCulture, "Min{0}.{1}={2};Max{0}.{1}={3};", i + 1, c,
                            string.Format(CultureInfo.InvariantCulture, format, channel.Low, channel.Unit),
                            string.Format(CultureInfo.InvariantCulture, format, channel.High, channel.Unit));
                }
                text.Append('\n');
            }
            return text.ToString();
        }

        // the records from start on, up to count samples: 16-bit big-endian codes, then a 4-byte checksum
        private byte[] Download(Port port, DateTime start, int count)
        {
            MemoryStream block = new MemoryStream();
            uint checksum = 0;
            int samples = 0;
            foreach (Tuple<DateTime, short[]> record in port.Records.Where(r => r.Item1 >= start))
            {
                bool isEvent = record.Item2[0] <= unchecked((short)0x8026) && record.Item2[0] >= unchecked((short)0x8001);
                if (!isEvent && samples++ == count)
                    break;
                foreach (short code in record.Item2)
                {
                    block.WriteByte((byte)(code >> 8));
                    block.WriteByte((byte)code);
                    checksum += (uint)((byte)(code >> 8) + (byte)code);
                }
            }
            block.Write(BitConverter.GetBytes(checksum).Reverse().ToArray(), 0, 4);
            return block.ToArray();
        }
    }
}
