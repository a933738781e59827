/*
 * Keeps serializable records for a device, its sensors and each sensor's channels, plus a small
 * item that pairs a device with a time range. Property setters that hold configuration stamp a
 * change time only when the new value differs. Sensor setters stamp LastSensorConfigUpdate, device
 * setters stamp LastConfigUpdate, and UpdateRegisteredSensors rolls sensor stamps and changes to
 * the sensor list up into the device stamp. Each channel keeps a rolling window of readings that
 * drives its min and max values. A set of formatting methods turns stored values into text with a
 * unit, converting temperatures to Fahrenheit when asked.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Net;
using System.Linq;

namespace TViewService
{
    /// <summary>
    /// The constructor does not create RegisteredSensors, Sensors or AlertEmails, so both
    /// RegisteredSensors and Sensors must be assigned before UpdateRegisteredSensors is called.
    /// </summary>
    [Serializable]
    public class TViewDBDeviceInfo
    {

        /// <summary>
        /// Serial numbers that UpdateRegisteredSensors compares against Sensors; this class only
        /// reads it and never rewrites it.
        /// </summary>
        public List<string> RegisteredSensors;

        public List<TViewDBSensorInfo> Sensors;

        public string SerialNumber { get; set; }

        /// <summary>
        /// Starts as an empty string so the setter's Equals call has an instance to run on.
        /// </summary>
        private string _location = "";
        public string Location
        {
            get
            {
                return _location;
            }
            set
            {
                // The comparison is ordinal and case-sensitive, so changing "Lab" to "lab" stamps
                // LastConfigUpdate, while assigning the same text again leaves the stamp alone.
                if (!_location.Equals(value))
                {
                    LastConfigUpdate = DateTime.Now;
                    _location = value;
                }
            }
        }

        public string DeviceType { get; set; }

        public string Firmware { get; set; }

        private string _IPAddress = "";
        public string IPAddress
        {
            get
            {
                return _IPAddress;
            }
            set
            {
                if (!_IPAddress.Equals(value))
                {
                    LastConfigUpdate = DateTime.Now;
                    _IPAddress = value;
                }
            }
        }

        public int IPPort { get; set; }

        public char AC { get; set; }

        public char Battery { get; set; }

        public DateTime LastConnection { get; set; }

        public DateTime LastConfigUpdate { get; set; }

        public bool ActiveDownload { get; set; }

        public List<string> AlertEmails { get; set; }


        /// <summary>
        /// Both assignments equal the fields' starting values, so they do not stamp anything and
        /// LastConfigUpdate stays at its default DateTime.
        /// </summary>
        public TViewDBDeviceInfo()
        {
            Location = "";
            IPAddress = "";
        }


        /// <summary>
        /// Compares up to three dot-separated parts, each parsed as hexadecimal, and the first part
        /// that differs decides. For example, "1.A.0" against "1.9.F" gives 1 = 1, then A (10) &gt;
        /// 9, so the result is true. Equal versions also give true. If any compared part fails to
        /// parse, the result is false. When the first two parts match, both strings need a third
        /// part, or the indexing throws.
        /// </summary>
        public bool CheckFirmwareVersion(string requiredFirmware)
        {
            bool result = false;

            string[] systemFirmwareIndices = Firmware.Split('.');
            string[] requiredFirmwareIndices = requiredFirmware.Split('.');
            int systemVal, requiredVal;
            System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");

            if (int.TryParse(systemFirmwareIndices[0], System.Globalization.NumberStyles.HexNumber, provider, out systemVal) &&
                int.TryParse(requiredFirmwareIndices[0], System.Globalization.NumberStyles.HexNumber, provider, out requiredVal))
            {
                if (systemVal < requiredVal)
                    return false;
                if (systemVal > requiredVal)
                    return true;

                if (int.TryParse(systemFirmwareIndices[1], System.Globalization.NumberStyles.HexNumber, provider, out systemVal) &&
                    int.TryParse(requiredFirmwareIndices[1], System.Globalization.NumberStyles.HexNumber, provider, out requiredVal))
                {
                    if (systemVal < requiredVal)
                        return false;
                    if (systemVal > requiredVal)
                        return true;

                    if (int.TryParse(systemFirmwareIndices[2], System.Globalization.NumberStyles.HexNumber, provider, out systemVal) &&
                        int.TryParse(requiredFirmwareIndices[2], System.Globalization.NumberStyles.HexNumber, provider, out requiredVal))
                    {
                        if (systemVal < requiredVal)
                            return false;
                        else
                            return true;
                    }
                }
            }

            // Reached only when a parse failed, so the result is still false.
            return result;
        }


        /// <summary>
        /// Raises LastConfigUpdate to now if any sensor serial is missing from RegisteredSensors,
        /// or if the list sizes differ, which catches removals. Otherwise it raises it to the
        /// newest sensor stamp that is later than the device's own. For example, with registered
        /// {A, B} and sensors A and B, where B's stamp is newer, the device takes B's stamp; with
        /// sensors A and C it takes now. RegisteredSensors itself is left unchanged.
        /// </summary>
        public void UpdateRegisteredSensors()
        {
            DateTime upd = LastConfigUpdate;
            List<string> serials = new List<string>();
            foreach (TViewDBSensorInfo s in Sensors)
            {
                serials.Add(s.SerialNumber);
                if (!RegisteredSensors.Contains(s.SerialNumber))
                    upd = DateTime.Now;
                if (upd < s.LastSensorConfigUpdate)
                    upd = s.LastSensorConfigUpdate;
            }
            // This comparison catches a sensor that was removed, which the Contains check inside
            // the loop cannot see.
            if (serials.Count() != RegisteredSensors.Count())
                upd = DateTime.Now;
            if (upd != LastConfigUpdate)
                LastConfigUpdate = upd;
        }
    }


    /// <summary>
    /// The constructor creates the channel and alarm lists, so PushAlert and channel access work on
    /// a new instance.
    /// </summary>
    [Serializable]
    public class TViewDBSensorInfo
    {
        public TViewDBSensorInfo()
        {
            Channels = new List<TViewDBChannelInfo>();
            Alarm0List = new List<string>();
            Alarm1List = new List<string>();
        }

        /// <summary>
        /// Defaults to 0, so assigning 0 to a new sensor does not stamp LastSensorConfigUpdate.
        /// </summary>
        private int _portNumber;
        public int PortNumber
        {
            get
            {
                return _portNumber;
            }
            set
            {
                if (_portNumber != value)
                {
                    LastSensorConfigUpdate = DateTime.Now;
                    _portNumber = value;
                }
            }
        }

        public string SerialNumber { get; set; }

        private string _sensorName = "";
        public string SensorName
        {
            get
            {
                return _sensorName;
            }
            set
            {
                if (!_sensorName.Equals(value))
                {
                    LastSensorConfigUpdate = DateTime.Now;
                    _sensorName = value;
                }
            }
        }

        public DateTime FirstStored { get; set; }

        public DateTime LastStored { get; set; }

        private int _storePeriod;
        public int StorePeriod
        {
            get
            {
                return _storePeriod;
            }
            set
            {
                if (_storePeriod != value)
                {
                    LastSensorConfigUpdate = DateTime.Now;
                    _storePeriod = value;
                }
            }
        }

        public DateTime LastDownload { get; set; }

        public bool AlarmEnabled { get; set; }

        public int RelayDuration { get; set; }

        public string SensorConnectionStatus { get; set; }

        public List<TViewDBChannelInfo> Channels { get; set; }

        public DateTime LastSensorConfigUpdate { get; set; }

        /// <summary>
        /// Holds only the most recent message that contained "Review"; each new one replaces the
        /// last.
        /// </summary>
        public string LatestReview;

        public List<string> Alarm0List { get; set; }

        public List<string> Alarm1List { get; set; }

        /// <summary>
        /// Routes a message by case-sensitive substring. "Review" is tested first, so a message
        /// naming both a review and a channel is kept only as LatestReview. "Channel 0" wins over
        /// "Channel 1". Each channel list keeps its five newest messages, dropping the oldest at
        /// index 0. Messages matching none of these are discarded.
        /// </summary>
        public void PushAlert(string alert)
        {
            if (alert.Contains("Review"))
            {
                LatestReview = alert;
                return;
            }
            if (alert.Contains("Channel 0"))
            {
                Alarm0List.Add(alert);
                if (Alarm0List.Count > 5)
                    Alarm0List.RemoveAt(0);
            }
            else if (alert.Contains("Channel 1"))
            {
                Alarm1List.Add(alert);
                if (Alarm1List.Count > 5)
                    Alarm1List.RemoveAt(0);
            }
        }
    }


    /// <summary>
    /// Describes one measured channel: its type, coding range, alarm limits, its latest reading
    /// with a rolling history, and text formatting of these values.
    /// </summary>
    [Serializable]
    public class TViewDBChannelInfo
    {
        public TViewDBChannelInfo()
        {
            recentReadings = new List<double>();
            channelAlarmState = ChannelAlarmState.Initializing;
            timeInState = TimeSpan.Zero;
            // -999 marks "no reading yet"; the LastReading setter checks it to seed both values
            // from the first reading.
            FiveMinMax = -999.0;
            FiveMinMin = -999.0;
        }

        public TViewDeviceChannelType ChannelType { get; set; }

        public int Bits { get; set; }

        public bool Signed { get; set; }

        public int MaxCode { get; set; }

        public double MaxMeasurement { get; set; }

        public int MinCode { get; set; }

        public double MinMeasurement { get; set; }

        public double RangeMin { get; set; }

        public double RangeMax { get; set; }

        private double _lastReading;
        public double LastReading
        {
            get
            {
                return _lastReading;
            }
            // Appends every value to recentReadings and trims the list to the 96 newest, so the
            // window is counted in readings, not in time. Min and max are recomputed over that
            // window. For example, readings 20, 22 and 21 give FiveMinMin 20 and FiveMinMax 22.
            set
            {
                _lastReading = value;
                recentReadings.Add(value);
                if (recentReadings.Count > 96)
                    recentReadings.RemoveAt(0);

                if (FiveMinMax == -999)
                {
                    FiveMinMax = _lastReading;
                    FiveMinMin = _lastReading;
                }
                else
                {
                    FiveMinMax = recentReadings.Max();
                    FiveMinMin = recentReadings.Min();
                }
            }
        }

        /// <summary>
        /// Converts only TEMPERATURE channels, and the flag picks the unit label. For example, 25
        /// with isFarenheit true gives CToF 77 and then "77.00 F". String.Format here uses the
        /// current culture's decimal separator.
        /// </summary>
        public string FormattedReading(bool isFarenheit = false)
        {
            double reading = LastReading;
            if (isFarenheit && ChannelType == TViewDeviceChannelType.TEMPERATURE)
                reading = CToF(LastReading);
            return string.Format(GetFormatting(), reading) + getDataLabel(isFarenheit);
        }

        public double OldReading { get; set; }

        public double MinAlarm { get; set; }

        public double MaxAlarm { get; set; }

        public int MinLevelDuration { get; set; }

        public int MaxLevelDuration { get; set; }

        public char AlarmCode { get; set; }

        public string FormattedMinAlarm(bool isFarenheit = false)
        {
            double reading = MinAlarm;
            if (isFarenheit && ChannelType == TViewDeviceChannelType.TEMPERATURE)
                reading = CToF(MinAlarm);
            return string.Format(GetFormatting(), reading) + getDataLabel(isFarenheit);
        }


        public string FormattedMaxAlarm(bool isFarenheit = false)
        {
            double reading = MaxAlarm;
            if (isFarenheit && ChannelType == TViewDeviceChannelType.TEMPERATURE)
                reading = CToF(MaxAlarm);
            return string.Format(GetFormatting(), reading) + getDataLabel(isFarenheit);
        }


        public ChannelAlarmState channelAlarmState { get; set; }

        /// <summary>
        /// Written by the LastReading setter; the min and max fields are derived from it, so
        /// editing it directly lets them go stale until the next reading.
        /// </summary>
        public List<double> recentReadings;

        public double FiveMinMax { get; set; }

        public double FiveMinMin { get; set; }

        public string FormattedFiveMinMin(bool isFarenheit = false)
        {
            double reading = FiveMinMin;
            if (isFarenheit && ChannelType == TViewDeviceChannelType.TEMPERATURE)
                reading = CToF(FiveMinMin);
            return string.Format(GetFormatting(), reading) + getDataLabel(isFarenheit);
        }


        public string FormattedFiveMinMax(bool isFarenheit = false)
        {
            double reading = FiveMinMax;
            if (isFarenheit && ChannelType == TViewDeviceChannelType.TEMPERATURE)
                reading = CToF(FiveMinMax);
            return string.Format(GetFormatting(), reading) + getDataLabel(isFarenheit);
        }

        public TimeSpan timeInState { get; set; }


        public string FormattedMinMeasurement(bool isFarenheit = false)
        {
            double reading = MinMeasurement;
            if (isFarenheit && ChannelType == TViewDeviceChannelType.TEMPERATURE)
                reading = CToF(MinMeasurement);
            return string.Format(GetFormatting(), reading) + getDataLabel(isFarenheit);
        }


        public string FormattedMaxMeasurement(bool isFarenheit = false)
        {
            double reading = MaxMeasurement;
            if (isFarenheit && ChannelType == TViewDeviceChannelType.TEMPERATURE)
                reading = CToF(MaxMeasurement);
            return string.Format(GetFormatting(), reading) + getDataLabel(isFarenheit);
        }


        /// <summary>
        /// Picks the decimal places per channel type, so a pressure of 29.9213 shows as "29.921".
        /// Any other type gets an empty format, and the formatted text then holds no number.
        /// </summary>
        public string GetFormatting()
        {
            string result = "";

            switch (ChannelType)
            {
                case TViewDeviceChannelType.TEMPERATURE:
                    result = "{0:0.00}";
                    break;
                case TViewDeviceChannelType.HUMIDITY:
                    result = "{0:0}";
                    break;
                case TViewDeviceChannelType.PRESSURE:
                    result = "{0:0.000}";
                    break;
            }
            return result;
        }


        /// <summary>
        /// The flag only matters for TEMPERATURE, where true selects " F" instead of " C". Other
        /// channel types ignore it, and an unlisted type gets no label.
        /// </summary>
        public string getDataLabel(bool index = false)
        {
            string label = "";
            switch (ChannelType)
            {
                case TViewDeviceChannelType.TEMPERATURE:
                    if (!index)
                        label = " C";
                    if (index)
                        label = " F";
                    break;
                case TViewDeviceChannelType.HUMIDITY:
                    label = " %";
                    break;

                case TViewDeviceChannelType.PRESSURE:
                    label = " \"";
                    break;
            }
            return label;
        }

        /// <summary>
        /// Truncates toward zero to two decimals instead of rounding. For example, 21.37 C gives
        /// 70.466, then 7046.6, then 7046, so the result is 70.46.
        /// </summary>
        public double CToF(double value)
        {
            var fahrenheit = value * 1.8 + 32;
            fahrenheit = (int)(fahrenheit * 100) / 100.0;
            return fahrenheit;
        }
    }

    /// <summary>
    /// Pairs a device with a start and end time. Nothing here checks that startTime comes before
    /// endTime.
    /// </summary>
    public class TViewDBRefreshItem
    {
        public TViewDBDeviceInfo device;
        public DateTime startTime;
        public DateTime endTime;
    }
}
