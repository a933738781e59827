/*
 * Defines the serializable alarm records and the client-to-server request messages. Alarm history
 * is kept as a device → sensor → channel tree, where each level holds its own alarm list and
 * filters it by time. An alarm class hierarchy (device, then sensor, then channel) renders alarms
 * as text for display and export, with optional Celsius-to-Fahrenheit conversion. Requests travel
 * as BinaryFormatter bytes, and incoming ones are limited to the types RequestTypeBinder accepts.
 * The server deserializes one request and calls its Process, which works through the user, device
 * and notification databases, the TV2 communication handler and the log, then returns a
 * TViewServerResponse.
 */
using System;
using TViewService;
using System.Net;
using System.Net.Sockets;
using System.Net.Mail;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace TViewService
{
    /// <summary>
    /// Holds one device's alarm history. The device-level alarms are here, sensor-level alarms sit
    /// in each sensorList entry, and channel alarms sit below those; each level keeps and filters
    /// only its own list.
    /// </summary>
    [Serializable()]
    public class TViewDBDeviceAlarmList
    {
        public string deviceSerial { get; set; }
        public string deviceName { get; set; }
        public List<TViewDBSensorList> sensorList { get; set; }

        public List<TViewDBDeviceAlarmInstance> deviceAlarmList { get; set; }
        /// <summary>
        /// Both lists start empty, so sensors and alarms can be added without null checks.
        /// </summary>
        public TViewDBDeviceAlarmList()
        {
            this.sensorList = new List<TViewDBSensorList>();
            this.deviceAlarmList = new List<TViewDBDeviceAlarmInstance>();
        }
        /// <summary>
        /// Returns a new list of this device's own alarms whose alarmTime lies in start..end,
        /// inclusive at both ends and in stored order; sensor alarms are not included. With start
        /// equal to end, only alarms stamped at exactly that instant match; with end before start,
        /// the result is empty.
        /// </summary>
        public List<TViewDBDeviceAlarmInstance> CurateAlarms(DateTime start, DateTime end)
        {
            return deviceAlarmList.Where(dev => dev.alarmTime >= start && dev.alarmTime <= end).ToList<TViewDBDeviceAlarmInstance>();
        }
    }

    [Serializable]
    public class TViewDBSensorList
    {

        public string sensorName { get; set; }
        public string sensorSerial { get; set; }
        public List<TViewDBChannelList> channelList { get; set; }

        public List<TViewDBSensorAlarmInstance> sensorAlarmList { get; set; }

        public TViewDBSensorList()
        {
            this.channelList = new List<TViewDBChannelList>();
            this.sensorAlarmList = new List<TViewDBSensorAlarmInstance>();
        }
        /// <summary>
        /// Same inclusive time filter, but over this sensor's own alarms only; channel alarms in
        /// channelList are filtered separately by TViewDBChannelList.CurateAlarms.
        /// </summary>
        public List<TViewDBSensorAlarmInstance> CurateAlarms(DateTime start, DateTime end)
        {
            return sensorAlarmList.Where(sens => sens.alarmTime >= start && sens.alarmTime <= end).ToList<TViewDBSensorAlarmInstance>();
        }
    }

    [Serializable]
    public class TViewDBChannelList
    {

        public TViewDeviceChannelType channelType { get; set; }
        public int channelNum { get; set; }

        public List<TViewDBChannelAlarmInstance> alarmList { get; set; }

        public TViewDBChannelList()
        {
            this.alarmList = new List<TViewDBChannelAlarmInstance>();
        }

        /// <summary>
        /// Inclusive time-window filter over this channel's alarms; the result is a new list, so
        /// the caller can change it without touching alarmList.
        /// </summary>
        public List<TViewDBChannelAlarmInstance> CurateAlarms(DateTime start, DateTime end)
        {
            return alarmList.Where(chan => chan.alarmTime >= start && chan.alarmTime <= end).ToList<TViewDBChannelAlarmInstance>();
        }
    }
    /// <summary>
    /// Fields shared by every alarm record; the instance subclasses add device, sensor and channel
    /// detail on top of these.
    /// </summary>
    [Serializable]
    public class TViewDBAlarm : TViewDataElement
    {
        public string uniqueID { get; set; }
        public DateTime alarmTime { get; set; }
        public AlarmType alarmType { get; set; }
        
        public bool acknowledged { get; set; }
        public bool fromDownload { get; set; }
        public DateTime acknowledgedTime { get; set; }
        public string deviceSerial { get; set; }
        public string deviceName { get; set; }

        /// <summary>
        /// Each alarm built in code gets a fresh GUID string and starts unacknowledged and not from
        /// a download. BinaryFormatter does not run this constructor when deserializing, so
        /// received alarms keep the uniqueID they were sent with.
        /// </summary>
        public TViewDBAlarm()
        {
            uniqueID = Guid.NewGuid().ToString();
            acknowledged = false;
            fromDownload = false;
        }

        /// <summary>
        /// ToFullString is not virtual, so the subclasses declare their versions with new. Which
        /// version runs depends on the static type of the reference it is called through.
        /// </summary>
        public string ToFullString()
        {
            string s = string.Format("Type: {1}, Time: {2}\r\n Ack: {3}, Download: {4}, DevName: {5}, DevSerial: {6}",
                uniqueID.ToString(), alarmType.ToString(), alarmTime.ToString(), acknowledged.ToString(), fromDownload.ToString(),
                deviceName, deviceSerial);
            return s;
        }
    }

    /// <summary>
    /// Device-level alarm. ToString is an override, so ExportString, which returns this.ToString(),
    /// yields the sentence of the most derived class.
    /// </summary>
    [Serializable]
    public class TViewDBDeviceAlarmInstance : TViewDBAlarm
    {

        public override string ToString()
        {
            string s = string.Format("{0} fired an alarm caused by {1} at {2}.",
                deviceName, AlarmTypeLongName.ToFriendlyString(alarmType), alarmTime.ToString());
            return s;
        }
        public string ExportString()
        {

            return this.ToString();
        }
    }

    /// <summary>
    /// Sensor-level alarm that adds the sensor's identity and port to the device fields.
    /// </summary>
    [Serializable]
    public class TViewDBSensorAlarmInstance : TViewDBDeviceAlarmInstance
    {
        public string sensorName { get; set; }
        public string sensorSerial { get; set; }
        public int portNumber { get; set; }

        public override string ToString()
        {
            string s = string.Format("Sensor {0} fired an alarm caused by {1} at {2}.",
                sensorName, AlarmTypeLongName.ToFriendlyString(alarmType), alarmTime.ToString());
            return s;
        }
        /// <summary>
        /// Appends a third line of sensor fields to the two-line base text; it runs only through a
        /// reference typed as this class or a subclass that does not hide it again.
        /// </summary>
        public new string ToFullString()
        {
            string s = base.ToFullString() + string.Format("\r\n SensorName: {0}, SensorSerial: {1}, PortNumber {2}",
                sensorName, sensorSerial, portNumber.ToString());
            return s;
        }
        /// <summary>
        /// Forwards to the device-level ExportString, which calls the virtual ToString. A sensor
        /// alarm therefore exports its "Sensor ... fired" sentence, and a channel alarm reached
        /// through this type exports the channel ToString text.
        /// </summary>
        public new string ExportString()
        {

            return base.ExportString();
        }
    }
    /// <summary>
    /// Channel-level alarm that carries the reading, the alarm thresholds and the durations in
    /// force when it fired.
    /// </summary>
    [Serializable]
    public class TViewDBChannelAlarmInstance : TViewDBSensorAlarmInstance
    {
        public TViewDeviceChannelType channelType { get; set; }
        public int channelNumber { get; set; }
        public double sample { get; set; }
        public double minAlarm { get; set; }
        public double maxAlarm { get; set; }
        public int minLevelDuration { get; set; }
        public int maxLevelDuration { get; set; }
        public int relayDuration { get; set; }
        /// <summary>
        /// Adds a fourth line; readings and thresholds use the unconverted form because the
        /// Formatted methods are called with index left false.
        /// </summary>
        public new string ToFullString()
        {
            string s = base.ToFullString() + string.Format("\r\n ChanType: {0}, Sample: {1}, MinAlarm: {2}, MaxAlarm: {3}, MinDuration: {4}, MaxDuration: {5}, Relay: {6}",
                channelType.ToString(), FormattedReading(), FormattedMinAlarm(), FormattedMaxAlarm(), minLevelDuration.ToString(),
                maxLevelDuration.ToString(), relayDuration.ToString());
            return s;
        }
        /// <summary>
        /// Builds a one-line export. For live alarms it adds the threshold sentence, in Fahrenheit
        /// when convertToF is true, and one dwell sentence; the dwell durations are never
        /// converted.
        /// </summary>
        public new string ExportString(bool convertToF=false)
        {

            string s = String.Format("Channel {0} fired {1}",
                channelType.ToString(), AlarmTypeShortName.ToFriendlyString(alarmType));
            // If is from download, do not display this part since it will not properly
            // reflect event and alarm times.
            if (!fromDownload)
            {
                s += " " + AlarmSettings(convertToF);
                // The high-side dwell is used only when the reading is at or above maxAlarm and
                // the type is AlarmStart0 or AlarmStart1. For example, sample 30, maxAlarm 25 and
                // AlarmStart0 report maxLevelDuration, while sample 30 with any other type, or
                // sample 10, report minLevelDuration.
                if (sample >= maxAlarm && (alarmType == AlarmType.AlarmStart0 || alarmType == AlarmType.AlarmStart1))
                {
                    s += " " + HighDwellSettings();
                }
                else
                {
                    s += " " + LowDwellSettings();
                }
            }
            else
            {
                s += " from download.";

            }
            return s;
        }
        /// <summary>
        /// Combines the channel's number format, the optionally converted value and the unit label.
        /// A temperature of 21.5 gives "21.50 C" with index false and, via 21.5*1.8+32 = 70.7,
        /// "70.70 F" with index true.
        /// </summary>
        public string FormattedReading(bool index = false)
        {
            string s = string.Format(GetFormatting(), ConvertCurrentReadingToF(sample, index))
                + getDataLabel(index);
            return s;
        }

        public string FormattedMinAlarm(bool index = false)
        {
            string s = string.Format(GetFormatting(), ConvertCurrentReadingToF(minAlarm, index))
                + getDataLabel(index);
            return s;
        }

        public string FormattedMaxAlarm(bool index = false)
        {
            string s = string.Format(GetFormatting(), ConvertCurrentReadingToF(maxAlarm, index))
                + getDataLabel(index);
            return s;
        }
        // Gets the display format for the channel type
        public string GetFormatting()
        {
            // Temperature shows two decimals, humidity rounds to a whole number (45.6 becomes
            // "46"), and pressure shows three decimals. Any other channel type keeps the empty
            // format, so string.Format returns an empty string.
            string s = "";
            switch (channelType)
            {
                case TViewDeviceChannelType.TEMPERATURE:
                    s = "{0:0.00}";
                    break;
                case TViewDeviceChannelType.HUMIDITY:
                    s = "{0:0}";
                    break;
                case TViewDeviceChannelType.PRESSURE:
                    s = "{0:0.000}";
                    break;

            }
            return s;
        }
        /// <summary>
        /// The index flag only changes the temperature label, choosing " F" over " C"; humidity and
        /// pressure labels ignore it, and other channel types get an empty label.
        /// </summary>
        public string getDataLabel(bool index)
        {
            string s = "";
            switch (channelType)
            {
                case TViewDeviceChannelType.TEMPERATURE:
                    if (!index)
                    {
                        s = " C";
                    }
                    if (index)
                    {
                        s = " F";
                    }
                    break;
                case TViewDeviceChannelType.HUMIDITY:
                    s = " %";
                    break;
                case TViewDeviceChannelType.PRESSURE:
                    s = " \"";
                    break;
            }
            return s;
        }
        /// <summary>
        /// When index is true, converts Celsius to Fahrenheit and truncates to two decimals through
        /// the int cast. For example, 21.37 gives 70.466, times 100 is 7046.6, cast to 7046, result
        /// 70.46. Negative results truncate toward zero; when index is false the value is returned
        /// unchanged.
        /// </summary>
        private double ConvertCurrentReadingToF(double value, bool index = false)
        {
            if (index)
            {
                double result = value * 1.8 + 32.0;
                return ((int)(result * 100)) / 100.0;
            }
            else return value;
        }
        /// <summary>
        /// Full human-readable sentence that always uses the unconverted reading.
        /// </summary>
        public override string ToString()
        {
            string s = string.Format("At {0} device {1}'s sensor {2}:{3} fired an alarm caused by {4} with a reading of {5}.",
                alarmTime.ToString(), deviceName, sensorName, channelType.ToString(), AlarmTypeLongName.ToFriendlyString(alarmType),
                FormattedReading());
            return s;
        }

        /// <summary>
        /// The index flag flows to both threshold formatters, so min and max share one unit.
        /// </summary>
        public string AlarmSettings(bool index = false)
        {
            string s = String.Format("Alarm levels were set to < {0} and > {1}.",
                FormattedMinAlarm(index), FormattedMaxAlarm(index));
            return s;
        }

        /// <summary>
        /// Low and high dwell texts share one sentence; this one reports minLevelDuration,
        /// HighDwellSettings reports maxLevelDuration, and both report relayDuration as the firing
        /// time.
        /// </summary>
        public string LowDwellSettings()
        {
            string s = String.Format("The alarm condition persisted for {0} seconds before the start of the alarm.  The alarm was set to fire for {1} seconds.",
                minLevelDuration.ToString(), relayDuration.ToString());
            return s;
        }
        public string HighDwellSettings()
        {
            string s = String.Format("The alarm condition persisted for {0} seconds before the start of the alarm.  The alarm was set to fire for {1} seconds.",
                maxLevelDuration.ToString(), relayDuration.ToString());
            return s;
        }
    }



    /// <summary>
    /// Base of every client request. The server rebuilds a request with Deserialize and calls
    /// Process to get the reply. Subclasses, and the types of their fields, must pass
    /// RequestTypeBinder.IsAllowed or deserialization throws.
    /// </summary>
    [Serializable]
    public abstract class TViewClientRequest
    {
        // The methinod the server uses to process the client commands.
        internal abstract TViewServerResponse Process();

        // the session id is used to tie user actions together for logging purposes.
        public long SessionId { get; set; }

        /// <summary>
        /// Protected, so only subclasses can be instantiated.
        /// </summary>
        protected TViewClientRequest() { }

        // serializes the message for transfer
        public static byte[] Serialize(TViewClientRequest message)
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, message);
            // MemoryStream.ToArray still returns the written bytes after Close, so closing first
            // loses no data.
            ms.Close();
            return ms.ToArray();
        }

        // deserializes the incoming message, reading the stream as far as the message goes
        public static TViewClientRequest Deserialize(Stream stream)
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder must be set before Deserialize so that every type named in the stream
            // goes through BindToType; a rejection surfaces as a SerializationException from this
            // call. One object is read from the stream's current position.
            bf.Binder = new RequestTypeBinder();
            return (TViewClientRequest)bf.Deserialize(stream);
        }

        // only lets the program's own types and plain data types be created from incoming messages
        private sealed class RequestTypeBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Passing false makes GetType return null instead of throwing, so an unknown type
                // is rejected the same way as a disallowed one.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("Type not allowed: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Arrays are checked by their element type, so int[][] checks int[] and then int. A
            /// generic is allowed only if its definition is Nullable&lt;&gt; or in
            /// System.Collections.Generic and every argument passes: List&lt;string&gt; passes,
            /// Dictionary&lt;string, X&gt; fails when X comes from another assembly. Other types
            /// pass only if primitive, an enum, one of the listed types, or defined in this
            /// assembly.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                if (type.IsGenericType)
                {
                    Type definition = type.GetGenericTypeDefinition();
                    if (definition != typeof(Nullable<>) && definition.Namespace != "System.Collections.Generic")
                    {
                        return false;
                    }
                    return type.GetGenericArguments().All(IsAllowed);
                }
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid)
                    || type.Assembly == typeof(TViewClientRequest).Assembly;
            }
        }
    }

    /// <summary>
    /// Carries credentials for a logon attempt.
    /// </summary>
    [Serializable]
    public class TViewLogonMessage : TViewClientRequest
    {
        public string UserID { get; set; }
        public string Password { get; set; }
        public TViewLogonMessage() { }
        /// <summary>
        /// On success the session id comes from the user database for UserID, not from the request,
        /// and is returned to the client. A failed attempt is logged under the request's own
        /// SessionId.
        /// </summary>
        internal override TViewServerResponse Process()
        {
            // tries to Logon the user
            if (TViewUserDatabase.Instance.Logon(UserID, Password))
            {
                long sessionId = TViewUserDatabase.Instance.GetSessionId(UserID);
                LogService.Instance.LogEvent(sessionId, "assigned session id: {0}", sessionId);
                return new TViewLogonSuccessful { SessionId = sessionId };
            }
            else
            {
                LogService.Instance.LogEvent(SessionId, "UserID: {0} failed logon attempt", UserID);
                return new TViewLogonUnsuccessful();
            }
        }
    }

    [Serializable]
    public class TViewLogoffMessage : TViewClientRequest
    {
        public TViewLogoffMessage() { }
        /// <summary>
        /// Ends the session named by the request's SessionId and echoes that id back in the
        /// acknowledgement.
        /// </summary>
        internal override TViewServerResponse Process()
        {
            // logs out the user
            TViewUserDatabase.Instance.Logoff(SessionId);
            LogService.Instance.LogEvent(SessionId, " logged out.");
            return new TViewLogoffAck { SessionId = SessionId };
        }
    }

    /// <summary>
    /// Queries a TV2 at an address and builds a TViewDBDeviceInfo from its answers without storing
    /// it; storing happens in TViewRegisterTV2.Process.
    /// </summary>
    [Serializable]
    public class TViewAddNewTV2IP : TViewClientRequest
    {
        public string IPAddress { get; set; }
        public uint Port { get; set; }

        public TViewAddNewTV2IP(long id, string ipAddress, uint port)
        {
            SessionId = id;
            IPAddress = ipAddress;
            Port = port;
        }

        internal override TViewServerResponse Process()
        {
            // a device already registered at this address is not added again
            if (TViewDeviceDatabase.Instance.AlreadyRegistered(IPAddress, (int)Port))
            {
                LogService.Instance.LogEvent(SessionId, "attempted to register a TV2:{0} which was already registered at IP:{1}.",
                    TViewDeviceDatabase.Instance.RetreiveDeviceInfoByIP(IPAddress, (int)Port).SerialNumber, IPAddress);
                return new TViewIPRegistered { SessionId = SessionId };
            }
            try
            {
                // get the TV2 device info.
                string target = IPAddress + ":" + Port.ToString();
                LogService.Instance.LogEvent(SessionId, "Add new TV2 request: {0}", target);
                byte[] request = TViewTV2CommHandler.Instance.BuildDeviceInfoRequest();
                byte[] httpAddr = TViewTV2CommHandler.Instance.BuildHTTPRequest(request);
                // Four exchanges follow, in this order: device header, sensor detail, alarm
                // settings, then current readings. Only the first uses AsyncSendReceive; the
                // header and detail are parsed from tokenized Lines, and the readings from the
                // tokenizer's Stream.
                TViewTV2DeviceHeader devHeader = new TViewTV2DeviceHeader(new TViewTV2Tokenizer(TViewTV2CommHandler.Instance.AsyncSendReceive(target, httpAddr)).Lines);
                // LastConnection, AC and Battery start as placeholders and are replaced once the
                // current readings are parsed.
                TViewDBDeviceInfo dev = new TViewDBDeviceInfo
                {
                    // populate the device info object
                    SerialNumber = devHeader.SerialNumber,
                    Location = "",
                    DeviceType = devHeader.DeviceType,
                    Firmware = devHeader.Firmware,
                    IPAddress = IPAddress,
                    IPPort = (int)Port,
                    LastConnection = new System.DateTime(0),
                    LastConfigUpdate = DateTime.Now,
                    ActiveDownload = false,
                    AC = ' ',
                    Battery = ' ',
                    AlertEmails = new List<string>(),
                    RegisteredSensors = new List<string>(),
                    Sensors = new List<TViewDBSensorInfo>()
                };
                // get the device detail
                request = TViewTV2CommHandler.Instance.BuildSensorInfoRequest();
                httpAddr = TViewTV2CommHandler.Instance.BuildHTTPRequest(request);
                TViewTV2DeviceDetail devDetail = new TViewTV2DeviceDetail(new TViewTV2Tokenizer(TViewTV2CommHandler.Instance.SendRecieve(target, httpAddr)).Lines);
                // get the alarm settings
                byte[] request2 = TViewTV2CommHandler.Instance.BuildAlarmInfoRequest();
                byte[] httpAddr2 = TViewTV2CommHandler.Instance.BuildHTTPRequest(request2);
                TViewTV2AlarmSettings alarms = new TViewTV2AlarmSettings(new TViewTV2Tokenizer(TViewTV2CommHandler.Instance.SendRecieve(target, httpAddr2)).Lines);
                // get current readings
                byte[] request3;
                // When CheckFirmwareVersion returns true for this version string, the second
                // current-info request form is used; TViewGetCurrentReadings makes the same
                // choice.
                if (dev.CheckFirmwareVersion("10.1d.07d"))
                {
                     request3 = TViewTV2CommHandler.Instance.BuildCurrentInfo2Request();
                }
                else
                {
                    request3 = TViewTV2CommHandler.Instance.BuildCurrentInfoRequest();
                }
                byte[] httpAddr3 = TViewTV2CommHandler.Instance.BuildHTTPRequest(request3);
                TViewTV2CurrentReadings current = new TViewTV2CurrentReadings(new TViewTV2Tokenizer(TViewTV2CommHandler.Instance.SendRecieve(target, httpAddr3)).Stream);

                // create the sensors in the device information.
                // set the AC/Battery status
                dev.LastConnection = current.RecordTime;
                // Keeps only the first character of the AC and Battery texts, or a space when the
                // device reported none.
                if (current.AC != null)
                {
                    dev.AC = current.AC.ToCharArray()[0];
                }
                else
                {
                    dev.AC = ' ';
                }
                if (current.Battery != null)
                {
                    dev.Battery = current.Battery.ToCharArray()[0];
                }
                else
                {
                    dev.Battery = ' ';
                }
                int portIndex = 0;
                foreach (TViewTV2SensorInformation sensDetail in devDetail.Sensors)
                {
                    // Sensors flagged NoData are skipped, so dev.Sensors can hold fewer entries
                    // than devDetail.Sensors; indexing by PortNumber keeps the remaining sensors
                    // aligned with the arrays.
                    if (!(sensDetail.NoData))
                    {
                        // Ports are numbered from 1 while the alarm and reading arrays start at 0.
                        // For example, port 3 reads RelayDuration[2] and Readings[2, n].
                        portIndex = sensDetail.PortNumber - 1;
                        // LastDownload starts at FirstStored, so the sensor's whole stored range
                        // counts as not yet downloaded.
                        TViewDBSensorInfo sens = new TViewDBSensorInfo
                        {
                            PortNumber = sensDetail.PortNumber,
                            SerialNumber = sensDetail.SerialNumber,
                            SensorName = sensDetail.SensorName,
                            FirstStored = sensDetail.FirstStored,
                            LastStored = sensDetail.LastStored,
                            LastDownload = sensDetail.FirstStored,
                            LastSensorConfigUpdate = DateTime.Now,
                            AlarmEnabled = alarms.SensorAlarmEnabled[portIndex],
                            RelayDuration = alarms.RelayDuration[portIndex],
                            StorePeriod = sensDetail.StorePeriod,
                            Channels = new List<TViewDBChannelInfo>()
                        };
                        // channelIndex is the channel's position in ChannelInfo and the second
                        // index into the readings and alarm arrays, so those must list channels in
                        // the same order.
                        int channelIndex = 0;
                        foreach (TViewTV2SensorChannelInfo chan2 in sensDetail.ChannelInfo)
                        {
                            TViewDBChannelInfo chan = new TViewDBChannelInfo
                            {
                                ChannelType = chan2.ChannelType,
                                Bits = chan2.Bits,
                                Signed = chan2.Signed,
                                MinCode = chan2.MinCode,
                                MaxCode = chan2.MaxCode,
                                RangeMin = chan2.MinRange,
                                RangeMax = chan2.MaxRange,
                                AlarmCode = ' '
                            };
                            // The reading's last character is dropped before the invariant-culture
                            // parse; a five-character reading parses its first four. An empty
                            // reading stores NegativeInfinity instead.
                            if (current.Readings[portIndex, channelIndex].Length > 0)
                            {
                                chan.LastReading = Convert.ToDouble(current.Readings[portIndex, channelIndex].
                                                                    Substring(0, current.Readings[portIndex, channelIndex].Length - 1), System.Globalization.CultureInfo.InvariantCulture);
                            }
                            else {
                                chan.LastReading = double.NegativeInfinity;
                            }
                            // OldReading starts equal to LastReading, so a new device begins with
                            // no change recorded between readings.
                            chan.OldReading = chan.LastReading;
                            chan.MinAlarm = alarms.MinLevel[portIndex, channelIndex];
                            chan.MaxAlarm = alarms.MaxLevel[portIndex, channelIndex];
                            chan.MinLevelDuration = alarms.MinLevelDuration[portIndex, channelIndex];
                            chan.MaxLevelDuration = alarms.MaxLevelDuration[portIndex, channelIndex];
                            // Without an alarm entry, AlarmCode stays the space set in the
                            // initializer.
                            if (current.Alarm[portIndex, channelIndex].Length > 0)
                            {
                                chan.AlarmCode = (char)current.Alarm[portIndex, channelIndex].ToCharArray()[0];
                            }
                            sens.Channels.Add(chan);
                            channelIndex++;
                        }
                        dev.Sensors.Add(sens);
                    }
                    dev.UpdateRegisteredSensors();
                }
                LogService.Instance.LogEvent(SessionId, "registered a TV2:{0} at IP:{1}.", devHeader.SerialNumber, IPAddress);
                return new TViewDeviceInfo { Info = dev };
            }
            catch (System.Net.Sockets.SocketException)
            {

                LogService.Instance.LogEvent(SessionId, "Registration: IP communication timeout- {0}:{1}", IPAddress, Port);
                return (new TViewDeviceOffline());
            }
            catch (Exception x)
            {
                LogService.Instance.LogEvent(SessionId, "Registration exception: {0}- {1}:{2}", x.Message, IPAddress, Port);
                return (new TViewDeviceOffline());
            }

        }
    }

    [Serializable]
    public class TViewRegisterTV2 : TViewClientRequest
    {
        public TViewDBDeviceInfo Device { get; set; }
        public TViewRegisterTV2() { }
        /// <summary>
        /// Renames each sensor on the TV2 and, only if every rename exchange completes without an
        /// exception, stores the device in the device and notification databases.
        /// </summary>
        internal override TViewServerResponse Process()
        {
            string target = Device.IPAddress + ":" + Device.IPPort.ToString();
            try
            {
                // rename the sensors at the TV2
                foreach (TViewDBSensorInfo sens in Device.Sensors)
                {
                    LogService.Instance.LogEvent(SessionId, "Rename sensor at: {0} port {1}", target, sens.PortNumber);
                    byte[] request = TViewTV2CommHandler.Instance.BuildRenameSensorRequest(sens.PortNumber, sens.SensorName);
                    byte[] httpAddr = TViewTV2CommHandler.Instance.BuildHTTPRequest(request);
                    string response = new TViewTV2Tokenizer(TViewTV2CommHandler.Instance.SendRecieve(target, httpAddr)).Lines[0];
                    // A first response line of "N1" triggers a second attempt with
                    // BuildRenameSenserRequestBF, which is sent as built rather than wrapped by
                    // BuildHTTPRequest.
                    if (response == "N1")
                    {
                        request = TViewTV2CommHandler.Instance.BuildRenameSenserRequestBF(sens.PortNumber, sens.SensorName);
                        response = new TViewTV2Tokenizer(TViewTV2CommHandler.Instance.SendRecieve(target, request)).Lines[0];
                    }
                    if (response != "N0")
                    {
                        LogService.Instance.LogEvent(SessionId, "Rename sensor at: {0} port {1}", target, sens.PortNumber);
                    }
                }
            }
            catch (System.Net.Sockets.SocketException)
            {

                LogService.Instance.LogEvent(SessionId, "Registration: IP communication timeout- {0}", target);
                return new TViewDeviceOffline { SessionId = SessionId };
            }
            catch (Exception e)
            {
                LogService.Instance.LogEvent(SessionId, "{0}- {1}", e.Message, target);
                throw e;
            }
            // Device database first, then notification database; both run only after the rename
            // loop finishes.
            TViewDeviceDatabase.Instance.RegisterDeviceWithFastDownload(Device);
            TViewDeviceNotificationDatabase.Instance.RegisterDevice(Device);

            // return the response
            return (new TViewIPRegistered { SessionId = SessionId });
        }
    }

    [Serializable]
    public class TViewGetRegisteredTV2s : TViewClientRequest
    {
        public TViewDBDeviceInfo Device { get; set; }
        public TViewGetRegisteredTV2s() { }
        /// <summary>
        /// Returns whatever the device database lists as registered, echoing the request's
        /// SessionId.
        /// </summary>
        internal override TViewServerResponse Process()
        {
            // get the property TViewDeviceDatabase
            return (new TViewRegisteredTV2s { SessionId = SessionId, TV2s = TViewDeviceDatabase.Instance.GetRegisteredTV2s() });
        }
    }
    [Serializable]
    public class TViewGetRegisteredTV2sFullInfo : TViewClientRequest
    {
        public TViewGetRegisteredTV2sFullInfo() { }
        /// <summary>
        /// Pairs the full device list with the database's last-update time in one response.
        /// </summary>
        internal override TViewServerResponse Process()
        {
            // gets the full device info of all registered TV2s
            return (new TViewRegisteredTV2sFullInfo {
                SessionId = SessionId,
                deviceList = TViewDeviceDatabase.Instance.GetRegisteredTV2sFullInfo(),
                LastConfigChange = TViewDeviceDatabase.Instance.GetLastUpdate()
            });
        }
    }

    [Serializable]
    public class TViewGetActiveDevice : TViewClientRequest
    {
       public string SerialNumber { get; set; }
       public TViewGetActiveDevice() { }
       /// <summary>
       /// Looks up the device by SerialNumber in the device database and returns its stored
       /// information.
       /// </summary>
       internal override TViewServerResponse Process()
       {
           // send the active device and its information
            return (new TViewDeviceInfo { SessionId = SessionId, Info = TViewDeviceDatabase.Instance.GetActiveDevice(SerialNumber.ToString()) });
       }
    }

    [Serializable]
    public class TViewGetCurrentReadings : TViewClientRequest
    {
        public string SerialNumber { get; set; }
        public TViewGetCurrentReadings() { }
        /// <summary>
        /// Makes one live exchange with the device found by serial number, choosing the request
        /// form by firmware as registration does. It returns the stored device info together with
        /// the parsed readings; a socket error is not caught here and reaches the caller.
        /// </summary>
        internal override TViewServerResponse Process()
        {
            TViewServerResponse response = new TViewServerError();
            
            // Get the current readings from the target TV2 device.
            TViewDBDeviceInfo TV2Device = TViewDeviceDatabase.Instance.GetActiveDevice(SerialNumber.ToString());
            string target = TV2Device.IPAddress + ":" + TV2Device.IPPort.ToString();
            byte[] request;
            if (TV2Device.CheckFirmwareVersion("10.1d.07d"))
            {
                request = TViewTV2CommHandler.Instance.BuildCurrentInfo2Request();
            }
            else
            {
                request = TViewTV2CommHandler.Instance.BuildCurrentInfoRequest();
            }
            LogService.Instance.LogEvent(SessionId, "Getting current readings for TV2: {0}", target);
            byte[] httpAddr = TViewTV2CommHandler.Instance.BuildHTTPRequest(request);
            byte[] xx = TViewTV2CommHandler.Instance.SendRecieve(target, httpAddr);
            return new TViewCurrentInfo { Info = TV2Device, Readings = new TViewTV2CurrentReadings(new TViewTV2Tokenizer(xx).Stream) };
        }
    }






}
