using System;
using System.Collections.Generic;

namespace TViewService
{
    /// <summary>
    /// Sensor information from a TVIEW TV2
    /// </summary>
    [Serializable]
    public class TViewTV2SensorInformation
    {
        /// <summary> Communications port of the sensor.</summary>
        public int PortNumber { get; private set; }

        /// <summary> Sensor model.</summary>
        public string Model { get; private set; }

        /// <summary> Sensor serial number.</summary>
        public string SerialNumber { get; private set; }

        /// <summary> Number of sensor channels.</summary>
        public int Channels { get; private set; }

        /// <summary> Last time the sensor was calibrated. </summary>
        public DateTime? Calibrated { get; private set; }

        /// <summary> List of individual sensor channel information.</summary>
        public List<TViewTV2SensorChannelInfo> ChannelInfo { get; private set; }

        /// <summary> Sensor sample period, number of seconds between samples.</summary>
        public int SamplePeriod { get; private set; }

        /// <summary> Sensor store period, number of seconds between data recordings.</summary>
        public int StorePeriod { get; private set; }

        /// <summary> Last time this sensor was stored. </summary>
        public DateTime LastStored { get; private set; }

        /// <summary> First time this sensor was stored. </summary>
        public DateTime FirstStored { get; private set; }

        /// <summary> User assigned sensor name.</summary>
        public string SensorName { get; private set; }

        /// <summary> Set true if no sensor is connected to this port. </summary>
        public bool NoData { get; private set; }

        /// <summary> Allocates a unitialized sensor description object.</summary>
        public TViewTV2SensorInformation()
        {
            ChannelInfo = new List<TViewTV2SensorChannelInfo>();
        }

        /// <summary>
        /// Sets the communication port number the sensor is attached to.
        /// </summary>
        /// <param name="tokenLine">number to be set as the Port number</param>
        internal void SetPortNumber(string tokenLine)
        {
            // Splitting on a single space means leading, trailing or doubled spaces give extra
            // tokens and make the line fail the one-token check.
            string[] strs = tokenLine.Split(' ');
            string strErr = "Expected: <port number>\nFound: " + tokenLine;

            if (strs.Length == 1)
            {// Valid 
                // Convert.ToInt32 throws its own FormatException or OverflowException on
                // non-numeric or out-of-range text, before the custom message is built into an
                // exception.
                PortNumber = Convert.ToInt32(strs[0]);
                strErr = null;// success
            }
            if (strErr != null)
            {
                throw new System.Exception(strErr);
            }
        }
        /// <summary>
        /// Sets the sensor model
        /// </summary>
        /// <param name="tokenLine">string to be set as the model</param>
        internal void SetModel(string tokenLine)
        {
            string strErr = "Expected: Model <string>\nFound: " + tokenLine;
            string[] strs = tokenLine.Split(' ');
            if (strs.Length >= 2)
            {
                if (strs[0] == "Model")
                {
                    // A Model line clears NoData, so a port that reported "No data" on an earlier
                    // pass is treated as connected again.
                    NoData = false;
                    // The model may contain spaces; every token after "Model" is rejoined with
                    // single spaces, e.g. "Model AB 12" gives "AB 12".
                    Model = strs[1];
                    for (int j = 2; j < strs.Length; j++)
                        Model += " " + strs[j];
                    strErr = null;
                }
            }
            if (strErr != null)
            {
                throw new System.Exception(strErr);
            }
        }
        /// <summary>
        /// Sets the serial number.
        /// </summary>
        /// <param name="tokenLine">string to be set as the serial number</param>
        internal void SetSerialNumber(string tokenLine)
        {
            string strErr = "Expected: No data or Serial <num>\nFound: " + tokenLine;
            string[] strs = tokenLine.Split(' ');

            if (strs.Length == 2)
            {
                // "No data" takes the place of the serial line for an empty port; Model is blanked
                // so stale text from a previous read is not kept.
                if (strs[0] == "No" && strs[1] == "data")
                {
                    Model = "";
                    NoData = true;
                    strErr = null;// success
                }
                else if (strs[0] == "Serial")
                {
                    SerialNumber = strs[1];
                    strErr = null;// success
                }
            }
            if (strErr != null)
            {
                throw new System.Exception(strErr);
            }
        }
        /// <summary>
        /// Sets the number of channels.
        /// </summary>
        /// <param name="tokenLine">number to be set as the channels</param>
        internal void SetChannels(string tokenLine)
        {
            string strErr = "Expected: <num> Channels\nFound: " + tokenLine;
            string[] strs = tokenLine.Split(' ');

            if (strs.Length == 2)
            {
                // The match is case-sensitive and expects lowercase "channels", e.g. "4 channels";
                // "4 Channels" throws.
                if (strs[1] == "channels")
                {
                    Channels = Convert.ToInt32(strs[0]);
                    strErr = null;// success
                }
            }
            if (strErr != null)
            {
                throw new System.Exception(strErr);
            }
        }
        /// <summary>
        /// Sets the time the sensor was calibrated
        /// </summary>
        /// <param name="tokenLine">date time time-stamp</param>
        internal void SetCalibrated(string tokenLine)
        {
            string strErr = "Expected: Calibrated <date> <time>\nFound: " + tokenLine;
            string[] strs = tokenLine.Split(' ');

            // Format
            // Calibrated(%02d/%02d/%02d %02d:%02d:%02d)"

            if (strs.Length == 3)
            {
                if (strs[0] == "Calibrated")
                {
                    string[] date = strs[1].Split('/');
                    string[] time = strs[2].Split(':');
                    if ((date.GetLength(0) == 3) && (time.GetLength(0) == 3))
                    {
                        // The date is month/day/two-digit year, as in the stored-time setters, so
                        // "01/02/15" gives 2015.
                        int year = Convert.ToInt32(date[2]);
                        int month = Convert.ToInt32(date[0]);
                        int day = Convert.ToInt32(date[1]);
                        int hour = Convert.ToInt32(time[0]);
                        int minutes = Convert.ToInt32(time[1]);
                        int seconds = Convert.ToInt32(time[2]);

                        // Filler time
                        if ((year > 0) || (month > 0) || (day > 0) || (hour > 0) || (minutes > 0) || (seconds > 0))
                        {
                            try
                            {
                                Calibrated = new DateTime(year + 2000, month, day, hour, minutes, seconds);
                                strErr = null;// time
                            }
                            catch
                            {
                                // An out-of-range date becomes the marker 1111-01-01 01:01:01
                                // instead of failing, so the rest of the report can still be
                                // parsed.
                                Calibrated = new DateTime(1111, 1, 1, 1, 1, 1);
                                strErr = null;// success
                            }
                        }
                        else
                        {
                            Calibrated = null;
                            strErr = null;// time
                        }
                    }
                }
            }
            if (strErr != null)
            {
                throw new System.Exception(strErr);
            }
        }

        /// <summary>
        /// Adds a channel information to the list of channels.
        /// </summary>
        /// <param name="channelInfo">List of channel information.</param>
        internal void AddChannelInfo(TViewTV2SensorChannelInfo channelInfo)
        {
            this.ChannelInfo.Add(channelInfo);
        }

        /// <summary>
        /// Sets the time between samples on a sensor
        /// </summary>
        /// <param name="tokenLine">sample period in seconds</param>
        internal void SetSamplePeriod(string tokenLine)
        {
            // Format
            // Sampled(every %5d seconds)      Default Sampled Every 120 Seconds
            //  0    1     2          3
            string strErr = "Expected: Sampled every <num> seconds\nFound: " + tokenLine;
            string[] strs = tokenLine.Split(' ');

            if (strs.Length == 4)
            {
                if (strs[0] == "Sampled" && strs[1] == "every" && strs[3] == "seconds")
                {
                    SamplePeriod = Convert.ToInt32(strs[2]);
                    strErr = null;
                }
            }

            if (strErr != null)
            {
                throw new System.Exception(strErr);
            }

        }

        /// <summary>
        /// Sets the storage interval for a sensor
        /// </summary>
        /// <param name="tokenLine">string to be decoded. Contains store time in seconds</param>
        internal void SetStorePeriod(string tokenLine)
        {
            // Format  
            // [Stored every %5d seconds] Default Stored Every 120 Seconds
            //  0    1     2    3
            string strErr = "Expected: Stored every <num> seconds\nFound: " + tokenLine;
            string[] strs = tokenLine.Split(' ');

            // A wrong token count or wrong words throw, as in the other setters.
            if (strs.Length == 4)
            {
                if (strs[0] == "Stored" && strs[1] == "every" && strs[3] == "seconds")
                {
                    StorePeriod = Convert.ToInt32(strs[2]);
                    strErr = null;
                    return;
                }
            }
            throw new System.Exception(strErr);


        }


        /// <summary>
        /// Sets the time the sensor was last sampled.
        /// </summary>
        /// <param name="tokenLine">time-stamp</param>
        internal void SetLastStored(string tokenLine)
        {
            // Format
            // 10/20/15 18:59:58 [Last sample 10/20/15 18:59:58]
            //0        1     
            string[] strs = tokenLine.Split(' ');
            string strErr = "Expected: <date>\\n<time>\n<Found: " + tokenLine;

            // Get the last time stored
            if (strs.Length == 2)
            {
                // Date
                string[] sd = strs[0].Split('/');
                if (sd.Length == 3)
                {
                    // Two-digit years are taken as 20xx, e.g. "10/20/15 18:59:58" gives 2015-10-20
                    // 18:59:58.
                    int yr = Convert.ToInt32(sd[2]) + 2000;
                    int mo = Convert.ToInt32(sd[0]);
                    int dy = Convert.ToInt32(sd[1]);
                    // Time
                    string[] st = strs[1].Split(':');
                    if (st.Length == 3)
                    {
                        int hr = Convert.ToInt32(st[0]);
                        int mi = Convert.ToInt32(st[1]);
                        int se = Convert.ToInt32(st[2]);
                        try
                        {
                            LastStored = new DateTime(yr, mo, dy, hr, mi, se);
                            strErr = null;
                        }
                        catch
                        {
                            // An invalid date or time stores the 1111-01-01 01:01:01 marker rather
                            // than throwing.
                            LastStored = new DateTime(1111, 1, 1, 1, 1, 1);
                            strErr = null;
                        }
                    }
                }
            }
            if (strErr != null)
            {
                throw new System.Exception(strErr);
            }
        }

        /// <summary>
        /// Sets the first time the sensor was stored
        /// </summary>
        /// <param name="tokenLine">time-stamp</param>
        internal void SetFirstStored(string tokenLine)
        {
            var strs = tokenLine.Split(' ');
            string strErr = "Expected: <date>\\n<time>\nFound: " + tokenLine;

            // Get the first time sample
            if (strs.Length == 2)
            {
                string[] sd = strs[0].Split('/');
                if (sd.Length == 3)
                {
                    // Same month/day/two-digit-year layout as the last stored time; "03/01/15"
                    // gives 2015-03-01.
                    int yr = Convert.ToInt32(sd[2]) + 2000;
                    int mo = Convert.ToInt32(sd[0]);
                    int dy = Convert.ToInt32(sd[1]);

                    string[] st = strs[1].Split(':');
                    if (st.Length == 3)
                    {
                        int hr = Convert.ToInt32(st[0]);
                        int mi = Convert.ToInt32(st[1]);
                        int se = Convert.ToInt32(st[2]);
                        try
                        {
                            FirstStored = new DateTime(yr, mo, dy, hr, mi, se);
                            strErr = null;
                        }
                        catch
                        {
                            // An invalid stamp stores the 1111-01-01 01:01:01 marker rather than
                            // throwing.
                            FirstStored = new DateTime(1111, 1, 1, 1, 1, 1);
                            strErr = null;
                        }
                    }
                }
            }
            if (strErr != null)
            {
                throw new System.Exception(strErr);
            }
        }

        /// <summary>
        /// Sets the sensor name.
        /// </summary>
        /// <param name="tokenLine">string of the sensor name</param>
        internal void SetSensorName(string tokenLine)
        {
            string[] strs = tokenLine.Split(' ');
            string strErr = "Expected: IIR Filter <num>% last output\nFound " + tokenLine;

            if (strs.Length >= 1)
            {

                SensorName = "";
                // Only the two words "Default name" mean the default; a sensor named "Default" keeps
                // its name.
                if (strs[0] == "Default" && strs.Length > 1 && strs[1] == "name")
                {
                    // An empty SensorName tells callers to fall back to the default name.
                    SensorName = "";// means we will use the default name
                    strErr = null;
                }
                else
                {
                    SensorName = strs[0];

                    for (int k = 1; k <= strs.Length - 1; k++)
                        SensorName += " " + strs[k];

                    // The device writes spaces inside names as "&sp"; they are turned back into
                    // spaces after the tokens are rejoined.
                    SensorName = SensorName.Replace("&sp", " ");

                    strErr = null;
                }
                if (strErr != null)
                {
                    throw new System.Exception(strErr);
                }
            }
        }

        /// <summary>
        /// Sets the name directly, with no parsing or "&amp;sp" replacement.
        /// </summary>
        public void SetSensorNameValue(string name)
        {
            SensorName = name;
        }

    }

}
