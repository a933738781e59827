/*
 * Drives the current-readings charts for one device. The constructor finds the device in the main
 * window's TV2List by serial and puts the four port view models into portList. It sets up a chart
 * for each sensor, then starts a one-second DispatcherTimer. On each tick RefreshData looks the
 * device up again. When its LastConnection is newer than the last processed time, it adds data
 * points for every sensor; otherwise it only refreshes the displayed times. OnClosing stops the
 * timer.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Threading;

using TViewService;

namespace TViewClient_A
{
    class CurrentReadingsViewModel : INotifyPropertyChanged
    {
        //collections of series data points with formatters
        public SensorDataViewModel port1 = new SensorDataViewModel();
        public SensorDataViewModel port2 = new SensorDataViewModel();
        public SensorDataViewModel port3 = new SensorDataViewModel();
        public SensorDataViewModel port4 = new SensorDataViewModel();
        /// <summary>
        /// Holds port1 to port4 in that order, so a sensor's PortNumber minus one selects its
        /// chart. For example, PortNumber 3 maps to port3. A PortNumber outside 1 to 4 makes
        /// ElementAt throw ArgumentOutOfRangeException.
        /// </summary>
        ObservableCollection<SensorDataViewModel> portList;

        private MainWindow _mWindow;

        /// <summary>
        /// Starts at DateTime.MinValue, so the first refresh processes readings for any later
        /// connection time.
        /// </summary>
        DateTime lastChartPoint; //Used to keep track of last data point processed for the chart 

        /// <summary>
        /// This instance's device; a device with no sensors until the list holds its serial.
        /// </summary>
        TViewDBDeviceInfo staticDeviceInfo = new TViewDBDeviceInfo { Sensors = new System.Collections.Generic.List<TViewDBSensorInfo>() }; //Last known device info
        private string serial; //reading's device serial

        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher thread that created it, so RefreshData
        /// runs on the UI thread.
        /// </summary>
        private DispatcherTimer timer;

        #region Properties
        /// <summary>
        /// Field to label location of device
        /// </summary>
        public string Location
        {
            // Reads and writes this instance's device info.
            get
            {
                return staticDeviceInfo.Location;
            }
            set
            {
                staticDeviceInfo.Location = value;
                // The second raise passes a null name, which signals that every property changed.
                NotifyPropertyChanged("Location");
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// tv2 serial
        /// </summary>
        public string Serial
        {
            get
            {
                return serial;
            }
            set
            {
                serial = value;
                NotifyPropertyChanged("Serial");
                // As with Location, the second notification carries a null property name.
                OnPropertyChanged();
            }
        }
        #endregion Properties

        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The serial defaults to "". If several entries match, the last one in the list wins.
        /// </summary>
        public CurrentReadingsViewModel(MainWindow mWindow, string s="")
        {
            serial = s;
            _mWindow = mWindow;

            // If no serial matches, staticDeviceInfo keeps its previous value, at first a device with
            // no sensors.
            foreach (TViewDBDeviceInfo info in _mWindow.mainWidnowVM.TV2List.deviceList)
            {
                if (info.SerialNumber.Equals(s))
                {
                    staticDeviceInfo = info;
                }
            }

            portList = new ObservableCollection<SensorDataViewModel>();
            portList.Add(port1);
            portList.Add(port2);
            portList.Add(port3);
            portList.Add(port4);

            // portList must be filled before InitializeData indexes into it. The timer starts
            // last, so the first tick finds the charts already set up.
            InitializeData();
            StartUpdateThread();

        }

        /// <summary>
        /// Clears the old series names, then sets up each sensor's chart. The first channel's type
        /// becomes channel1Name, and every later channel overwrites channel2Name. A sensor with one
        /// channel passes "", and with three channels the third one's name is used. It ends with
        /// RefreshData so the charts get data before the first tick.
        /// </summary>
        private void InitializeData()
        {
            foreach(SensorDataViewModel port in portList)
            {
                port.ClearSeriesNames();
            }

            foreach (TViewDBSensorInfo sensor in staticDeviceInfo.Sensors)
            {
                string channel1Name = "";
                string channel2Name = "";
                int count = 0;
                foreach(TViewDBChannelInfo channel in sensor.Channels)
                {
                    if (count == 0)
                    {
                        channel1Name = channel.ChannelType.ToString();
                    }
                    else
                    {
                        channel2Name = channel.ChannelType.ToString();
                    }
                    count++;
                }
                portList.ElementAt(sensor.PortNumber-1).SetupCurrentChart(channel1Name, channel2Name, sensor, staticDeviceInfo.LastConnection);   
            }
            RefreshData();
        }

        /// <summary>
        /// Looks the device up again on every call so newer data in TV2List is picked up. The test
        /// is strictly greater than. For example, with lastChartPoint at 10:00:00 and
        /// LastConnection at 10:00:05, points are added and 10:00:05 is stored. The next tick,
        /// still at 10:00:05, only calls UpdateTimes.
        /// </summary>
        public void RefreshData()
        {
            foreach (TViewDBDeviceInfo info in _mWindow.mainWidnowVM.TV2List.deviceList)
            {
                if (info.SerialNumber.Equals(serial))
                {
                    staticDeviceInfo = info;
                }
            }

            if (staticDeviceInfo.LastConnection > lastChartPoint)
            {
                lastChartPoint = staticDeviceInfo.LastConnection;
                ProcessCurrentReadings();
            }
            else
            {
                UpdateTimes();
            }
        }

        private void StartUpdateThread()
        {

            timer = new DispatcherTimer();

            timer.Tick += new EventHandler(OnTimerTick);
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Start();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            RefreshData();
        }

        private void ProcessCurrentReadings()
        {
            // One timestamp is shared by every sensor, so all ports get points at the same time
            // value.
            DateTime lastConnectionTime = staticDeviceInfo.LastConnection;

            foreach (TViewDBSensorInfo sensor in staticDeviceInfo.Sensors)
            {
                portList.ElementAt(sensor.PortNumber - 1).AddCurrentDataPoints(sensor, lastConnectionTime);
            }
        }

        private void UpdateTimes()
        {
            foreach (TViewDBSensorInfo sensor in staticDeviceInfo.Sensors)
            {
                portList.ElementAt(sensor.PortNumber - 1).UpdateTime();
            }
        }

        private void UpdateAlarms(string[,] AlarmList)
        {

        }

        /// <summary>
        /// Until the timer is stopped, it keeps calling RefreshData every second.
        /// </summary>
        public void OnClosing()
        {
            timer.Stop();
        }
    }

}
