/*
 * Polls one device at its IP address and port, turns its live readings into alarm notifications,
 * and turns its stored samples into per-sensor monthly log files. ProcessDownloadLoop runs without
 * end. Each pass it fetches device info, current readings and alarm settings, runs a per-channel
 * alarm state machine, and then downloads any stored backlog for each sensor.
 * RedownloadDownloadLoop reads a chosen time range again and then puts each sensor's download
 * position back, while FastProcessDownloadLoop catches up a backlog in back-to-back passes. All
 * three pass the raw sample block to ProcessDataDownload. It walks fixed-width records, separates
 * event codes from measurements, and advances a running timestamp by the sensor's store period.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;
using System.Net.Sockets;


namespace TViewService
{
    /// <summary>
    /// Each instance works on the one device given to its constructor. The redownload flag set by
    /// RedownloadDownloadLoop changes how ProcessDataDownload stores alarms for every method of the
    /// instance while it is set.
    /// </summary>
    class TViewDownloadThread
    {

        /// <summary>
        /// The device record the loops keep between passes. Sensor download positions are copied
        /// from its Sensors by serial number, and its ActiveDownload flag is set during a range
        /// refresh and read by the regular loop.
        /// </summary>
        TViewDBDeviceInfo device;
        /// <summary>
        /// Root of all staged files: each device gets a TV2 plus serial folder, and each sensor a
        /// Sensor plus serial folder holding monthly logs and DownloadAlarms.txt. It is evaluated
        /// once, when the class is first used, from the configured data path.
        /// </summary>
        static readonly String downloadPath = TViewServerConfigurationSys.Instance.dataPath + "\\Downloads\\";

        /// <summary>
        /// True only while RedownloadDownloadLoop runs its range. While it is set,
        /// ProcessDataDownload still writes decoded alarms to DownloadAlarms.txt but does not pass
        /// them to the alarm database.
        /// </summary>
        bool redownload;

        static readonly string[] months = { "JAN", "FEB", "MAR", "APR", "MAY", "JUN", "JUL", "AUG", "SEP", "OCT", "NOV", "DEC" };

        /// <summary>
        /// Private, so an instance can only be made with a device; every method dereferences the
        /// device field.
        /// </summary>
        private TViewDownloadThread()
        {
 
        }

        /// <summary>
        /// Stores the device record the loops work on and logs its address.
        /// </summary>
        public TViewDownloadThread(TViewDBDeviceInfo deviceInfo)
        {
            device = deviceInfo;
            // Address and port are joined with no separator here, for the log message only; the
            // loops build their own address with a colon.
            string str = deviceInfo.IPAddress + deviceInfo.IPPort.ToString();
            LogService.Instance.LogEvent(0, "Instantiating device download for {0}", str );
            
        }

        /// <summary>
        /// Each pass requests the device state, raises AC, sensor and channel alarms from what
        /// changed since the last pass, and then downloads each sensor's stored backlog. Parse
        /// failures skip straight to the next pass. Socket errors and other errors are logged, and
        /// the loop carries on after the usual sleep.
        /// </summary>
        public void ProcessDownloadLoop()
        {
            int sleepTime = 3000;
            // This is added to a port's download time to push out its next allowed download.
            // Together with the 10-second test below, a port downloads at most once per more than
            // 40 seconds of device time.
            TimeSpan offsetSpan = new TimeSpan(0, 0, 30);
            // Device-clock time since the previous reading, recomputed every pass and added to the
            // timeInState of each alarmed channel.
            TimeSpan timeSpan = new TimeSpan(0, 0, 0);
            // Holds one pause deadline per port, indexed by PortNumber minus 1, so it covers ports
            // 1 to 4. Starting at DateTime(0) lets every port download on the first pass. It is
            // local to this call, so it resets whenever the loop is started again.
            List<DateTime> paused = new List<DateTime>() { new DateTime(0), new DateTime(0), new DateTime(0), new DateTime(0) };
            // One flag per port, set until that port first reaches the alarm block. That pass puts
            // the port's channels into Initializing, so their first state comes from the device's
            // alarm code and not from a change since a previous state.
            bool[] alarmInit = { true, true, true, true };


            while (true) // loop forever
            {

                // Make sure folder exists
                string datapath = downloadPath + "TV2" + device.SerialNumber;
                // Checked every pass, so a folder removed while the loop runs is created again.
                if (!Directory.Exists(datapath))
                    Directory.CreateDirectory(datapath);
                try
                {
                    
                    #region Read current values
                    // Colon-separated address used for every request in this pass.
                    string addr = device.IPAddress + ":" + device.IPPort.ToString();
                    // The device record is requested every pass. Alarm, connection and reading
                    // state below is written to the sensors of the record returned here, while
                    // download positions are copied in from device.Sensors.
                    TViewDBDeviceInfo downloadResult = TViewTV2CommHandler.Instance.RequestDBDeviceInfo(addr);
                    
                    // Set back to the normal poll interval once the device has answered.
                    sleepTime = 3000;

                    

                    // The firmware check picks between two current-info request formats. The same
                    // check later decides whether min and max measurements are read.
                    byte[] _currentInfoHeader;
                    //device recieved 12.1
                    if (downloadResult.CheckFirmwareVersion("10.1d.07d"))
                    {
                        _currentInfoHeader = TViewTV2CommHandler.Instance.BuildCurrentInfo2Request();
                    }
                    else
                    {
                        _currentInfoHeader = TViewTV2CommHandler.Instance.BuildCurrentInfoRequest();
                    }

                    // Every request follows the same path: build the raw command, wrap it with
                    // BuildHTTPRequest, send it with SendRecieve to the same address, and hand the
                    // reply bytes to a tokenizer.
                    byte[] _currentInfoHTTPHeader = TViewTV2CommHandler.Instance.BuildHTTPRequest(_currentInfoHeader);
                     byte[] _currentInfoData = TViewTV2CommHandler.Instance.SendRecieve(addr, _currentInfoHTTPHeader);
                    

                    TViewTV2Tokenizer _currentInfoTokenizer = new TViewTV2Tokenizer(_currentInfoData);

                    TViewTV2CurrentReadings _currentReadings;
                    // If parsing fails, the pass logs, waits and goes straight to the next pass.
                    // Its alarm and download work is skipped, and the sleep at the bottom is not
                    // added on top.
                    try
                    {
                        _currentReadings = new TViewTV2CurrentReadings(_currentInfoTokenizer.Stream);

                    }
                    catch 
                    {
                        LogService.Instance.LogEvent(0, "Current Readings parse error");
                        Thread.Sleep(sleepTime);
                        continue;
                    }
                    

                    byte[] _alarmInfoHeader = TViewTV2CommHandler.Instance.BuildAlarmInfoRequest();
                    byte[] _alarmInfoHTTPHeader = TViewTV2CommHandler.Instance.BuildHTTPRequest(_alarmInfoHeader);
                    byte[] _alarmInfoData = TViewTV2CommHandler.Instance.SendRecieve(addr, _alarmInfoHTTPHeader);

                    TViewTV2Tokenizer _alarmInfoTokenizer = new TViewTV2Tokenizer(_alarmInfoData);

                    // Alarm settings supply per-port enable flags and relay durations, and
                    // per-channel limits and durations. A parse failure is handled like the one
                    // above.
                    TViewTV2AlarmSettings _alarmSettings;
                    try
                    {
                        _alarmSettings = new TViewTV2AlarmSettings(_alarmInfoTokenizer.Lines);

                    }
                    catch 
                    {
                        LogService.Instance.LogEvent(0, "Alarm settings parse error");
                        Thread.Sleep(sleepTime);
                        continue;
                    }
                    


                    // This is computed before LastConnection is overwritten. For example, a
                    // previous reading at 12:00:00 and a new one at 12:00:05 give 5 seconds.
                    timeSpan = _currentReadings.RecordTime - downloadResult.LastConnection;
                    downloadResult.LastConnection = _currentReadings.RecordTime;

                    // Only a change in the first character raises anything: 'C' notifies ACOn, 'D'
                    // notifies ACOff, and any other new value is just stored. These are
                    // notifications only, with no database record. An empty non-null string would
                    // throw here, and the general catch below would end the pass.
                    if (_currentReadings.AC != null)
                    {
                        if (downloadResult.AC != _currentReadings.AC.ToCharArray()[0])
                        {
                            if (_currentReadings.AC.ToCharArray()[0] == 'C')
                            {
                                TViewDBDeviceAlarmInstance newAlarm = new TViewDBDeviceAlarmInstance
                                {
                                    alarmType = AlarmType.ACOn,
                                    alarmTime = downloadResult.LastConnection,
                                    deviceName = device.Location,
                                    deviceSerial = device.SerialNumber,

                                };
                                TViewAlarmNotifificationService.Instance.NotifyAlarm(newAlarm);
                            }
                            else
                                if (_currentReadings.AC.ToCharArray()[0] == 'D')
                                {
                                    TViewDBDeviceAlarmInstance newAlarm = new TViewDBDeviceAlarmInstance
                                    {
                                        alarmType = AlarmType.ACOff,
                                        alarmTime = downloadResult.LastConnection,
                                        deviceName = device.Location,
                                        deviceSerial = device.SerialNumber,

                                    };
                                    TViewAlarmNotifificationService.Instance.NotifyAlarm(newAlarm);
                                }
                        }
                        downloadResult.AC = _currentReadings.AC.ToCharArray()[0];
                    }
                    else
                    {
                        // A reading with no AC field is stored as a single space.
                        downloadResult.AC = (char)' ';
                    }

                    // Battery is stored from its first character and raises no alarm; null is
                    // stored as a space.
                    if (_currentReadings.Battery != null)
                    {
                        downloadResult.Battery = _currentReadings.Battery.ToCharArray()[0];
                    }
                    else
                    {
                        downloadResult.Battery = (char)' ';
                    }

                    // Set once any sensor has downloaded data, so UpdateDevice is called at most
                    // once per pass and only when data arrived.
                    bool forceUpdate = false;
                    foreach (TViewDBSensorInfo sensor in downloadResult.Sensors)
                    {
                        int ch = 0;
                        // Ports are numbered from 1 on the device, while the per-port arrays here
                        // and in the readings and settings are indexed from 0. A PortNumber
                        // outside 1 to 4 would index past paused and alarmInit.
                        int port = sensor.PortNumber - 1;
                        bool pauseElapsed = false;

                        // This gates only this port's download; the alarm work below runs every
                        // pass. The test is true when device time is more than 10 seconds past the
                        // stored deadline, and the deadline then moves to this reading plus 30
                        // seconds. For example, a download at 12:00:00 sets the deadline to
                        // 12:00:30, so the next one is allowed only for readings after 12:00:40.
                        if (_currentReadings.RecordTime - paused[port] > TimeSpan.FromSeconds(10d))
                        {
                            pauseElapsed = true;
                            paused[port] = _currentReadings.RecordTime + offsetSpan;
                        }

                        // Alarm enable and relay duration are refreshed from the device every
                        // pass, so changes made on the device take effect on the next pass.
                        sensor.AlarmEnabled = _alarmSettings.SensorAlarmEnabled[port];
                        sensor.RelayDuration = _alarmSettings.RelayDuration[port];

                        // A change of connection status to "D" notifies a SensorDisconnect, while
                        // a reconnect raises nothing. Without a Conn field, the status is stored
                        // as a single space.
                        if (_currentReadings.Conn != null)
                        {
                            if (sensor.SensorConnectionStatus != _currentReadings.Conn[port])
                            {
                                if (_currentReadings.Conn[port] == "D")
                                {
                                    // A sensor alarm carries device and sensor identity and the
                                    // reading's time, but no channel.
                                    TViewDBSensorAlarmInstance newAlarm = new TViewDBSensorAlarmInstance
                                    {
                                        alarmType = AlarmType.SensorDisconnect,
                                        alarmTime = downloadResult.LastConnection,
                                        deviceName = device.Location,
                                        deviceSerial = device.SerialNumber,
                                        sensorName = sensor.SensorName,
                                        sensorSerial = sensor.SerialNumber,
                                        portNumber = sensor.PortNumber
                                    };
                                    
                                    TViewAlarmNotifificationService.Instance.NotifyAlarm(newAlarm);
                                }
                            }
                            // The status is stored every pass, so after a reconnect a later "D"
                            // counts as a change again.
                            sensor.SensorConnectionStatus = _currentReadings.Conn[port];
                        }
                        else
                        {
                            sensor.SensorConnectionStatus = " ";
                        }
                        
                        
                        // ch counts channels in list order and indexes the reading, alarm and
                        // settings arrays, so Channels is taken to be in the device's channel
                        // order.
                        foreach (TViewDBChannelInfo channel in sensor.Channels)
                        {
                            // The previous reading is kept before being overwritten, including
                            // NegativeInfinity left by a pass with no reading.
                            channel.OldReading = channel.LastReading;
                            if (_currentReadings.Readings[port, ch].Length > 0)
                            {
                                // Drops the final character, a unit suffix, before parsing, so
                                // "23.5C" parses as 23.5. The device writes a decimal point,
                                // whatever the machine's culture.
                                channel.LastReading = Convert.ToDouble(_currentReadings.Readings[port, ch].Substring(0, _currentReadings.Readings[port, ch].Length - 1), System.Globalization.CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                // An empty reading marks the channel unreadable. The alarm block
                                // below skips Disconnected channels, and its else branch then sets
                                // Initializing, so the channel leaves this pass as Initializing.
                                channel.LastReading = Double.NegativeInfinity;
                                channel.channelAlarmState = ChannelAlarmState.Disconnected;
                                channel.recentReadings.Clear();
                            }

                            // The device's own alarm code, first character only. The state machine
                            // reads 'L', 'H' and 'N' from it; an empty field is stored as a space,
                            // which matches none of them.
                            if (_currentReadings.Alarm[port, ch].Length > 0)
                                channel.AlarmCode = _currentReadings.Alarm[port, ch].ToCharArray()[0];
                            else
                                channel.AlarmCode = ' ';

                            
                            
                            

                            // Limits and durations are copied onto the channel, so every alarm
                            // record raised below carries the settings in force at that time.
                            channel.MinAlarm = _alarmSettings.MinLevel[port, ch];
                            channel.MaxAlarm = _alarmSettings.MaxLevel[port, ch];
                            channel.MinLevelDuration = _alarmSettings.MinLevelDuration[port, ch];
                            channel.MaxLevelDuration = _alarmSettings.MaxLevelDuration[port, ch];

                            //device recieved 12.1
                            if (downloadResult.CheckFirmwareVersion("10.1d.07d") && _currentReadings.Min[port, ch].Length > 0 && _currentReadings.Max[port, ch].Length > 0)
                            {
                                // Min and max lose their last character, like the reading above.
                                // They are read only when the firmware check passes and both
                                // strings are non-empty; otherwise the previous values stay.
                                channel.MinMeasurement = Convert.ToDouble(_currentReadings.Min[port, ch].Substring(0, _currentReadings.Min[port, ch].Length - 1), System.Globalization.CultureInfo.InvariantCulture);
                                channel.MaxMeasurement = Convert.ToDouble(_currentReadings.Max[port, ch].Substring(0, _currentReadings.Max[port, ch].Length - 1), System.Globalization.CultureInfo.InvariantCulture);
                            }
                            



                            //enable alarm

                            if (sensor.AlarmEnabled && channel.channelAlarmState != ChannelAlarmState.Disconnected)
                            {
                                // This is the server's own threshold result: above MaxAlarm is
                                // HighAlert, below MinAlarm is LowAlert, and anything else is
                                // Nominal, including a value equal to a limit. For example, with
                                // MinAlarm 2 and MaxAlarm 8, a reading of 8.1 gives HighAlert and
                                // 8.0 gives Nominal.
                                ChannelAlarmState tempCAState = ChannelAlarmState.Nominal;
                                if (channel.LastReading > channel.MaxAlarm) //no deadband available
                                    tempCAState = ChannelAlarmState.HighAlert;
                                else if (channel.LastReading < channel.MinAlarm)
                                    tempCAState = ChannelAlarmState.LowAlert;


                                // Added before the switch, so time in a state includes this pass;
                                // each transition below sets it back to zero.
                                channel.timeInState += timeSpan;

                                //none - from server init, no alarms generated
                                if (alarmInit[port])
                                {
                                    // Cleared by the first channel of the port that reaches here.
                                    // It also sets channel 1, so both channels of a two-channel
                                    // sensor start in Initializing on the same pass.
                                    alarmInit[port] = false;
                                    channel.channelAlarmState = ChannelAlarmState.Initializing;
                                    //need to set html display to unknown at init

                                    //set all channels on sensor to init
                                    if (sensor.Channels.Count > 1)
                                        sensor.Channels[1].channelAlarmState = ChannelAlarmState.Initializing;
                                }


                                // An alert becomes an alarm only once the device's alarm code
                                // agrees with the server's threshold result, and an alarm ends
                                // only when the device reports 'N'. Alerts are only notified,
                                // while alarm starts and ends are also written to the alarm
                                // database.
                                switch (channel.channelAlarmState)
                                {
                                    // Takes the device's alarm code as the starting state when it
                                    // is L, H or N, otherwise the server's threshold result, and
                                    // raises nothing.
                                    case ChannelAlarmState.Initializing:
                                        //use alarm code in init to skip directly to timing state
                                        //unknown state needed for html logic
                                        if (channel.AlarmCode == 'L')
                                            channel.channelAlarmState = ChannelAlarmState.LowAlarm;
                                        else
                                            if (channel.AlarmCode == 'H')
                                                channel.channelAlarmState = ChannelAlarmState.HighAlarm;
                                            else
                                                if (channel.AlarmCode == 'N')
                                                    channel.channelAlarmState = ChannelAlarmState.Nominal;
                                                else
                                                    channel.channelAlarmState = tempCAState;

                                        // 1e6 seconds is about 11.6 days. Unless timeInState is
                                        // reset in the meantime, it keeps the RelayDuration test
                                        // in the LowAlarm and HighAlarm cases false. So an alarm
                                        // entered straight from here ends as AlarmEnd0 or
                                        // AlarmEnd1 rather than UserEndedAlarm.
                                        channel.timeInState = TimeSpan.FromSeconds(1e6);//dummy value, doesnt matter
                                        break;

                                    // Leaving Nominal only notifies an AlertHigh or AlertLow;
                                    // nothing is written to the database until the device confirms
                                    // the alarm.
                                    case ChannelAlarmState.Nominal:

                                        if (tempCAState != ChannelAlarmState.Nominal)
                                        {
                                            // Zero starts the timing of the new alert state, which
                                            // then grows by timeSpan each pass.
                                            channel.timeInState = TimeSpan.Zero;
                                            channel.channelAlarmState = tempCAState;

                                            if (tempCAState == ChannelAlarmState.HighAlert)
                                            {
                                                // Every channel alarm record carries the device,
                                                // sensor, port and channel, the reading that
                                                // triggered it, and the limits copied above. Its
                                                // time is the reading's RecordTime.
                                                TViewDBChannelAlarmInstance newAlarm1 = new TViewDBChannelAlarmInstance
                                                {
                                                    alarmType = AlarmType.AlertHigh,
                                                    alarmTime = downloadResult.LastConnection,
                                                    deviceName = device.Location,
                                                    deviceSerial = device.SerialNumber,
                                                    sensorName = sensor.SensorName,
                                                    sensorSerial = sensor.SerialNumber,
                                                    portNumber = sensor.PortNumber,
                                                    channelNumber = ch,
                                                    channelType = channel.ChannelType,
                                                    sample = channel.LastReading,
                                                    minAlarm = channel.MinAlarm,
                                                    maxAlarm = channel.MaxAlarm,
                                                    minLevelDuration = channel.MinLevelDuration,
                                                    maxLevelDuration = channel.MaxLevelDuration,
                                                    relayDuration = sensor.RelayDuration
                                                };
                                                TViewAlarmNotifificationService.Instance.NotifyAlarm(newAlarm1);//new short alarm
                                            }
                                            else if (tempCAState == ChannelAlarmState.LowAlert)
                                            {
                                                TViewDBChannelAlarmInstance newAlarm12 = new TViewDBChannelAlarmInstance
                                                {
                                                    alarmType = AlarmType.AlertLow,
                                                    alarmTime = downloadResult.LastConnection,
                                                    deviceName = device.Location,
                                                    deviceSerial = device.SerialNumber,
                                                    sensorName = sensor.SensorName,
                                                    sensorSerial = sensor.SerialNumber,
                                                    portNumber = sensor.PortNumber,
                                                    channelNumber = ch,
                                                    channelType = channel.ChannelType,
                                                    sample = channel.LastReading,
                                                    minAlarm = channel.MinAlarm,
                                                    maxAlarm = channel.MaxAlarm,
                                                    minLevelDuration = channel.MinLevelDuration,
                                                    maxLevelDuration = channel.MaxLevelDuration,
                                                    relayDuration = sensor.RelayDuration
                                                };
                                                TViewAlarmNotifificationService.Instance.NotifyAlarm(newAlarm12);
                                            }
                                        }
                                        break;

                                    // From LowAlert, a reading still low with the device code 'L'
                                    // becomes LowAlarm. A reading still low without 'L' stays in
                                    // LowAlert while timeInState grows. A crossing to high
                                    // notifies AlertHigh, and a return into range goes quietly to
                                    // Nominal.
                                    case ChannelAlarmState.LowAlert:

                                        switch (tempCAState)
                                        {
                                            case ChannelAlarmState.LowAlert:
                                                if (channel.AlarmCode == 'L')
                                                {
                                                    channel.timeInState = TimeSpan.Zero;
                                                    channel.channelAlarmState = ChannelAlarmState.LowAlarm;

                                                    // Channel 0 starts are recorded as AlarmStart0 and
                                                    // any other channel as AlarmStart1; both are
                                                    // notified and stored in the alarm database.
                                                    if (ch == 0)
                                                    {
                                                        TViewDBChannelAlarmInstance newAlarm2 = new TViewDBChannelAlarmInstance
                                                        {
                                                            alarmType = AlarmType.AlarmStart0,
                                                            alarmTime = downloadResult.LastConnection,
                                                            deviceName = device.Location,
                                                            deviceSerial = device.SerialNumber,
                                                            sensorName = sensor.SensorName,
                                                            sensorSerial = sensor.SerialNumber,
                                                            portNumber = sensor.PortNumber,
                                                            channelNumber = ch,
                                                            channelType = channel.ChannelType,
                                                            sample = channel.LastReading,
                                                            minAlarm = channel.MinAlarm,
                                                            maxAlarm = channel.MaxAlarm,
                                                            minLevelDuration = channel.MinLevelDuration,
                                                            maxLevelDuration = channel.MaxLevelDuration,
                                                            relayDuration = sensor.RelayDuration
                                                        };
                                                        TViewAlarmNotifificationService.Instance.NotifyAlarm(newAlarm2);
                                                        TViewAlarmDatabase.Instance.AddAlarm(newAlarm2);
                                                    }
                                                    else
                                                    {
                                                        TViewDBChannelAlarmInstance newAlarm2 = new TViewDBChannelAlarmInstance
                                                        {
                                                            alarmType = AlarmType.AlarmStart1,
                                                            alarmTime = downloadResult.LastConnection,
                                                            deviceName = device.Location,
                                                            deviceSerial = device.SerialNumber,
                                                            sensorName = sensor.SensorName,
                                                            sensorSerial = sensor.SerialNumber,
                                                            portNumber = sensor.PortNumber,
                                                            channelNumber = ch,
                                                            channelType = channel.ChannelType,
                                                            sample = channel.LastReading,
                                                            minAlarm = channel.MinAlarm,
                                                            maxAlarm = channel.MaxAlarm,
                                                            minLevelDuration = channel.MinLevelDuration,
                                                            maxLevelDuration = channel.MaxLevelDuration,
                                                            relayDuration = sensor.RelayDuration
                                                        };
                                                        TViewAlarmNotifificationService.Instance.NotifyAlarm(newAlarm2);
                                                        TViewAlarmDatabase.Instance.AddAlarm(newAlarm2);
                                                    }
                                                }
                                                break;
                                            case ChannelAlarmState.HighAlert:
                                                // A crossing straight from low to high restarts the
                                                // timing and notifies an AlertHigh, with no database
                                                // record.
                                                channel.timeInState = TimeSpan.Zero;
                                                channel.channelAlarmState = tempCAState;

                                                TViewDBChannelAlarmInstance newAlarm13 = new TViewDBChannelAlarmInstance
                                                {
                                                    alarmType = AlarmType.AlertHigh,
                                                    alarmTime = downloadResult.LastConnection,
                                                    deviceName = device.Location,
                                                    deviceSerial = device.SerialNumber,
                                                    sensorName = sensor.SensorName,
                                                    sensorSerial = sensor.SerialNumber,
                                                    portNumber = sensor.PortNumber,
                                                    channelNumber = ch,
                                                    channelType = channel.ChannelType,
                                                    sample = channel.LastReading,
                                                    minAlarm = channel.MinAlarm,
                                                    maxAlarm = channel.MaxAlarm,
                                                    minLevelDuration = channel.MinLevelDuration,
                                                    maxLevelDuration = channel.MaxLevelDuration,
                                                    relayDuration = sensor.RelayDuration
                                                };
                                                TViewAlarmNotifificationService.Instance.NotifyAlarm(newAlarm13);
                                                break;
                                            
                                            // The reading came back into range before the device
                                            // confirmed an alarm, so the alert is dropped and
                                            // nothing is raised.
                                            case ChannelAlarmState.Nominal:
                                                channel.timeInState = TimeSpan.Zero;
                                                channel.channelAlarmState = tempCAState;

                                                break;
                                            default:
                                                break;

                                        }


                                        break;

                                    // Mirrors the LowAlert case, with 'H' confirming a HighAlarm.
                                    case ChannelAlarmState.HighAlert:

                                        switch (tempCAState)
                                        {
                                            case ChannelAlarmState.HighAlert:
                                                if (channel.AlarmCode == 'H')
                                                {
                                                    channel.timeInState = TimeSpan.Zero;
                                                    channel.channelAlarmState = ChannelAlarmState.HighAlarm;

                                                    if (ch == 0)
                                                    {
                                                        TViewDBChannelAlarmInstance newAlarm2 = new TViewDBChannelAlarmInstance
                                                        {
                                                            alarmType = AlarmType.AlarmStart0,
                                                            alarmTime = downloadResult.LastConnection,
                                                            deviceName = device.Location,
                                                            deviceSerial = device.SerialNumber,
                                                            sensorName = sensor.SensorName,
                                                            sensorSerial = sensor.SerialNumber,
                                                            portNumber = sensor.PortNumber,
                                                            channelNumber = ch,
                                                            channelType = channel.ChannelType,
                                                            sample = channel.LastReading,
                                                            minAlarm = channel.MinAlarm,
                                                            maxAlarm = channel.MaxAlarm,
                                                            minLevelDuration = channel.MinLevelDuration,
                                                            maxLevelDuration = channel.MaxLevelDuration,
                                                            relayDuration = sensor.RelayDuration
                                                        };
                                                        TViewAlarmNotifificationService.Instance.NotifyAlarm(newAlarm2);
                                                        TViewAlarmDatabase.Instance.AddAlarm(newAlarm2);
                                                    }
                                                    else
                                                    {
                                                        TViewDBChannelAlarmInstance newAlarm2 = new TViewDBChannelAlarmInstance
                                                        {
                                                            alarmType = AlarmType.AlarmStart1,
                                                            alarmTime = downloadResult.LastConnection,
                                                            deviceName = device.Location,
                                                            deviceSerial = device.SerialNumber,
                                                            sensorName = sensor.SensorName,
                                                            sensorSerial = sensor.SerialNumber,
                                                            portNumber = sensor.PortNumber,
                                                            channelNumber = ch,
                                                            channelType = channel.ChannelType,
                                                            sample = channel.LastReading,
                                                            minAlarm = channel.MinAlarm,
                                                            maxAlarm = channel.MaxAlarm,
                                                            minLevelDuration = channel.MinLevelDuration,
                                                            maxLevelDuration = channel.MaxLevelDuration,
                                                            relayDuration = sensor.RelayDuration
                                                        };
                                                        TViewAlarmNotifificationService.Instance.NotifyAlarm(newAlarm2);
                                                        TViewAlarmDatabase.Instance.AddAlarm(newAlarm2);
                                                    }
                                                }
                                                break;
                                            case ChannelAlarmState.LowAlert:
                                                channel.timeInState = TimeSpan.Zero;
                                                channel.channelAlarmState = tempCAState;

                                                TViewDBChannelAlarmInstance newAlarm15 = new TViewDBChannelAlarmInstance
                                                {
                                                    alarmType = AlarmType.AlertLow,
                                                    alarmTime = downloadResult.LastConnection,
                                                    deviceName = device.Location,
                                                    deviceSerial = device.SerialNumber,
                                                    sensorName = sensor.SensorName,
                                                    sensorSerial = sensor.SerialNumber,
                                                    portNumber = sensor.PortNumber,
                                                    channelNumber = ch,
                                                    channelType = channel.ChannelType,
                                                    sample = channel.LastReading,
                                                    minAlarm = channel.MinAlarm,
                                                    maxAlarm = channel.MaxAlarm,
                                                    minLevelDuration = channel.MinLevelDuration,
                                                    maxLevelDuration = channel.MaxLevelDuration,
                                                    relayDuration = sensor.RelayDuration
                                                };
                                                TViewAlarmNotifificationService.Instance.NotifyAlarm(newAlarm15);
                                                break;

                                            case ChannelAlarmState.Nominal:
                                                channel.timeInState = TimeSpan.Zero;
                                                channel.channelAlarmState = tempCAState;

                                                break;
                                            default:
                                                break;

                                        }


                                        break;

                                    // The server's own threshold result does not end an alarm. The
                                    // next state is that threshold result, so a reading still
                                    // beyond a limit goes back to an alert state rather than to
                                    // Nominal.
                                    case ChannelAlarmState.LowAlarm:
                                        if (channel.AlarmCode == 'N')
                                        {
                                            // For example, RelayDuration 120 gives an 85-second
                                            // threshold. An alarm cleared after 60 seconds is
                                            // reported as UserEndedAlarm, and one cleared after
                                            // 100 seconds as AlarmEnd0 or AlarmEnd1. A
                                            // RelayDuration of 35 or less gives a threshold of
                                            // zero or below, so a non-negative timeInState takes
                                            // the AlarmEnd branch.
                                            if (channel.timeInState < TimeSpan.FromSeconds(sensor.RelayDuration - 35))
                                            {
                                                TViewDBChannelAlarmInstance newAlarm3 = new TViewDBChannelAlarmInstance
                                                {
                                                    alarmType = AlarmType.UserEndedAlarm,
                                                    alarmTime = downloadResult.LastConnection,
                                                    deviceName = device.Location,
                                                    deviceSerial = device.SerialNumber,
                                                    sensorName = sensor.SensorName,
                                                    sensorSerial = sensor.SerialNumber,
                                                    portNumber = sensor.PortNumber,
                                                    channelNumber = ch,
                                                    channelType = channel.ChannelType,
                                                    sample = channel.LastReading,
                                                    minAlarm = channel.MinAlarm,
                                                    maxAlarm = channel.MaxAlarm,
                                                    minLevelDuration = channel.MinLevelDuration,
                                                    maxLevelDuration = channel.MaxLevelDuration,
                                                    relayDuration = sensor.RelayDuration
                                                };
                                                TViewAlarmNotifificationService.Instance.NotifyAlarm(newAlarm3);
                                                TViewAlarmDatabase.Instance.AddAlarm(newAlarm3);
                                                //without checking for this, is hard to satisfy the alrm already executed condition
                                                //if an alarm goes right to nominal this triggers a reset of the time in state
                                                //double check client for this condition
                                                channel.channelAlarmState = tempCAState;
                                                channel.timeInState = TimeSpan.Zero;
                                            }
                                            else
                                            {
                                                // End records mirror the start records: AlarmEnd0
                                                // for channel 0 and AlarmEnd1 for any other channel,
                                                // each notified and stored.
                                                if (ch == 0)
                                                {
                                                    TViewDBChannelAlarmInstance newAlarm4 = new TViewDBChannelAlarmInstance
                                                    {
                                                        alarmType = AlarmType.AlarmEnd0,
                                                        alarmTime = downloadResult.LastConnection,
                                                        deviceName = device.Location,
                                                        deviceSerial = device.SerialNumber,
                                                        sensorName = sensor.SensorName,
                                                        sensorSerial = sensor.SerialNumber,
                                                        portNumber = sensor.PortNumber,
                                                        channelNumber = ch,
                                                        channelType = channel.ChannelType,
                                                        sample = channel.LastReading,
                                                        minAlarm = channel.MinAlarm,
                                                        maxAlarm = channel.MaxAlarm,
                                                        minLevelDuration = channel.MinLevelDuration,
                                                        maxLevelDuration = channel.MaxLevelDuration,
                                                        relayDuration = sensor.RelayDuration
                                                    };
                                                    TViewAlarmNotifificationService.Instance.NotifyAlarm(newAlarm4);
                                                    TViewAlarmDatabase.Instance.AddAlarm(newAlarm4);
                                                }
                                                else
                                                {
                                                    TViewDBChannelAlarmInstance newAlarm4 = new TViewDBChannelAlarmInstance
                                                    {
                                                        alarmType = AlarmType.AlarmEnd1,
                                                        alarmTime = downloadResult.LastConnection,
                                                        deviceName = device.Location,
                                                        deviceSerial = device.SerialNumber,
                                                        sensorName = sensor.SensorName,
                                                        sensorSerial = sensor.SerialNumber,
                                                        portNumber = sensor.PortNumber,
                                                        channelNumber = ch,
                                                        channelType = channel.ChannelType,
                                                        sample = channel.LastReading,
                                                        minAlarm = channel.MinAlarm,
                                                        maxAlarm = channel.MaxAlarm,
                                                        minLevelDuration = channel.MinLevelDuration,
                                                        maxLevelDuration = channel.MaxLevelDuration,
                                                        relayDuration = sensor.RelayDuration
                                                    };
                                                    TViewAlarmNotifificationService.Instance.NotifyAlarm(newAlarm4);
                                                    TViewAlarmDatabase.Instance.AddAlarm(newAlarm4);
                                                }

                                                // The state becomes the threshold result and timing
                                                // restarts; both end paths do this.
                                                channel.channelAlarmState = tempCAState;
                                                channel.timeInState = TimeSpan.Zero;
                                            }
                                        }
                                        break;

                                    // Same as LowAlarm, except that each NotifyAlarm call here
                                    // passes true as a second argument.
                                    case ChannelAlarmState.HighAlarm:
                                        if (channel.AlarmCode == 'N')
                                        {
                                            if (channel.timeInState < TimeSpan.FromSeconds(sensor.RelayDuration - 35))
                                            {
                                                TViewDBChannelAlarmInstance newAlarm3 = new TViewDBChannelAlarmInstance
                                                {
                                                    alarmType = AlarmType.UserEndedAlarm,
                                                    alarmTime = downloadResult.LastConnection,
                                                    deviceName = device.Location,
                                                    deviceSerial = device.SerialNumber,
                                                    sensorName = sensor.SensorName,
                                                    sensorSerial = sensor.SerialNumber,
                                                    portNumber = sensor.PortNumber,
                                                    channelNumber = ch,
                                                    channelType = channel.ChannelType,
                                                    sample = channel.LastReading,
                                                    minAlarm = channel.MinAlarm,
                                                    maxAlarm = channel.MaxAlarm,
                                                    minLevelDuration = channel.MinLevelDuration,
                                                    maxLevelDuration = channel.MaxLevelDuration,
                                                    relayDuration = sensor.RelayDuration
                                                };
                                                TViewAlarmNotifificationService.Instance.NotifyAlarm(newAlarm3, true);
                                                TViewAlarmDatabase.Instance.AddAlarm(newAlarm3);
                                                //without checking for this, is hard to satisfy the alrm already executed condition
                                                //if an alarm goes right to nominal this triggers a reset of the time in state
                                                //double check client for this condition
                                                channel.channelAlarmState = tempCAState;
                                                channel.timeInState = TimeSpan.Zero;
                                            }
                                            else
                                            {
                                                if (ch == 0)
                                                {
                                                    TViewDBChannelAlarmInstance newAlarm4 = new TViewDBChannelAlarmInstance
                                                    {
                                                        alarmType = AlarmType.AlarmEnd0,
                                                        alarmTime = downloadResult.LastConnection,
                                                        deviceName = device.Location,
                                                        deviceSerial = device.SerialNumber,
                                                        sensorName = sensor.SensorName,
                                                        sensorSerial = sensor.SerialNumber,
                                                        portNumber = sensor.PortNumber,
                                                        channelNumber = ch,
                                                        channelType = channel.ChannelType,
                                                        sample = channel.LastReading,
                                                        minAlarm = channel.MinAlarm,
                                                        maxAlarm = channel.MaxAlarm,
                                                        minLevelDuration = channel.MinLevelDuration,
                                                        maxLevelDuration = channel.MaxLevelDuration,
                                                        relayDuration = sensor.RelayDuration
                                                    };
                                                    TViewAlarmNotifificationService.Instance.NotifyAlarm(newAlarm4, true);
                                                    TViewAlarmDatabase.Instance.AddAlarm(newAlarm4);
                                                }
                                                else
                                                {
                                                    TViewDBChannelAlarmInstance newAlarm4 = new TViewDBChannelAlarmInstance
                                                    {
                                                        alarmType = AlarmType.AlarmEnd1,
                                                        alarmTime = downloadResult.LastConnection,
                                                        deviceName = device.Location,
                                                        deviceSerial = device.SerialNumber,
                                                        sensorName = sensor.SensorName,
                                                        sensorSerial = sensor.SerialNumber,
                                                        portNumber = sensor.PortNumber,
                                                        channelNumber = ch,
                                                        channelType = channel.ChannelType,
                                                        sample = channel.LastReading,
                                                        minAlarm = channel.MinAlarm,
                                                        maxAlarm = channel.MaxAlarm,
                                                        minLevelDuration = channel.MinLevelDuration,
                                                        maxLevelDuration = channel.MaxLevelDuration,
                                                        relayDuration = sensor.RelayDuration
                                                    };
                                                    TViewAlarmNotifificationService.Instance.NotifyAlarm(newAlarm4, true);
                                                    TViewAlarmDatabase.Instance.AddAlarm(newAlarm4);
                                                }

                                                channel.channelAlarmState = tempCAState;
                                                channel.timeInState = TimeSpan.Zero;
                                            }
                                        }
                                        break;

                                    // Disconnected cannot reach here because the enclosing test
                                    // excludes it; a channel in any state not handled above is
                                    // left as it is.
                                    default:
                                        break;
                                };
                            }
                            else
                            {
                                // A channel with alarms off or no reading is kept in Initializing,
                                // so once alarms are enabled it starts again from the device's
                                // alarm code.
                                channel.channelAlarmState = ChannelAlarmState.Initializing;
                            }
                            // With more than 15 samples waiting, the channel's tracking is reset:
                            // recent readings are cleared, the state goes to Initializing unless
                            // Disconnected, time is zeroed, and the five-minute extremes are set
                            // to -999. The count uses the LastDownload this sensor holds before
                            // the copy from device.Sensors below. The reset is skipped while
                            // device.ActiveDownload is set by a range refresh.
                            if (SamplesToGet(sensor) > 15 && !device.ActiveDownload)  //device not downloading:: additional check for series download
                            {
                                channel.recentReadings.Clear();
                                if (channel.channelAlarmState != ChannelAlarmState.Disconnected)
                                    channel.channelAlarmState = ChannelAlarmState.Initializing;
                                channel.timeInState = TimeSpan.Zero;
                                channel.FiveMinMax = -999d;     //outside of normal range
                                channel.FiveMinMin = -999d;    //outside of normal range
                            }

                            ch++;
                        }


                        //handle file staging
                        string sensorpath = datapath + "\\Sensor" + sensor.SerialNumber;

                        // The sensor folder must exist before ProcessDataDownload writes its month
                        // files and DownloadAlarms.txt into it.
                        if (!Directory.Exists(sensorpath))
                        {
                            Directory.CreateDirectory(sensorpath);
                        }

                        // The download position is taken from the device record kept between
                        // passes, matched by serial number. A sensor with no match keeps the
                        // LastDownload it already had.
                        foreach (TViewDBSensorInfo first_sensor in device.Sensors)
                        {
                            //check for a new start, but only if its been somewhat stable
                            if ((sensor.SerialNumber == first_sensor.SerialNumber))
                            {
                                //use last download from first pass
                                sensor.LastDownload = first_sensor.LastDownload;
                                break;
                            }
                        }


                        // SamplesToGet returns either 0 or a count from 4 to 5000. More than 5
                        // marks the block as an active stream, which lets ProcessDataDownload
                        // store decoded alarms in the database while no refresh is running.
                        int updateSamples = SamplesToGet(sensor);
                        bool activeStream = false;
                        
                            if (updateSamples > 5)
                            activeStream = true;

                        // Downloads only when this port's pause has elapsed and the record just
                        // requested is not marked ActiveDownload. This test reads
                        // downloadResult.ActiveDownload, while the reset above reads
                        // device.ActiveDownload.
                        if (updateSamples > 0 && pauseElapsed && !downloadResult.ActiveDownload)
                        {
                            
                            
                                try
                                {
                                    // The request names the port, the time of the next sample
                                    // wanted and the count. ProcessDataDownload stamps the
                                    // returned records starting from that same LastDownload.
                                    byte[] _downloadRequestHeader = TViewTV2CommHandler.Instance.BuildDownloadRequest(sensor.PortNumber, sensor.LastDownload, updateSamples);
                                    byte[] _downloadRequestHTTPHeader = TViewTV2CommHandler.Instance.BuildHTTPRequest(_downloadRequestHeader);
                                    byte[] _downloadRequestData = TViewTV2CommHandler.Instance.SendRecieve(addr, _downloadRequestHTTPHeader);
                                    string resp = System.Text.Encoding.UTF8.GetString(_downloadRequestData, 0, _downloadRequestData.Length);

                                    TViewTV2Tokenizer _downloadRequestTokenizer = new TViewTV2Tokenizer(_downloadRequestData);


                                    // Decodes and stages the block, and moves sensor.LastDownload
                                    // forward when any sample records came back.
                                    ProcessDataDownload(_downloadRequestTokenizer.Block, sensor, activeStream);
                                    forceUpdate = true;
                                }
                                catch (Exception e)
                                {
                                    // Download errors go to the outer catches, so one failing
                                    // sensor ends the rest of this pass, including the database
                                    // update.
                                    throw e;
                                }

                        }

                        
                    }
                    //write database
                    if (forceUpdate)
                        TViewDeviceDatabase.Instance.UpdateDevice(device.SerialNumber, false);
            #endregion
                }
                catch (System.Net.Sockets.SocketException)
                {
                    // Socket errors are logged, and the loop retries after the normal interval.
                    LogService.Instance.LogEvent(0, "SocketException in ProcessDownloadLoop");
                    sleepTime = 3000;
                    
                }
                catch (ThreadAbortException)
                {
                    // The runtime raises ThreadAbortException again at the end of this catch
                    // unless Thread.ResetAbort is called, so after logging the loop ends.
                    string str = device.IPAddress + device.IPPort.ToString();
                    LogService.Instance.LogEvent(0, "Device: {0} download shutdown requested", str);
                }
                catch (Exception ex)
                {
                    // Any other error is logged with its stack trace and the loop continues after
                    // the sleep, including an empty AC or Battery string or an unparsable number.
                    LogService.Instance.LogEvent(0, "ProcessLoop: " + ex.ToString());
                }
               
                // Every pass reaches this sleep, except a parse failure that continues early or a
                // thread abort.
                Thread.Sleep(sleepTime);
            }
        }

        /// <summary>
        /// Reads stored samples again from startTime to endTime for every sensor whose storage
        /// reaches into that range, then restores each sensor's regular position. For its duration
        /// it sets device.ActiveDownload, which skips the channel reset in ProcessDownloadLoop, and
        /// sets redownload, which keeps decoded alarms out of the database.
        /// </summary>
        public void RedownloadDownloadLoop(DateTime startTime, DateTime endTime)
        {
            // No pause between passes; each pass requests up to 5000 samples per sensor.
            int sleepTime = 0;
            redownload = true;
            string addr = device.IPAddress + ":" + device.IPPort.ToString();
            LogService.Instance.LogEvent(0, "Request device information: {0}", addr);
            device.ActiveDownload = true;

            string datapath = downloadPath + "TV2" + device.SerialNumber;
            Dictionary<string, DateTime> realStarts = new Dictionary<string, DateTime>();
            // The refresh stops at these times, which the regular loop's device reads leave alone.
            Dictionary<string, DateTime> stops = new Dictionary<string, DateTime>();
            // Saves each sensor's regular position before the refresh, for use by resumeRegular.
            // ToDictionary throws if two sensors share a serial number.
            Dictionary<string, DateTime> resume = device.Sensors.ToDictionary(s => s.SerialNumber, s => s.LastDownload);


            //set up variables for download
            foreach (TViewDBSensorInfo sensor in device.Sensors)
            {
                // Removes the month log for startTime's month before the range is read again. Its
                // name uses the same MMM-yyyy format the decoder builds, and File.Delete raises no
                // error when the file is absent.
                File.Delete(datapath + "\\Sensor" + sensor.SerialNumber + "/" + startTime.ToString("MMM-yyyy") + " log.txt");
                // Sensors whose first stored sample is after endTime take no part. They get no
                // realStarts or stops entry, and the loop below skips them by the same test.
                if (sensor.FirstStored <= endTime)
                {
                    // Storage begins inside the range, so this sensor's refresh starts at
                    // FirstStored.
                    if (sensor.FirstStored > startTime)
                    {
                        sensor.LastDownload = sensor.FirstStored;
                        realStarts.Add(sensor.SerialNumber, sensor.FirstStored);
                        
                        // offset is the minutes from startTime to the first stored sample, modulo
                        // the store period in whole minutes, and it shifts the stop past endTime
                        // by that amount. For example, FirstStored 12 minutes after startTime with
                        // StorePeriod 300 s gives storePeriod 5 and offset 2, so the stop is
                        // endTime plus 2 minutes when LastStored is later than endTime.
                        TimeSpan range = sensor.LastDownload - startTime;
                        // StorePeriod is in seconds. Periods under a minute divide to 0 and are
                        // raised to 1, which makes offset 0.
                        int storePeriod = Math.Max(1, sensor.StorePeriod / 60);
                        int offset = (int)range.TotalMinutes % storePeriod;
                        

                        stops[sensor.SerialNumber] = sensor.LastStored > endTime ? endTime.AddMinutes(offset) : sensor.LastStored;

                    }
                    
                   
                    else
                    {
                        //round down loaded date, find offset
                        TimeSpan range = sensor.LastDownload - startTime;
                        int storePeriod = Math.Max(1, sensor.StorePeriod / 60);
                        int offset = (int)range.TotalMinutes % storePeriod;
                        // The start is startTime plus the store period minus offset, measured
                        // against the sensor's current LastDownload. For example, StorePeriod 300
                        // s and a LastDownload 127 minutes after startTime give offset 2 and a
                        // start 3 minutes after startTime. A LastDownload 7 minutes before
                        // startTime gives offset -2, since C# remainders keep the dividend's sign,
                        // and a start 7 minutes after startTime.
                        if (storePeriod != 1)
                            sensor.LastDownload = startTime.AddMinutes(storePeriod - offset);
                        else
                            sensor.LastDownload = startTime;
                        



                        //round down loaded date, update offset
                        
                        realStarts.Add(sensor.SerialNumber, sensor.LastDownload);
                       
                       
                        // Same stop rule as above: endTime shifted by offset, or LastStored when
                        // storage ends at or before endTime.
                        stops[sensor.SerialNumber] = sensor.LastStored > endTime ? endTime.AddMinutes(offset) : sensor.LastStored;
                    }
                }
                
            }

            // Afterwards each sensor goes on from where its regular download had got to, unless
            // the refresh ran from before that point past it.
            Dictionary<string, DateTime> refreshStarts = new Dictionary<string, DateTime>(realStarts);
            // Runs when the refresh finishes or fails. For example, with a regular position of
            // 12:00, a refresh from 10:00 that reached 13:00 keeps 13:00. A refresh from 10:00
            // that stopped at 11:00, or one that started at 12:30, puts the sensor back to 12:00.
            Action resumeRegular = () =>
            {
                foreach (TViewDBSensorInfo sensor in device.Sensors)
                {
                    DateTime regular, refreshStart;
                    // Sensors with no saved position, added after the snapshot, are left alone.
                    if (!resume.TryGetValue(sensor.SerialNumber, out regular))
                        continue;
                    if (!refreshStarts.TryGetValue(sensor.SerialNumber, out refreshStart) || refreshStart > regular || sensor.LastDownload < regular)
                        sensor.LastDownload = regular;
                }
            };



            // Each pass downloads the next block for every sensor in range and recomputes progress
            // from scratch. It ends when the summed samples done reach the summed total.
            while (true)
            {
                int totalSamples = 0;
                int sampleTraget = 0;
                // Make sure folder exists
                if (!Directory.Exists(datapath))
                    Directory.CreateDirectory(datapath);
                try
                {
                    foreach (TViewDBSensorInfo sensor in device.Sensors)
                    {
                        if (sensor.FirstStored <= endTime)//if more than start, dont do anything
                        {
                            string sensorpath = datapath + "\\Sensor" + sensor.SerialNumber;
                            if (!Directory.Exists(sensorpath))
                                Directory.CreateDirectory(sensorpath);

                            // Counts the whole samples left from the sensor's current LastDownload
                            // to its stop, capped at 5000. For example, 3599 seconds left at
                            // StorePeriod 300 gives 11. Zero or negative requests nothing for this
                            // sensor this pass.
                            TimeSpan timeToStore = stops[sensor.SerialNumber] - sensor.LastDownload;
                            int updateSamples = (int)timeToStore.TotalSeconds / sensor.StorePeriod;
                            if (updateSamples > 5000)
                                updateSamples = 5000;
                            
                            if (updateSamples > 0)
                            {
                                // The request starts at realStarts, while the decoder stamps
                                // records from sensor.LastDownload. When the block holds samples,
                                // both end at the time ProcessDataDownload returns.
                                byte[] _downloadRequestHeader = TViewTV2CommHandler.Instance.BuildDownloadRequest(sensor.PortNumber, realStarts[sensor.SerialNumber], updateSamples);
                                byte[] _downloadRequestHTTPHeader = TViewTV2CommHandler.Instance.BuildHTTPRequest(_downloadRequestHeader);
                                byte[] _downloadRequestData = TViewTV2CommHandler.Instance.SendRecieve(addr, _downloadRequestHTTPHeader);

                                TViewTV2Tokenizer _downloadRequestTokenizer = new TViewTV2Tokenizer(_downloadRequestData);

                                // activeDownload is passed as true, but redownload keeps these
                                // alarms out of the alarm database; they still go to
                                // DownloadAlarms.txt.
                                realStarts[sensor.SerialNumber] = ProcessDataDownload(_downloadRequestTokenizer.Block, sensor, true);
                                
                            }

                            //sample calcs, from the sensor's own first sample of the range, so that
                            // both counts fall on its sample grid
                            TimeSpan totalTime = stops[sensor.SerialNumber].Subtract(refreshStarts[sensor.SerialNumber]);
                            TimeSpan timeDone = realStarts[sensor.SerialNumber].Subtract(refreshStarts[sensor.SerialNumber]);

                            // Progress is the sum, over all sensors, of samples done against
                            // samples in the range. The loop ends once they are reached.
                            totalSamples += (int)totalTime.TotalSeconds / sensor.StorePeriod;
                            sampleTraget += (int)timeDone.TotalSeconds / sensor.StorePeriod;
                        }


                    }
                    // For example, one sensor with StorePeriod 300 s and a stop three hours after
                    // its refresh start has 36 samples in total. Once a pass returns a time three
                    // hours after the start, 36 are done and the loop ends.
                    if (totalSamples - sampleTraget <= 0)
                    {
                        // Positions are restored before ActiveDownload and redownload are cleared.
                        resumeRegular();
                        device.ActiveDownload = false;
                        redownload = false;
                        break;
                    }
                }
                catch (ThreadAbortException)
                {
                    // Logged; the runtime then raises the abort again, which leaves the loop.
                    string str = device.IPAddress + device.IPPort.ToString();
                    LogService.Instance.LogEvent(0, "Device: {0} download shutdown requested", str);
                }
                catch (Exception ex)
                {
                    // Any other error restores the regular positions and is rethrown to the
                    // caller.
                    resumeRegular();
                    throw ex;
                }
                

                // With sleepTime 0, this only gives up the rest of the thread's time slice.
                Thread.Sleep(sleepTime);
            }
        }



        /// <summary>
        /// Downloads backlog in back-to-back passes, calling UpdateDevice after every pass, until
        /// fewer than 500 samples remain across all sensors.
        /// </summary>
        public void FastProcessDownloadLoop()
        {
            int sleepTime = 0;

            string addr = device.IPAddress + ":" + device.IPPort.ToString();
            LogService.Instance.LogEvent(0, "Request device information: {0}", addr);
            // Device info is requested once. Location, AlertEmails and LastConnection are then
            // taken from the device record instead of the device's reply.
            TViewDBDeviceInfo downloadResult = TViewTV2CommHandler.Instance.RequestDBDeviceInfo(addr);

            downloadResult.Location = device.Location;
            downloadResult.AlertEmails = device.AlertEmails;
            downloadResult.LastConnection = device.LastConnection;
            
            string datapath = downloadPath + "TV2" + device.SerialNumber;

            while (true)
            {
                int totalSamples = 0;
                int sampleTraget = 0;

                // Make sure folder exists
                if (!Directory.Exists(datapath))
                    Directory.CreateDirectory(datapath);
                try
                {
                    foreach (TViewDBSensorInfo sensor in downloadResult.Sensors)
                    {
                        string sensorpath = datapath + "\\Sensor" + sensor.SerialNumber;
                        if (!Directory.Exists(sensorpath))
                            Directory.CreateDirectory(sensorpath);
                        // Each pass takes the position from device.Sensors by serial number, as
                        // ProcessDownloadLoop does.
                        foreach (TViewDBSensorInfo first_sensor in device.Sensors)
                        {
                            if (sensor.SerialNumber == first_sensor.SerialNumber)
                            {
                                sensor.LastDownload = first_sensor.LastDownload;
                                break;
                            }
                        }

                        // Up to 5000 samples per pass; a backlog of 3 or fewer requests nothing.
                        int updateSamples = SamplesToGet(sensor);


                        if (updateSamples > 0)
                        {
                            byte[] _downloadRequestHeader = TViewTV2CommHandler.Instance.BuildDownloadRequest(sensor.PortNumber, sensor.LastDownload, updateSamples);
                            byte[] _downloadRequestHTTPHeader = TViewTV2CommHandler.Instance.BuildHTTPRequest(_downloadRequestHeader);
                            byte[] _downloadRequestData = TViewTV2CommHandler.Instance.SendRecieve(addr, _downloadRequestHTTPHeader);

                            TViewTV2Tokenizer _downloadRequestTokenizer = new TViewTV2Tokenizer(_downloadRequestData);
                            // Decoded alarms reach the database only when the ActiveDownload value
                            // the device reported is true and redownload is clear.
                            ProcessDataDownload(_downloadRequestTokenizer.Block, sensor, downloadResult.ActiveDownload);
                        }
                        // Progress spans the sensor's whole stored range, from FirstStored to
                        // LastStored, with LastDownload as the point reached.
                        TimeSpan totalTime = sensor.LastStored.Subtract(sensor.FirstStored);
                        TimeSpan timeDone = sensor.LastDownload.Subtract(sensor.FirstStored);

                        totalSamples += (int)totalTime.TotalSeconds / sensor.StorePeriod;
                        sampleTraget += (int)timeDone.TotalSeconds / sensor.StorePeriod;
                    }
                    // UpdateDevice is called on every pass, whether or not any data came back.
                    TViewDeviceDatabase.Instance.UpdateDevice(device.SerialNumber, true);
                    // For example, StorePeriod 60 and ten days stored give 14400 samples. Summed
                    // over all sensors, the loop stops once LastDownload is within 500 samples of
                    // LastStored, about 8 hours 20 minutes.
                    if (totalSamples - sampleTraget < 500)
                    {
                        // Cleared only on the record requested above, not on the device field.
                        downloadResult.ActiveDownload = false;
                        break;
                    }
                }
                catch (ThreadAbortException)
                {
                    string str = device.IPAddress + device.IPPort.ToString();
                    LogService.Instance.LogEvent(0, "Device: {0} download shutdown requested", str);
                }
                catch (Exception ex)
                {

                    // Other errors leave the loop and reach the caller; a thread abort is logged
                    // and raised again by the runtime.
                    throw ex;
                }
                

                Thread.Sleep(sleepTime);
            }
        }

        /// <summary>
        /// Counts the whole samples from LastDownload to LastStored, caps them at 5000, and returns
        /// 0 for 3 or fewer, negatives included. For example, two hours at StorePeriod 600 s gives
        /// 12, while 30 minutes gives 3 and so returns 0. A StorePeriod of 0 raises
        /// DivideByZeroException, since the division is on integers.
        /// </summary>
        int SamplesToGet(TViewDBSensorInfo sensor)
        {
            DateTime stopTime = sensor.LastStored;
            DateTime startTime = sensor.LastDownload;

            TimeSpan range = stopTime.Subtract(startTime);

            int samples = (int)range.TotalSeconds / sensor.StorePeriod;
            if (samples > 5000)
                return 5000;
            if (samples > 3)
                    return samples;

            return 0;
        }

        /// <summary>
        /// Same count as SamplesToGet, but from a start time the caller gives and capped at 1000
        /// instead of 5000.
        /// </summary>
        int SamplesToGetAsync(TViewDBSensorInfo sensor, DateTime lastDownload)
        {
            DateTime stopTime = sensor.LastStored;
            DateTime startTime = lastDownload;

            TimeSpan range = stopTime.Subtract(startTime);

            int samples = (int)range.TotalSeconds / sensor.StorePeriod;
            if (samples > 1000)
                return 1000;
            if (samples > 3)
                    return samples;

            return 0;
        }

        //previous lastDownload
        DateTime ProcessDataDownload(Byte[] download, TViewDBSensorInfo sensor, bool activeDownload = false)
        {
            // Decodes a block of fixed-width records into samples, missing-sample markers and
            // event alarms, stamped from sensor.LastDownload forward by StorePeriod. Samples go to
            // month logs and alarms to DownloadAlarms.txt, and also to the alarm database when
            // activeDownload is true and no refresh is running. It returns the time the next
            // record would carry, and stores that as LastDownload when any sample or marker was
            // decoded.
            List<TViewDataElement> downloadData = new List<TViewDataElement>();

            List<TViewDataElement> downloadAlarms = new List<TViewDataElement>();

            int bits = 0;
            bool signedValues = false;
            int channels = 0;

            // Last decoded value of each channel, kept across records for the sample field of
            // event alarms; 0 until one has been decoded.
            double ch0 = 0;
            double ch1 = 0;

            // Channel types are fixed before decoding. Channel 1's type is set only for exactly
            // two channels and is otherwise UNKNOWN. A sensor with no channels fails on
            // Channels[0].
            TViewDeviceChannelType ch0Type = sensor.Channels[0].ChannelType;
            TViewDeviceChannelType ch1Type = TViewDeviceChannelType.UNKNOWN;

            if (sensor.Channels.Count == 2)
                ch1Type = sensor.Channels[1].ChannelType;

            // Record width is the sum of the channel bit widths; for example, two 16-bit channels
            // give 32 bits, or 4 bytes per record. A sensor with no 16-bit signed channel is
            // rejected before any byte is read.
            foreach (TViewDBChannelInfo channel in sensor.Channels)
            {
                bits += channel.Bits;
                if (channel.Bits == 16 && channel.Signed == true)
                    signedValues = true;
                channels++;
            }

            if (signedValues == false)
                throw new Exception("At least 1 channel must be 16 bit signed!");

            bits = bits / 8; //bytes now

            Byte[] _sample;
            _sample = new Byte[bits];

            // newTimeSample stops the end-of-record time step for a record that holds an event or
            // missing code. newTimeSampleFlag marks that a missing sample has already advanced the
            // time.
            int sampVal = 0;
            int dataPointer = 0;
            double bridgeSample;
            int cycle = 0;
            uint checksum = 0;
            // Counts every record read, events included; it is logged below as the sample count.
            int missingSampCount = 0;
            bool newTimeSample = false;
            bool newTimeSampleFlag = false;

            // Running timestamp of the next record, starting at the sensor's download position.
            DateTime currentTime = sensor.LastDownload;
            
            bool notAtEOF = true;
            while (notAtEOF)
            {
                cycle = 0;
                // Reading stops once at most bits plus 3 bytes remain past the pointer, so the
                // block's tail is left unread. For example, with 4-byte records in a 43-byte
                // block, records start at 0 through 32 and reading stops at 36.
                if (dataPointer >= download.Length - (3 + bits)) //3rd case uneven data - crc bytes
                    notAtEOF = false;
                else
                {
                    // Copies one record; each channel's bytes are then read from _sample in
                    // channel order.
                    Array.ConstrainedCopy(download, dataPointer, _sample, 0, bits);
                    dataPointer += bits;

                    // checksumOffset is the byte position within the record, advanced as each
                    // channel's bytes are read. shortCycle is reset for every record.
                    int checksumOffset = 0;
                    bool shortCycle = false;
                    foreach (TViewDBChannelInfo ch in sensor.Channels)
                    {
                        // An earlier channel of this record held an event or missing code, so this
                        // channel's bytes are not decoded.
                        if (shortCycle == true)
                        {
                            shortCycle = false;
                            newTimeSample = true;
                            if (newTimeSampleFlag == true && cycle == 0)
                            {
                                currentTime = currentTime.AddSeconds(sensor.StorePeriod);
                                newTimeSampleFlag = false;
                            }   
                        }
                        else
                        {
                            sampVal = 0;
                            // Bytes are combined most significant first; for example, 0x01 then
                            // 0x2C give 300.
                            for (int i = 0; i < ch.Bits / 8; i++)
                            {
                                sampVal = sampVal * 256;   //shift left 8 bits
                                checksum += (uint)_sample[checksumOffset];
                                sampVal += Convert.ToInt32(_sample[checksumOffset++]);
                            }
                            //if the channel is signed and upper bit is set (width data)
                            if (ch.Signed && ((sampVal & (1 << (ch.Bits - 1))) != 0))
                            {
                                // Applies two's complement at the channel's width. For example,
                                // 16-bit bytes 0x80, 0x02 give 32770, which becomes 32770 - 65536
                                // = -32766.
                                sampVal = -(1 << ch.Bits) + sampVal;
                            }

                            //if the sample is an -32767 code -32765 code, dont generate missing sample.
                            //these codes are assocaiated with 9998, otherwise channel missing for alarms
                            if (sampVal > -32767 && sampVal < -32743)
                            {
                                
                                // Specific codes in this range become event records at the current
                                // time. -32766 and -32765 start channel 0 and 1 alarms, -32764 and
                                // -32763 end them, -32762 is a sensor disconnect, -32761 a review,
                                // and -32760 and -32759 are AC off and on. Each sets shortCycle,
                                // and all but -32761 set newTimeSample, so the record takes no
                                // time step.
                                if (sampVal == -32766)
                                {
                                    shortCycle = true;
                                    newTimeSample = true;

                                    // The alarm's sample is the last decoded channel 0 value,
                                    // which may come from an earlier record. Its limits and
                                    // durations come from the channel whose bytes held the code.
                                    TViewDBChannelAlarmInstance newAlarm1 = new TViewDBChannelAlarmInstance
                                    {
                                        alarmType = AlarmType.AlarmStart0,
                                        alarmTime = currentTime,
                                        fromDownload = true,
                                        deviceName = device.Location,
                                        deviceSerial = device.SerialNumber,
                                        sensorName = sensor.SensorName,
                                        sensorSerial = sensor.SerialNumber,
                                        portNumber = sensor.PortNumber,
                                        channelType = ch0Type,
                                        channelNumber = 0,
                                        sample = ch0,
                                        minAlarm = ch.MinAlarm,
                                        maxAlarm = ch.MaxAlarm,
                                        minLevelDuration = ch.MinLevelDuration,
                                        maxLevelDuration = ch.MaxLevelDuration,
                                        relayDuration = sensor.RelayDuration
                                    };
                                    downloadAlarms.Add((TViewDataElement)newAlarm1);
                                    // Alarm starts, disconnects and reviews are also pushed to the
                                    // sensor's alert list; alarm ends and AC events are only
                                    // recorded.
                                    sensor.PushAlert("Channel 0: " + downloadAlarms[downloadAlarms.Count - 1].ToString());
                                }
                                //-32765 and -32764
                                if (sampVal == -32765)
                                {
                                    shortCycle = true;
                                    newTimeSample = true;

                                    TViewDBChannelAlarmInstance newAlarm1 = new TViewDBChannelAlarmInstance
                                    {
                                        alarmType = AlarmType.AlarmStart1,
                                        alarmTime = currentTime,
                                        fromDownload = true,
                                        deviceName = device.Location,
                                        deviceSerial = device.SerialNumber,
                                        sensorName = sensor.SensorName,
                                        sensorSerial = sensor.SerialNumber,
                                        portNumber = sensor.PortNumber,
                                        channelType = ch1Type,
                                        channelNumber = 1,
                                        sample = ch1,
                                        minAlarm = ch.MinAlarm,
                                        maxAlarm = ch.MaxAlarm,
                                        minLevelDuration = ch.MinLevelDuration,
                                        maxLevelDuration = ch.MaxLevelDuration,
                                        relayDuration = sensor.RelayDuration
                                    };
                                    downloadAlarms.Add((TViewDataElement)newAlarm1);
                                    sensor.PushAlert("Channel 1: " + downloadAlarms[downloadAlarms.Count - 1].ToString());
                                }
                                if (sampVal == -32764)
                                {

                                    shortCycle = true;
                                    newTimeSample = true;

                                    TViewDBChannelAlarmInstance newAlarm1 = new TViewDBChannelAlarmInstance
                                    {
                                        alarmType = AlarmType.AlarmEnd0,
                                        alarmTime = currentTime,
                                        fromDownload = true,
                                        deviceName = device.Location,
                                        deviceSerial = device.SerialNumber,
                                        sensorName = sensor.SensorName,
                                        sensorSerial = sensor.SerialNumber,
                                        portNumber = sensor.PortNumber,
                                        channelType = ch0Type,
                                        channelNumber = 0,
                                        sample = ch0,
                                        minAlarm = ch.MinAlarm,
                                        maxAlarm = ch.MaxAlarm,
                                        minLevelDuration = ch.MinLevelDuration,
                                        maxLevelDuration = ch.MaxLevelDuration,
                                        relayDuration = sensor.RelayDuration
                                    };
                                    downloadAlarms.Add((TViewDataElement)newAlarm1);
                                }
                                if (sampVal == -32763)
                                {
                                    shortCycle = true;
                                    newTimeSample = true;

                                    TViewDBChannelAlarmInstance newAlarm1 = new TViewDBChannelAlarmInstance
                                    {
                                        alarmType = AlarmType.AlarmEnd1,
                                        alarmTime = currentTime,
                                        fromDownload = true,
                                        deviceName = device.Location,
                                        deviceSerial = device.SerialNumber,
                                        sensorName = sensor.SensorName,
                                        sensorSerial = sensor.SerialNumber,
                                        portNumber = sensor.PortNumber,
                                        channelType = ch1Type,
                                        channelNumber = 1,
                                        sample = ch1,
                                        minAlarm = ch.MinAlarm,
                                        maxAlarm = ch.MaxAlarm,
                                        minLevelDuration = ch.MinLevelDuration,
                                        maxLevelDuration = ch.MaxLevelDuration,
                                        relayDuration = sensor.RelayDuration
                                    };
                                    downloadAlarms.Add((TViewDataElement)newAlarm1);
                                }
                                if (sampVal == -32762)
                                {
                                    shortCycle = true;
                                    newTimeSample = true;

                                    TViewDBSensorAlarmInstance newAlarm1 = new TViewDBSensorAlarmInstance
                                    {
                                        alarmType = AlarmType.SensorDisconnect,
                                        alarmTime = currentTime,
                                        fromDownload = true,
                                        deviceName = device.Location,
                                        deviceSerial = device.SerialNumber,
                                        sensorName = sensor.SensorName,
                                        sensorSerial = sensor.SerialNumber,
                                        portNumber = sensor.PortNumber

                                    };
                                    downloadAlarms.Add((TViewDataElement)newAlarm1);
                                    sensor.PushAlert(downloadAlarms[downloadAlarms.Count - 1].ToString());
                                }
                                // -32761 does not set newTimeSample. On a two-channel sensor, the
                                // skipped second channel sets it, while on a one-channel sensor
                                // the record still steps the time.
                                if (sampVal == -32761)
                                {
                                    shortCycle = true;
                                    TViewDBDeviceAlarmInstance newAlarm1 = new TViewDBDeviceAlarmInstance
                                    {
                                        alarmType = AlarmType.LastReview,
                                        alarmTime = currentTime,
                                        fromDownload = true,
                                        deviceName = device.Location,
                                        deviceSerial = device.SerialNumber,
                                    };
                                    downloadAlarms.Add((TViewDataElement)newAlarm1);
                                    sensor.PushAlert("Review: " + downloadAlarms[downloadAlarms.Count - 1].ToString());
                                }
                                if (sampVal == -32760)
                                {
                                    shortCycle = true;
                                    newTimeSample = true;

                                    TViewDBDeviceAlarmInstance newAlarm1 = new TViewDBDeviceAlarmInstance
                                    {
                                        alarmType = AlarmType.ACOff,
                                        alarmTime = currentTime,
                                        fromDownload = true,
                                        deviceName = device.Location,
                                        deviceSerial = device.SerialNumber,
                                    };
                                    downloadAlarms.Add((TViewDataElement)newAlarm1);
                                }
                                if (sampVal == -32759)
                                {
                                    shortCycle = true;
                                    newTimeSample = true;

                                    TViewDBDeviceAlarmInstance newAlarm1 = new TViewDBDeviceAlarmInstance
                                    {
                                        alarmType = AlarmType.ACOn,
                                        alarmTime = currentTime,
                                        fromDownload = true,
                                        deviceName = device.Location,
                                        deviceSerial = device.SerialNumber,
                                    };
                                    downloadAlarms.Add((TViewDataElement)newAlarm1);
                                }
                            }
                            // Missing-sample codes are -32767 and -32759 to -32730, except where
                            // an event above has already set shortCycle. So -32759 counts only as
                            // AC on, while -32758 to -32744 fall through to here. Each adds a
                            // marker with its code at the current time and advances the time
                            // itself.
                            if (sampVal >= -32759 && sampVal <= -32730 || sampVal == -32767)
                            {
                                if (!shortCycle)
                                {
                                    shortCycle = true;
                                    
                                    newTimeSample = true;
                                    // The step is taken here, so newTimeSample skips the
                                    // end-of-record step and the record still moves time forward
                                    // exactly once.
                                    newTimeSampleFlag = true;

                                    downloadData.Add(new TViewMissingSample{ TViewTimeStamp = currentTime, SampleCode = sampVal });
                                    currentTime = currentTime.AddSeconds(sensor.StorePeriod);
                                }
                            }
                            // cycle counts every channel position, decoded or not, so it stays
                            // equal to the channel index.
                            if (shortCycle)
                            {
                                cycle++;
                            }
                            else //good sample
                            {
                                //convert to float
                                double dblSampVal = ((double)sampVal - (double)ch.MinCode) / ((double)ch.MaxCode - (double)ch.MinCode);
                                // Scales linearly from the code range to the engineering range.
                                // For example, MinCode -32000, MaxCode 32000, RangeMin -40,
                                // RangeMax 85 and a raw 0 give 0.5 and then 22.5.
                                bridgeSample = (ch.RangeMax - ch.RangeMin) * dblSampVal + ch.RangeMin;
                                //write first two columns
                                TViewDeviceChannelType tempType = TViewDeviceChannelType.UNKNOWN;
                                // The first channel position is channel 0 and any later one is
                                // channel 1; their values are kept in ch0 and ch1 for the event
                                // records.
                                if (cycle == 0)
                                {
                                    ch0 = bridgeSample;
                                    tempType = ch0Type;
                                }
                                else
                                {
                                    ch1 = bridgeSample;
                                    tempType = ch1Type;
                                }

                                // Only temperature, humidity and pressure channels produce a
                                // sample record; a channel of any other type is decoded and
                                // dropped.
                                switch (tempType)
                                {
                                    case TViewDeviceChannelType.TEMPERATURE:
                                        downloadData.Add(new TViewTempSample { TViewTimeStamp = currentTime, 
                                        Sample = bridgeSample, Channel = cycle });
                                        break;
                                    case TViewDeviceChannelType.HUMIDITY:
                                        downloadData.Add(new TViewHumiditySample { TViewTimeStamp = currentTime, 
                                        Sample = bridgeSample, Channel = cycle });
                                        break;
                                    case TViewDeviceChannelType.PRESSURE:
                                        downloadData.Add(new TViewPressureSample { TViewTimeStamp = currentTime, 
                                        Sample = bridgeSample, Channel = cycle });
                                        break;
                                }

                                cycle++;
                            }
                        }
                    }
                    //check non-missing sample does not start a new time stamp
                    if (newTimeSample == true)
                    {
                        newTimeSample = false;
                    }
                    else
                    {
                        // For example, with StorePeriod 300 s, three records of good values from
                        // 10:00 are stamped 10:00, 10:05 and 10:10, and they leave the time at
                        // 10:15.
                        currentTime = currentTime.AddSeconds(sensor.StorePeriod);
                    }
                    missingSampCount++;
                }
                
            }

            foreach (TViewDBChannelInfo ch in sensor.Channels)
            {
                // Logs once per channel with the same totals: records read and the next timestamp.
                LogService.Instance.LogEvent(0, "Download {4} {3}:{0}, samples: {1}, last sample: {2}", ch.ChannelType, missingSampCount, currentTime, sensor.SerialNumber, sensor.SensorName);
            }


            //log file staging
            String filepath = downloadPath + "TV2" + device.SerialNumber + "\\Sensor" + sensor.SerialNumber;
            string tempLog = " ";
            foreach (TViewDataElement it in downloadData)
            {
                // Each element goes to the log for the month of its own timestamp, so a block
                // crossing a month boundary writes to two files. The month abbreviation follows
                // the current culture.
                tempLog = filepath + "/" + it.TViewTimeStamp.ToString("MMM-yyyy") + " log.txt";
                DataLogService.Instance.LogData(tempLog, it.ToString());
            }
            // Both variables now name DownloadAlarms.txt in the sensor's folder.
            tempLog = filepath = filepath + "/DownloadAlarms.txt";

            // Storing alarms in the database needs activeDownload and no refresh in progress; the
            // log file gets them in every case.
            if (activeDownload && !redownload)
                TViewAlarmDatabase.Instance.AddAlarms(downloadAlarms);
            // foreach casts each element to TViewDBAlarm, so every element added above has to be
            // one.
            foreach (TViewDBAlarm it in downloadAlarms)
            {
                DataLogService.Instance.LogData(tempLog, it.ToString());
            }
            // A block with no sample or missing-sample records leaves LastDownload where it was;
            // currentTime is returned either way.
            if (downloadData.Count > 0)
                sensor.LastDownload = currentTime;
            
            return currentTime;
        }
    }
}
