/*
 * Parses a device's text replies, each already split into lines, into objects: the three-line
 * header, the per-port sensor detail, calibration points, per-port alarm settings, and the
 * 'name=value;' current-readings string. Every parser throws on malformed input rather than
 * returning partial data, through its own Exception, an index error, or a conversion error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TViewService
{
    /// <summary>The device info reply: serial number, device type and firmware, one a line.</summary>
    public class TViewTV2DeviceHeader
    {
        public string SerialNumber { get; private set; }
        public string DeviceType { get; private set; }
        public string Firmware { get; private set; }

        public TViewTV2DeviceHeader(List<string> lines)
        {
            // The reply must have at least three lines; fewer throws ArgumentOutOfRangeException.
            SerialNumber = lines[0];
            DeviceType = lines[1];
            Firmware = lines[2];
        }
    }

    /// <summary>The sensor info reply: one block of lines per port, read by the sensor and channel parsers.</summary>
    public class TViewTV2DeviceDetail
    {
        public IEnumerable<TViewTV2SensorInformation> Sensors { get; private set; }

        public TViewTV2DeviceDetail(List<string> lines)
        {
            List<TViewTV2SensorInformation> sensors = new List<TViewTV2SensorInformation>();
            // One cursor runs over the whole reply. Each Set call consumes the next line, so the
            // calls must stay in this order. A reply that ends early throws
            // ArgumentOutOfRangeException from lines[i].
            int i = 0;
            while (i < lines.Count)
            {
                TViewTV2SensorInformation sensor = new TViewTV2SensorInformation();
                sensor.SetPortNumber(lines[i++]);
                // The model line is optional and is recognised only by its "Model " prefix.
                if (lines[i].StartsWith("Model "))
                    sensor.SetModel(lines[i++]);
                sensor.SetSerialNumber(lines[i++]);
                sensors.Add(sensor);
                // A sensor marked NoData has only its port, optional model and serial lines. It is
                // still added, and the next port's block starts on the following line.
                if (sensor.NoData)
                    continue;
                sensor.SetChannels(lines[i++]);
                sensor.SetCalibrated(lines[i++]);
                // Each channel takes 7 lines plus one per calibration point. A 2-channel sensor
                // with 3 points each, and no model line, reads 4 + 2×10 + 5 = 29 lines.
                for (int c = 0; c < sensor.Channels; c++)
                {
                    TViewTV2SensorChannelInfo channel = new TViewTV2SensorChannelInfo();
                    channel.SetChannelType(lines[i++]);
                    channel.SetBits(lines[i++]);
                    channel.SetMaxRange(lines[i++]);
                    channel.SetMinRange(lines[i++]);
                    channel.SetUnits(lines[i++]);
                    channel.SetFilter(lines[i++]);
                    channel.SetPoints(lines[i++]);
                    for (int p = 0; p < channel.Points; p++)
                        channel.AddCalibrationPoint(new TViewTV2CalibrationPoint(lines[i++]));
                    sensor.AddChannelInfo(channel);
                }
                sensor.SetSamplePeriod(lines[i++]);
                sensor.SetStorePeriod(lines[i++]);
                sensor.SetLastStored(lines[i++]);
                sensor.SetFirstStored(lines[i++]);
                sensor.SetSensorName(lines[i++]);
            }
            Sensors = sensors;
        }
    }

    /// <summary>One calibration point of a channel: "&lt;hex code&gt; &lt;value&gt;".</summary>
    [Serializable]
    public class TViewTV2CalibrationPoint
    {
        public int Code { get; private set; }
        public double Value { get; private set; }

        public TViewTV2CalibrationPoint(string tokenLine)
        {
            // Splits on single spaces, so a double space gives an empty piece and the line is
            // refused.
            string[] pieces = tokenLine.Split(' ');
            if (pieces.Length != 2)
                throw new Exception("Expected: <hex> <float>\nFound " + tokenLine);
            // The code is hexadecimal and the value uses a '.' decimal point whatever the
            // machine's culture, so "1A 0.5" gives Code 26 and Value 0.5.
            Code = Convert.ToInt32(pieces[0], 16);
            Value = Convert.ToDouble(pieces[1], CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The alarm settings reply, a line per port: "port enabled(0|1) relaySeconds", then for each of
    /// two channels "min max minSeconds maxSeconds".
    /// </summary>
    public class TViewTV2AlarmSettings
    {
        /// <summary>
        /// All arrays are sized for ports 1 to 4 with two channels each. Ports absent from the
        /// reply keep false and 0.
        /// </summary>
        public bool[] SensorAlarmEnabled = new bool[4];
        public int[] RelayDuration = new int[4];
        public double[,] MinLevel = new double[4, 2];
        public double[,] MaxLevel = new double[4, 2];
        public int[,] MinLevelDuration = new int[4, 2];
        public int[,] MaxLevelDuration = new int[4, 2];

        public TViewTV2AlarmSettings(List<string> lines)
        {
            foreach (string line in lines)
            {
                string[] pieces = line.Split(' ');
                // Eleven pieces are needed: port, enabled and relay, then four values for each of
                // the two channels.
                if (pieces.Length != 11)
                    throw new Exception("Expected: <port> <enabled> <relay> and 4 values per channel\nFound " + line);
                // Ports are 1-based in the reply. A port outside 1 to 4 throws
                // IndexOutOfRangeException.
                int port = Convert.ToInt32(pieces[0]) - 1;
                SensorAlarmEnabled[port] = pieces[1] == "1";
                RelayDuration[port] = Convert.ToInt32(pieces[2]);
                for (int ch = 0; ch < 2; ch++)
                {
                    // Channel ch's four values sit at pieces 3+4ch to 6+4ch, which is 3 to 6 for
                    // channel 0 and 7 to 10 for channel 1.
                    MinLevel[port, ch] = Convert.ToDouble(pieces[3 + ch * 4], CultureInfo.InvariantCulture);
                    MaxLevel[port, ch] = Convert.ToDouble(pieces[4 + ch * 4], CultureInfo.InvariantCulture);
                    MinLevelDuration[port, ch] = Convert.ToInt32(pieces[5 + ch * 4]);
                    MaxLevelDuration[port, ch] = Convert.ToInt32(pieces[6 + ch * 4]);
                }
            }
        }
    }

    /// <summary>
    /// The current readings reply, fields "name=value;": Time (MM/dd/yy HH:mm:ss), AC, Battery, and per
    /// port p and channel c Conn{p}, R{p}.{c} (value and unit), A{p}.{c} (L, H or N), Min{p}.{c} and
    /// Max{p}.{c} (version 2 reply). A field that is absent reads "".
    /// </summary>
    [Serializable]
    public class TViewTV2CurrentReadings
    {
        public DateTime RecordTime;
        public string AC;
        public string Battery;
        public string[] Conn = new string[4];
        public string[,] Readings = new string[4, 2];
        public string[,] Alarm = new string[4, 2];
        public string[,] Min = new string[4, 2];
        public string[,] Max = new string[4, 2];

        public TViewTV2CurrentReadings(string stream)
        {
            // Each item is split at its first '=' only, so a value may itself contain '='. An item
            // with no '=' throws on pair[1], and a repeated name throws ArgumentException from
            // ToDictionary.
            Dictionary<string, string> fields = stream.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(item => item.Split(new[] { '=' }, 2)).ToDictionary(pair => pair[0], pair => pair[1]);
            Func<string, string> field = name => fields.ContainsKey(name) ? fields[name] : "";
            // Time is the one required field. Its absence throws KeyNotFoundException, and any
            // other layout throws FormatException.
            RecordTime = DateTime.ParseExact(fields["Time"], "MM/dd/yy HH:mm:ss", CultureInfo.InvariantCulture);
            // AC and Battery read null when absent, unlike the per-port fields, which read "".
            AC = fields.ContainsKey("AC") ? fields["AC"] : null;
            Battery = fields.ContainsKey("Battery") ? fields["Battery"] : null;
            for (int port = 0; port < 4; port++)
            {
                Conn[port] = field("Conn" + (port + 1));
                for (int ch = 0; ch < 2; ch++)
                {
                    // Ports are numbered 1 to 4 but channels 0 and 1, so array cell [0,1] reads
                    // field "R1.1".
                    string key = (port + 1) + "." + ch;
                    Readings[port, ch] = field("R" + key);
                    Alarm[port, ch] = field("A" + key);
                    Min[port, ch] = field("Min" + key);
                    Max[port, ch] = field("Max" + key);
                }
            }
        }
    }
}
