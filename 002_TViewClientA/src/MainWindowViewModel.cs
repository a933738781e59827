/*
 * Turns the service's registered-device tree into the two collections the main window binds to: a
 * flat list of channel rows, and a list of device groups that each hold their own rows. Both
 * update methods walk every device, sensor and channel in TV2List and fill one TV2ChannelViewItem
 * per channel from the channel, sensor and device data. They then replace ChannelList and
 * DeviceList as a whole. UpdateChannelList builds all new rows and raises channelsUpdated, while
 * UpdateChannelListCopy reuses matching ones. TV2List is guarded by a named semaphore, and
 * deviceLastConnectionServerTime must hold a time for every device serial before either update
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Data;
using ActiproSoftware.Windows;
using TViewService;

namespace TViewClient_A
{
    public class MainWindowViewModel : INotifyPropertyChanged
    {
        // List of DBDevices and DBSensors and Channels registered to receive notifications
        private TViewRegisteredTV2sFullInfo _TV2List;
        // Explains when the subscription event happened Server time
        private DateTime _tV2ListConcurrantTime;
        // Boolean that is true when client app is closed via Logout menu option or sessionID = ""
        private bool _isLoggedOut;
        private bool _tv2Avail;

        // message sets for Device Nodes that indicate when we last sent a POST.UPDATE.TV2.SUBSCRIPTION
        public Dictionary<string, DateTime> deviceLastConnection, deviceLastConnectionServerTime;

        /// <summary>
        /// Lock that WPF takes around its own access to the initial ChannelList collection; code
        /// that changes that collection from another thread is expected to hold the same lock.
        /// </summary>
        private object _lock;

        public event PropertyChangedEventHandler PropertyChanged;

        // Create a delegate (bridges an object instance and its method so that 
        // the object doesn't need a method all its own)
        // delegate equal method invokes => class method invokes..delegate

        public delegate void UpdateChannels(object source, EventArgs e);

        // Declare the events, which are characterized by a delegate
        public event UpdateChannels channelsUpdated;

        // Declare methods that invoke the events
        
        public void SignalUpdateChannels()
        {
            // Raised only when at least one handler is attached; handlers get this view model as
            // source and EventArgs.Empty. UpdateChannelList calls it after both collections are
            // swapped, so handlers see the new lists.
            if (channelsUpdated != null)
                channelsUpdated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Server-side time of the last subscription update. The setter only stores the value and
        /// raises no PropertyChanged, so bindings to it do not refresh when it changes.
        /// </summary>
        public DateTime TV2ListConcurrantTime
        {
            get => _tV2ListConcurrantTime;
            set
            {
                _tV2ListConcurrantTime = value;
            }
        }

        /// <summary>
        /// Every bindable setter here raises PropertyChanged twice: once with its own name and once
        /// with a null name, which WPF bindings treat as a change to every property of the object.
        /// </summary>
        public bool isLoggedIn
        {
            get => _isLoggedIn;
            set
            {
                _isLoggedIn = value;
                this.NotifyPropertyChanged("isLoggedIn");
                this.OnPropertyChanged(null);
            }
        }
        public bool isLoggedOut
        {
            get => _isLoggedOut;
            set
            {
                _isLoggedOut = value;
                this.NotifyPropertyChanged("isLoggedOut");
                this.OnPropertyChanged(null);
            }
        }
        public bool TV2Avail
        {
            get { return _tv2Avail; }
            set
            {
                _tv2Avail = value;
                this.NotifyPropertyChanged("TV2Avail");
                this.OnPropertyChanged(null);
            }
        }
        public System.Collections.ObjectModel.ObservableCollection<TV2ChannelViewItem> ChannelList
        {
            get => _channelList;
            set
            {
                _channelList = value;
                this.NotifyPropertyChanged("ChannelList");
                this.OnPropertyChanged(null);
            }
        }

        public ObservableCollection<TV2ChannelListByTV2Model> DeviceList
        {
            get => _deviceList;
            set
            {
                _deviceList = value;
                this.NotifyPropertyChanged("DeviceList");
                this.OnPropertyChanged(null);
            }
        }

        private ObservableCollection<TV2ChannelViewItem> _channelList;
        private ObservableCollection<TV2ChannelListByTV2Model> _deviceList;

        /// <summary>
        /// Getter and setter each take one slot of listSemaphore around the field access. The
        /// getter releases in finally, so the slot comes back even on an exception. The returned
        /// object is not guarded once the getter returns, so walking its deviceList happens outside
        /// the semaphore.
        /// </summary>
        public TViewRegisteredTV2sFullInfo TV2List
        {
            get
            {
                try
                {
                    listSemaphore.WaitOne();
                    return _TV2List;

                }
                finally
                {
                    listSemaphore.Release();
                }
            }
            set
            {
                listSemaphore.WaitOne();
                _TV2List = value;
                listSemaphore.Release();

            }
        }

        /// <summary>
        /// Starts true, so isLoggedIn reads true before any setter runs.
        /// </summary>
        private bool _isLoggedIn = true;
        /// <summary>
        /// Named semaphore: the name makes it an operating-system object shared by every process
        /// that opens the same name.
        /// </summary>
        private Semaphore listSemaphore;

        public MainWindowViewModel()
        {
            // _channelList is set through its field, so no PropertyChanged fires. This instance is
            // the one registered with _lock below; the update methods later assign new collection
            // instances to ChannelList.
            _channelList = new ObservableCollection<TV2ChannelViewItem>();
            deviceLastConnection = new Dictionary<string, DateTime>();
            deviceLastConnectionServerTime = new Dictionary<string, DateTime>();
            DeviceList = new ObservableCollection<TV2ChannelListByTV2Model>();
            // Starts with two of three slots free, so up to two callers can hold it at once.
            // Because it is named, if a semaphore with this name already exists, that object and
            // its current count are used instead of these values.
            listSemaphore = new Semaphore(2, 3, "TV2List");

            //Set the lock object to an arbitrary object
            _lock = new object();
            //Enable cross access for this collection.
            BindingOperations.EnableCollectionSynchronization(ChannelList, _lock);
        }

        /// <summary>
        /// Rebuilds both collections from scratch. Each device in TV2List gets a new group, and
        /// each channel of each of its sensors becomes a new row added both to the flat list and to
        /// that group, so both hold the same row objects. parent supplies the Dispatcher used for
        /// Data1.
        /// </summary>
        public void UpdateChannelList(MainWindow parent)
        {
            // Built to the side and assigned at the end, so bindings see one replacement of each
            // collection rather than one change per row.
            var tempList0 = new ObservableCollection<TV2ChannelViewItem>();
            var tempList1 = new ObservableCollection<TV2ChannelListByTV2Model>();
            // TV2List is read once here, taking and releasing a semaphore slot; the loops then
            // walk the returned object.
            foreach (TViewDBDeviceInfo device in TV2List.deviceList)
            {
                var deviceItem = new TV2ChannelListByTV2Model();
                deviceItem.Device = device;

                // For each sensor in the selected TV2
                foreach (TViewDBSensorInfo sensor in device.Sensors)
                {
                    foreach (TViewDBChannelInfo channel in sensor.Channels)
                    {
                        TV2ChannelViewItem item00 = new TV2ChannelViewItem();
                        item00.deviceSensorName = device.Location + " : " + sensor.SensorName;
                        item00.DeviceSerial = device.SerialNumber;
                        item00.portNumber = sensor.PortNumber.ToString();
                        item00.lastConnection = device.LastConnection;
                        item00.lastStored = sensor.LastStored;
                        
                        
                        // A row is disconnected when the stored server time for the device is more
                        // than 30 seconds behind the local DateTime.Now, or when the last reading
                        // is negative infinity; otherwise it is connected. Example: a time stored
                        // 45 s ago gives false even with a valid reading. The indexer throws
                        // KeyNotFoundException if the serial has no entry.
                        if ((DateTime.Now - deviceLastConnectionServerTime[device.SerialNumber]) > TimeSpan.FromSeconds(30) || channel.LastReading == double.NegativeInfinity)
                            item00.isConnected = false;
                        else if (channel.LastReading != double.NegativeInfinity)
                            item00.isConnected = true;
                        item00.LatestReview = sensor.LatestReview;

                        item00.alarmType = channel.channelAlarmState;
                        item00.relayDuration = sensor.RelayDuration.ToString() + "s";
                        item00.ChannelType = channel.ChannelType.ToString();
                        // Min and max measurements, with the unit label from getDataLabel, are
                        // filled only when CheckFirmwareVersion accepts the given version string;
                        // otherwise both are empty.
                        if (device.CheckFirmwareVersion("10.1d.07d"))
                        {
                            item00.MinMeasurement = channel.MinMeasurement.ToString() + channel.getDataLabel(TViewService.TViewConfigurationSys.Instance.DisplayinF);
                            item00.MaxMeasurement = channel.MaxMeasurement.ToString() + channel.getDataLabel(TViewService.TViewConfigurationSys.Instance.DisplayinF);
                        }
                        else
                        {
                            item00.MinMeasurement = "";
                            item00.MaxMeasurement = "";
                        }
                        // Maps the last reading onto 1 to 12 against the alarm band: below
                        // MinAlarm gives 1, above MaxAlarm gives 12, and inside the band it is the
                        // ceiling of the relative position times 10, plus 1. Example: MinAlarm 10,
                        // MaxAlarm 30 and reading 20 give 0.5 × 10 + 1 = 6; a reading equal to
                        // MinAlarm gives 1, and one equal to MaxAlarm gives 11. Equal limits skip
                        // the division and leave ReadingScale as it was.
                        if (channel.MinAlarm != channel.MaxAlarm)
                        {
                            if (channel.LastReading < channel.MinAlarm)
                                item00.ReadingScale = 1;
                            else if (channel.LastReading > channel.MaxAlarm)
                                item00.ReadingScale = 12;
                            else
                            {
                                double dist = (channel.LastReading - channel.MinAlarm) / (channel.MaxAlarm - channel.MinAlarm) * 10 + 1;
                                item00.ReadingScale = (int)Math.Ceiling(dist);
                            }
                        }

                        item00.MinAlarm = channel.MinMeasurement.ToString() + channel.getDataLabel(TViewService.TViewConfigurationSys.Instance.DisplayinF);
                        item00.LastReading = channel.FormattedReading(TViewService.TViewConfigurationSys.Instance.DisplayinF);
                        // Equal MinAlarm and MaxAlarm are shown as alarms off; otherwise the
                        // channel formats each limit for the configured unit display.
                        if (channel.MinAlarm == channel.MaxAlarm)
                        {
                            item00.MinAlarm = "Off";
                            item00.MaxAlarm = "Off";
                        }
                        else
                        {
                            item00.MinAlarm = channel.FormattedMinAlarm(TViewService.TViewConfigurationSys.Instance.DisplayinF);
                            item00.MaxAlarm = channel.FormattedMaxAlarm(TViewService.TViewConfigurationSys.Instance.DisplayinF);
                        }

                        // Durations are shown as their number followed by "s", e.g. 5 becomes
                        // "5s".
                        item00.MinLevelDuration = channel.MinLevelDuration.ToString() + "s";
                        item00.MaxLevelDuration = channel.MaxLevelDuration.ToString() + "s";
                        item00.AlarmCode = channel.AlarmCode;
                        item00.FiveMinMax = channel.FormattedFiveMinMax(TViewService.TViewConfigurationSys.Instance.DisplayinF);
                        // The five-minute max and min are colored against the alarm limits only
                        // when the sensor has alarms enabled: above MaxAlarm is HighAlarm, below
                        // MinAlarm is LowAlarm, anything else is Nominal. Example: MaxAlarm 30 and
                        // FiveMinMax 32 give HighAlarm with alarms enabled and Nominal with them
                        // disabled.
                        if (channel.FiveMinMax > channel.MaxAlarm && sensor.AlarmEnabled)
                            item00.FiveMinMaxColor = TViewService.ChannelAlarmState.HighAlarm;
                        else if (channel.FiveMinMax < channel.MinAlarm && sensor.AlarmEnabled)
                            item00.FiveMinMaxColor = TViewService.ChannelAlarmState.LowAlarm;
                        else
                            item00.FiveMinMaxColor = TViewService.ChannelAlarmState.Nominal;
                        item00.FiveMinMin = channel.FormattedFiveMinMin(TViewService.TViewConfigurationSys.Instance.DisplayinF);
                        if (channel.FiveMinMin > channel.MaxAlarm && sensor.AlarmEnabled)
                            item00.FiveMinMinColor = TViewService.ChannelAlarmState.HighAlarm;
                        else if (channel.FiveMinMin < channel.MinAlarm && sensor.AlarmEnabled)
                            item00.FiveMinMinColor = TViewService.ChannelAlarmState.LowAlarm;
                        else
                            item00.FiveMinMinColor = TViewService.ChannelAlarmState.Nominal;

                        // Recent readings for the row's chart: temperature readings pass through
                        // channel.CToF, and others are copied unchanged. The copy runs only when
                        // the current ChannelList already has rows, so on a first build with an
                        // empty list every row gets an empty series.
                        var tempList = new ActiproSoftware.Windows.DeferrableObservableCollection<double>();
                        if (ChannelList.Count > 0)
                        {
                            foreach (double reading in channel.recentReadings)
                            {
                                if (channel.ChannelType == TViewDeviceChannelType.TEMPERATURE)
                                    tempList.Add(channel.CToF(reading));
                                else
                                    tempList.Add(reading);
                            }
                        }

                        // Data1 is assigned on the window's UI thread. Dispatcher.Invoke blocks
                        // until that runs, so each row's series is in place before the row goes
                        // into the lists below; called from the UI thread itself, it runs the
                        // assignment directly.
                        parent.Dispatcher.Invoke(() =>
                        {
                            item00.Data1 = tempList;
                        });

                        tempList0.Add(item00);
                        deviceItem.ChannelList.Add(item00);
                    }
                }
                tempList1.Add(deviceItem);
            }

            // Both collections are replaced before channelsUpdated fires, so handlers read the new
            // lists; each setter raises its own PropertyChanged notifications.
            ChannelList = tempList0;
            DeviceList = tempList1;
            SignalUpdateChannels();
        }

        /// <summary>
        /// This variant reuses existing device groups, matched by serial number, and channel rows,
        /// matched by device, port and channel-type strings, updating their fields in place. Reused
        /// and new objects go into the new collections, and channelsUpdated is not raised.
        /// </summary>
        public void UpdateChannelListCopy(MainWindow parent)
        {
            // Reuse draws on the current DeviceList and ChannelList, so rows carry over only
            // between calls; on a first call, with both empty, every group and row is new.
            var tempList0 = new ObservableCollection<TV2ChannelViewItem>();
            var tempList1 = new ObservableCollection<TV2ChannelListByTV2Model>();
            // Loop the entire TV2List information (DBDevices) and keep track of duplicates
            // Look up baseNum, port to ensure there are no duplicate channels within the same TV2 model
            foreach (TViewDBDeviceInfo device in TV2List.deviceList)
            {
                TV2ChannelListByTV2Model deviceItem = null;
                if (DeviceList.Count > 0)
                    deviceItem = DeviceList.Where(dev => dev.Device.SerialNumber == device.SerialNumber).FirstOrDefault();
                if(deviceItem == null)
                {
                    deviceItem = new TV2ChannelListByTV2Model();
                    deviceItem.Device = device;
                }
                tempList1.Add(deviceItem);

                // For each sensor in the selected TV2
                foreach (TViewDBSensorInfo sensor in device.Sensors)
                {
                    foreach (TViewDBChannelInfo channel in sensor.Channels)
                    {
                        TV2ChannelViewItem item00 = null;
                        // The lookup scans the entire flat list for each channel, and the first
                        // match wins.
                        if (ChannelList.Count > 0)
                        {
                            // Matching uses the device, the port number and the channel type.
                            item00 = ChannelList.Where(chan => chan.DeviceSerial == device.SerialNumber && chan.portNumber == sensor.PortNumber.ToString() && chan.ChannelType == channel.ChannelType.ToString()).FirstOrDefault();
                        }
                        
                        // A new row is appended to its group, while a reused row is not added to
                        // the group again. Every row, new or reused, then goes into the new flat
                        // list.
                        if (item00 == null)
                        {
                            item00 = new TV2ChannelViewItem();
                            deviceItem.ChannelList.Add(item00);
                        }
                        tempList0.Add(item00);

                        // Every field below is rewritten on reused rows too, except ReadingScale
                        // when the alarm limits are equal, which keeps its previous value.
                        item00.deviceSensorName = device.Location + " : " + sensor.SensorName;
                        item00.DeviceSerial = device.SerialNumber;
                        item00.portNumber = sensor.PortNumber.ToString();
                        item00.lastConnection = device.LastConnection;
                        item00.lastStored = sensor.LastStored;
                        
                        
                        if ((DateTime.Now - deviceLastConnectionServerTime[device.SerialNumber]) > TimeSpan.FromSeconds(30) || channel.LastReading == double.NegativeInfinity)
                            item00.isConnected = false;
                        else if (channel.LastReading != double.NegativeInfinity)
                            item00.isConnected = true;
                        item00.LatestReview = sensor.LatestReview;

                        item00.alarmType = channel.channelAlarmState;
                        item00.relayDuration = sensor.RelayDuration.ToString() + "s";
                        item00.ChannelType = channel.ChannelType.ToString();
                        if (device.CheckFirmwareVersion("10.1d.07d"))
                        {
                            item00.MinMeasurement = channel.MinMeasurement.ToString() + channel.getDataLabel(TViewService.TViewConfigurationSys.Instance.DisplayinF);
                            item00.MaxMeasurement = channel.MaxMeasurement.ToString() + channel.getDataLabel(TViewService.TViewConfigurationSys.Instance.DisplayinF);
                        }
                        else
                        {
                            item00.MinMeasurement = "";
                            item00.MaxMeasurement = "";
                        }
                        if (channel.MinAlarm != channel.MaxAlarm)
                        {
                            if (channel.LastReading < channel.MinAlarm)
                                item00.ReadingScale = 1;
                            else if (channel.LastReading > channel.MaxAlarm)
                                item00.ReadingScale = 12;
                            else
                            {
                                double dist = (channel.LastReading - channel.MinAlarm) / (channel.MaxAlarm - channel.MinAlarm) * 10 + 1;
                                item00.ReadingScale = (int)Math.Ceiling(dist);
                            }
                        }

                        item00.MinAlarm = channel.MinMeasurement.ToString() + channel.getDataLabel(TViewService.TViewConfigurationSys.Instance.DisplayinF);
                        item00.LastReading = channel.FormattedReading(TViewService.TViewConfigurationSys.Instance.DisplayinF);
                        if (channel.MinAlarm == channel.MaxAlarm)
                        {
                            item00.MinAlarm = "Off";
                            item00.MaxAlarm = "Off";
                        }
                        else
                        {
                            item00.MinAlarm = channel.FormattedMinAlarm(TViewService.TViewConfigurationSys.Instance.DisplayinF);
                            item00.MaxAlarm = channel.FormattedMaxAlarm(TViewService.TViewConfigurationSys.Instance.DisplayinF);
                        }

                        item00.MinLevelDuration = channel.MinLevelDuration.ToString() + "s";
                        item00.MaxLevelDuration = channel.MaxLevelDuration.ToString() + "s";
                        item00.AlarmCode = channel.AlarmCode;
                        item00.FiveMinMax = channel.FormattedFiveMinMax(TViewService.TViewConfigurationSys.Instance.DisplayinF);
                        if (channel.FiveMinMax > channel.MaxAlarm && sensor.AlarmEnabled)
                            item00.FiveMinMaxColor = TViewService.ChannelAlarmState.HighAlarm;
                        else if (channel.FiveMinMax < channel.MinAlarm && sensor.AlarmEnabled)
                            item00.FiveMinMaxColor = TViewService.ChannelAlarmState.LowAlarm;
                        else
                            item00.FiveMinMaxColor = TViewService.ChannelAlarmState.Nominal;
                        item00.FiveMinMin = channel.FormattedFiveMinMin(TViewService.TViewConfigurationSys.Instance.DisplayinF);
                        if (channel.FiveMinMin > channel.MaxAlarm && sensor.AlarmEnabled)
                            item00.FiveMinMinColor = TViewService.ChannelAlarmState.HighAlarm;
                        else if (channel.FiveMinMin < channel.MinAlarm && sensor.AlarmEnabled)
                            item00.FiveMinMinColor = TViewService.ChannelAlarmState.LowAlarm;
                        else
                            item00.FiveMinMinColor = TViewService.ChannelAlarmState.Nominal;

                        // As in UpdateChannelList, the series is filled only when the current
                        // ChannelList has rows, and Data1 is set on the UI thread.
                        var tempList = new ActiproSoftware.Windows.DeferrableObservableCollection<double>();
                        if (ChannelList.Count > 0)
                        {
                            foreach (double reading in channel.recentReadings)
                            {
                                if (channel.ChannelType == TViewDeviceChannelType.TEMPERATURE)
                                    tempList.Add(channel.CToF(reading));
                                else
                                    tempList.Add(reading);
                            }
                        }

                        parent.Dispatcher.Invoke(() =>
                        {
                            item00.Data1 = tempList;
                        });
                    }
                }
            }

            // The new collections hold reused row objects, so bindings to individual rows keep
            // their targets while the collections themselves are replaced.
            ChannelList = tempList0;
            DeviceList = tempList1;
        }

        /// <summary>
        /// Defaults the name to the calling member through CallerMemberName; the setters here pass
        /// the name explicitly.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The setters call this with null, the form that signals every property changed.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
