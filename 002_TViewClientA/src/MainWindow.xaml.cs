/*
 * Main TView client window: it logs the user on to the TView service and loads the registered TV2
 * devices into a tree of devices, sensors and channels. Every 3 seconds a timer starts a
 * background heartbeat that fetches the device list again through RefreshData. The heartbeat
 * either rebuilds the tree on the UI thread or updates each device node's sync progress label. The
 * shared MainWindowViewModel holds the latest device list and per-device connection times, and
 * serves as the data context of the docked views. Button and context-menu handlers take a selected
 * device node's serial number and open chart, export, notification, alarm, settings and monitoring
 * windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;

using System.Windows.Controls;
using System.Threading;

using ActiproSoftware.Windows.Controls.Docking;

using TViewService;
using System.Windows.Threading;
using System.ComponentModel;
using ActiproSoftware.Windows.Controls.Grids;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared view model: it holds the latest device list, per-device connection times and the
        /// channel list, and is the data context of every docked view.
        /// </summary>
        public MainWindowViewModel mainWidnowVM { get; set; }

        /// <summary>
        /// Lock object handed to WPF collection synchronization, so the view model's ChannelList
        /// can be changed off the UI thread while bound views read it under this lock.
        /// </summary>
        object _lock;

        public ObservableCollection<TV2ChannelViewItem> _channelList;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Fires every 3 seconds on the UI thread, and each tick starts a heartbeat thread.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// Holds only the most recently started heartbeat thread; each tick overwrites it with a
        /// new one.
        /// </summary>
        private System.Threading.Thread MainWindowUpdatethread;
        private System.Threading.Semaphore listSemaphore;

        public MainWindow()
        {
            // The control library license is registered first, before InitializeComponent creates
            // any of its docking or grid controls.
            ActiproSoftware.Products.ActiproLicenseManager.RegisterLicense("Jordan Example", "LICENSE_KEY_PLACEHOLDER");

            // Logon runs before anything else so that a session id is stored before the first
            // RefreshData request uses it.
            Logon();

            mainWidnowVM = new MainWindowViewModel();
            listSemaphore = new Semaphore(2, 3, "TV2List");
            _channelList = new ObservableCollection<TV2ChannelViewItem>();
            _lock = new object();

            // Collection synchronization is enabled before InitializeComponent, so bindings made
            // by the XAML already use _lock when ChannelList changes from the heartbeat thread.
            BindingOperations.EnableCollectionSynchronization(mainWidnowVM.ChannelList, _lock);

            InitializeComponent();

            // Loads the device list once so the view model has data before the views get their
            // data context; Window_Loaded fetches it again to build the tree.
            RefreshData();

            StartUpdateThread();

            TV2MonitorWinow.DataContext = mainWidnowVM;

            TV2NewViewWindow.DataContext = mainWidnowVM;
            TV2NewMultiColumnWindow.DataContext = mainWidnowVM;
            TV2GridViewWindow.DataContext = mainWidnowVM;

            // Two multi-column controls share the same view model and are stacked in the panel,
            // each followed by a separator.
            TV2MultiColumnControl newControl = new TV2MultiColumnControl();
            newControl.DataContext = mainWidnowVM;

            TV2MultiColumnControl newControl2 = new TV2MultiColumnControl();
            newControl2.DataContext = mainWidnowVM;

            TV2NewMultiColumnWindow.mainStackPanel.Children.Add(newControl2);
            TV2NewMultiColumnWindow.mainStackPanel.Children.Add(new System.Windows.Controls.Separator());
            TV2NewMultiColumnWindow.mainStackPanel.Children.Add(newControl);
            TV2NewMultiColumnWindow.mainStackPanel.Children.Add(new System.Windows.Controls.Separator());

            // The grid view model subscribes to channelsUpdated, and SignalUpdateChannels fills it
            // at once instead of waiting for the next refresh. MonitoringWindow_Click repeats the
            // same steps for each extra grid.
            TV2GridViewViewModel TV2GridVM = new TV2GridViewViewModel();
            mainWidnowVM.channelsUpdated += new MainWindowViewModel.UpdateChannels(TV2GridVM.updateWindow);
            mainWidnowVM.SignalUpdateChannels();

            GridView TV2GridView = new GridView();
            TV2GridView.DataContext = TV2GridVM;
            dockSite.DocumentWindows.Add(TV2GridView);
            TV2GridView.Activate();
        }

        /// <summary>
        /// Asks for user id and password until the service accepts them. Cancel ends the program; when
        /// the service cannot be reached the window opens and says so.
        /// </summary>
        private void Logon()
        {
            // Loops until the logon succeeds, the user cancels either prompt, or the reply is of
            // some other type. A refused logon shows a message and prompts again, pre-filled with
            // the last stored user id.
            while (true)
            {
                SimpleInput user = new SimpleInput("TView user ID:", TViewSessionParameters.Instance.UserId ?? "");
                SimpleInput password = new SimpleInput("Password:");
                // The password prompt appears only after the user prompt returns true, because ||
                // short-circuits.
                if (user.ShowDialog() != true || password.ShowDialog() != true)
                {
                    Application.Current.Shutdown();
                    return;
                }
                // The logon message carries no session id; the reply supplies one.
                TViewServerResponse response = TViewServerCommHandler.Instance.SendRecieve(new TViewLogonMessage { UserID = user.Answer, Password = password.Answer });
                if (response is TViewLogonSuccessful)
                {
                    TViewSessionParameters.Instance.SessionId = response.SessionId;
                    TViewSessionParameters.Instance.UserId = user.Answer;
                    return;
                }
                // Any reply that is neither success nor refusal leaves the loop without storing a
                // session id.
                if (!(response is TViewLogonUnsuccessful))
                    return;
                MessageBox.Show("Logon refused: unknown user ID or wrong password.", "TView Logon");
            }
        }

        /// <summary>
        /// CallerMemberName fills propertyName with the calling property's name, so setters can
        /// call this with no argument.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A null name raises PropertyChanged in the form that WPF reads as a change to all
        /// properties.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Builds the tree once the window has loaded, or shows a single root node saying the
        /// server cannot be reached.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (RefreshData())
            {
                //populate TreeListView with TViewInfo
                mainWidnowVM.TV2ListConcurrantTime = mainWidnowVM.TV2List.LastConfigChange;
                PopulateTV2TreeView();
            }
            else
            {
                TreeNodeModel rootTreeNodeModel = new TreeNodeModel();
                rootTreeNodeModel.Name = "Unable to reach the server";
                rootTreeNodeModel.IsExpanded = true;

                this.TV2EditView.RootItem = rootTreeNodeModel;
            }
        }

        /// <summary>
        /// Each tick starts a new thread, so RefreshData's blocking server call does not run on the
        /// UI thread.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            MainWindowUpdatethread = new System.Threading.Thread(PerformHeartBeat);
            MainWindowUpdatethread.Start();
        }

        private void StartUpdateThread()
        {
            // instentiating the DispatcherTimer  
            timer = new DispatcherTimer();
            timer.Tick += OnTimerTick;
            // setting the time interval to 3 second  
            timer.Interval = TimeSpan.FromSeconds(3);
            // .Start() to start Dispatcher Timer  
            timer.Start();
        }

        /// <summary>
        /// Runs on a background thread. It refreshes the data, then moves all tree work to the UI
        /// thread. The tree is rebuilt only when the device count no longer matches the tree and
        /// the server's LastConfigChange differs from the stored time. Otherwise each device node's
        /// label is updated with its download progress.
        /// </summary>
        private void PerformHeartBeat()
        {
            if (RefreshData())
            {
                // the tree belongs to the UI thread
                Utilities.Dispatch.ToUi(() =>
                {
                // The tree's item count less one is compared with the device count. An empty
                // device list always falls through to the config-time check.
                if (mainWidnowVM.TV2List.deviceList.Count() == 0 || (mainWidnowVM.TV2List.deviceList.Count() != this.TV2EditView.Items.Count - 1))
                {
                    // A count mismatch alone does not rebuild the tree; the server's config change
                    // time must also differ from the last one used.
                    if (mainWidnowVM.TV2List.LastConfigChange != mainWidnowVM.TV2ListConcurrantTime)
                    {
                        //repopulate TV2 View and save time
                        PopulateTV2TreeView();
                        mainWidnowVM.TV2ListConcurrantTime = mainWidnowVM.TV2List.LastConfigChange;
                        // This return leaves only the UI lambda, so a rebuild skips the progress
                        // update for that tick.
                        return;
                    }
                }

                // check downloading
                foreach (TViewDBDeviceInfo device in mainWidnowVM.TV2List.deviceList)
                {
                    // Devices that are actively downloading get a progress label; all others have
                    // their label reset to the plain "TV2 @ location".
                    if (device.ActiveDownload == true)
                    {
                        foreach (var node in this.TV2EditView.Items)
                        {
                            // Update Sync Status
                            if (node.GetType() == typeof(TV2ThreeStateNodeModel))
                            {
                                // Device nodes are found by their Value text "Serial: " plus the
                                // serial number, which PopulateTV2TreeView sets.
                                if (((TV2ThreeStateNodeModel)node).Value.Equals("Serial: " + device.SerialNumber))
                                {
                                    int TotalSamples = 0;
                                    int TotalDownloadedSamples = 0;
                                    int progress;
                                    foreach (var sensor in device.Sensors)
                                    {
                                        TimeSpan totalTicks = sensor.LastStored.Subtract(sensor.FirstStored);
                                        TimeSpan downloadedTicks = sensor.LastDownload.Subtract(sensor.FirstStored);
                                        // The cast applies to TotalSeconds before the integer
                                        // division by StorePeriod, so a StorePeriod of zero
                                        // throws. Example: 36000 s stored at a period of 60 gives
                                        // 600 samples.
                                        TotalSamples += (int)totalTicks.TotalSeconds / sensor.StorePeriod;
                                        TotalDownloadedSamples += (int)downloadedTicks.TotalSeconds / sensor.StorePeriod;
                                    }
                                    // Integer percent of samples downloaded. Example: 300 of 600
                                    // gives 50. With no samples at all, the device counts as 100
                                    // percent done.
                                    progress = TotalSamples > 0 ? TotalDownloadedSamples * 100 / TotalSamples : 100;
                                    // if sync is more than 99% done or less than 5sec of data not downloaded then consider it done (sometimes has a little bit of delay/lag to completely finish sync)
                                    if (progress < 99 && (TotalSamples - TotalDownloadedSamples) > 5000)
                                    {
                                        ((TV2ThreeStateNodeModel)node).Name = "TV2 @ " + device.Location + " Sync with Server: " + progress.ToString() + "% complete.";
                                    }
                                    else
                                    {
                                        ((TV2ThreeStateNodeModel)node).Name = "TV2 @ " + device.Location;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var node in this.TV2EditView.Items)
                        {
                            if (node.GetType() == typeof(TV2ThreeStateNodeModel))
                            {
                                if (((TV2ThreeStateNodeModel)node).Value.Equals("Serial: " + device.SerialNumber))
                                {
                                    ((TV2ThreeStateNodeModel)node).Name = "TV2 @ " + device.Location;
                                }
                            }
                        }
                    }
                }
                });
            }


        }

        /// <summary>
        ///     Refreshes the data from the TViewServer to see if update is needed
        /// </summary>
        /// <returns>If TViewServer is reachable, returns true</returns>
        private bool RefreshData()
        {
            //update list from TV2's
            TViewGetRegisteredTV2sFullInfo clientRequest = new TViewGetRegisteredTV2sFullInfo();
            // The session id from Logon must be set, or the request goes out without one.
            clientRequest.SessionId = TViewSessionParameters.Instance.SessionId;

            // This is a blocking request, and it is made from both the UI thread and heartbeat
            // threads.
            TViewServerResponse serverResponseData = TViewServerCommHandler.Instance.SendRecieve(clientRequest);

            // The reply type is checked by name. Any other reply leaves the previous TV2List in
            // place and reports the server as unreachable.
            if (serverResponseData.GetType().Name.Equals("TViewRegisteredTV2sFullInfo"))
                this.mainWidnowVM.TV2List = (TViewRegisteredTV2sFullInfo)serverResponseData;
            else
                return false;

            // TV2Avail tells the views whether any devices are registered.
            if (mainWidnowVM.TV2List.deviceList.Count == 0)
            {
                mainWidnowVM.TV2Avail = false;
            }
            else
            {
                mainWidnowVM.TV2Avail = true;
            }

            //check for new connections from device
            foreach (TViewDBDeviceInfo device in mainWidnowVM.TV2List.deviceList)
            {
                //if new devices exist, add to list and mark current time                    
                if (!mainWidnowVM.deviceLastConnection.ContainsKey(device.SerialNumber))
                {
                    mainWidnowVM.deviceLastConnection.Add(device.SerialNumber, device.LastConnection);
                    mainWidnowVM.deviceLastConnectionServerTime.Add(device.SerialNumber, DateTime.Now);
                }
                //replace device with newer connection but keep original local time
                else if (device.LastConnection > mainWidnowVM.deviceLastConnection[device.SerialNumber])
                {
                    mainWidnowVM.deviceLastConnection[device.SerialNumber] = device.LastConnection;
                    mainWidnowVM.deviceLastConnectionServerTime[device.SerialNumber] = DateTime.Now;
                }
            }

            // The channel list is rebuilt from the new data last, so it sees the refreshed
            // TV2List.
            mainWidnowVM.UpdateChannelList(this);
            return true;
        }

        #region MainWindow Button Handling
        /// <summary>
        /// Called by registration windows and device nodes after a change. It rebuilds the tree at
        /// once, but does not update TV2ListConcurrantTime.
        /// </summary>
        public void UpdateTV2ListHandler(object sender, EventArgs e)
        {
            if (RefreshData())
            {
                //populate TreeListView with TViewInfo
                PopulateTV2TreeView();
            }

        }

        private void RegisterTV2(object sender, RoutedEventArgs e)
        {
            // An empty serial string is passed to the registration window; the tree is refreshed
            // through UpdateTV2List when registration signals it.
            RegisterTV2Window newWindow = new RegisterTV2Window("");
            newWindow.FontSize = Application.Current.MainWindow.FontSize;
            newWindow.Title = "Register New TV2:";
            newWindow.UpdateTV2List += UpdateTV2ListHandler;
            CreateRegistrationToolWindow(newWindow);
        }

        /// <summary>
        /// The window is added to the right tool window group, sized to its content horizontally
        /// and then floated.
        /// </summary>
        public void CreateRegistrationToolWindow(RegisterTV2Window regWindow)
        {
            // add float window to right of screen
            RightToolWindow.Windows.Add(regWindow);
            regWindow.Activate(false);
            regWindow.SizeToContentModes = SizeToContentModes.Horizontal;
            regWindow.Float();
        }

        public void CreateHistoricalGraphWindow(string fileName, List<TViewDeviceChannelType> typeList)
        {
            // The document title is the last path segment. Example: "exports\\sensor1.csv" gives
            // "sensor1.csv".
            var n = fileName.Split("\\");
            TV2Chart chart = new TV2Chart();
            SensorDataViewModel model = new SensorDataViewModel();
            model.PopulateDataFromFile(fileName, typeList);
            chart.DataContext = model;
            chart.Title = n.Last();
            dockSite.DocumentWindows.Add(chart);
            chart.Activate();
        }

        /// <summary>
        /// Builds a chart from samples already held in the export item instead of reading a file.
        /// The title is the sensor name plus the short start and end dates.
        /// </summary>
        public void CreateHistoricalGraphWindow( SensorExportItem exportItem, TViewDBSensorList sensorList = null)
        {
            TV2Chart chart = new TV2Chart();
            SensorDataViewModel model = new SensorDataViewModel();
            string n = exportItem.SensorName;
            model.sensorInfo = exportItem;
            model.PopulateDataFromList(exportItem.samples, exportItem.typeList, sensorList);
            chart.DataContext = model;
            chart.Title = n + " " + exportItem.startTime.ToShortDateString() + " to " + exportItem.endTime.ToShortDateString();
            dockSite.DocumentWindows.Add(chart);
            chart.Activate();
        }

        public void CreateCurrentReadingsWindow(string serial)
        {
            // The view model gets this window and the serial number. Each of the four port charts
            // binds to its own port view model.
            CurrentReadingsViewModel viewModel = new CurrentReadingsViewModel(this, serial);

            TV2CurrentChart newWindow = new TV2CurrentChart();
            newWindow.FontSize = Application.Current.MainWindow.FontSize;
            newWindow.TabText = "TV2 @" + viewModel.Location + " Current Readings";

            newWindow.mainPropGrid.DataObject = viewModel;
            newWindow.DataContext = viewModel;
            newWindow.Port1Chart.DataContext = viewModel.port1;
            newWindow.Port2Chart.DataContext = viewModel.port2;
            newWindow.Port3Chart.DataContext = viewModel.port3;
            newWindow.Port4Chart.DataContext = viewModel.port4;

            dockSite.DocumentWindows.Add(newWindow);
            newWindow.Activate();
        }

        public void CreateDataExportWindow(string serialNumber)
        {
            // First throws InvalidOperationException if no device has this serial number.
            var testDevice = this.mainWidnowVM.TV2List.deviceList.Where(dev => dev.SerialNumber == serialNumber).First();

            DataExportViewModel viewModel = new DataExportViewModel();
            viewModel.mainWind = this;

            // The export view model receives every device, keyed by serial number, so its device
            // choice is not limited to the selected one.
            foreach (TViewDBDeviceInfo device in mainWidnowVM.TV2List.deviceList)
            {
                viewModel.DeviceDictionary.Add(device.SerialNumber, device);
            }

            viewModel.currentDevice = serialNumber;

            // SetupSensors returns one flag per port, and indexes 0 to 3 set the checkboxes for
            // ports 1 to 4.
            bool[] sensors = viewModel.SetupSensors();

            DataExportWindow newWindow = new DataExportWindow();
            newWindow.DataContext = viewModel;
            newWindow.Port1Checkbox.IsChecked = sensors[0];
            newWindow.Port2Checkbox.IsChecked = sensors[1];
            newWindow.Port3Checkbox.IsChecked = sensors[2];
            newWindow.Port4Checkbox.IsChecked = sensors[3];
            newWindow.Show();
        }

        public void CreateNotificationSettingsWindow(string serial)
        {

            // First throws if the serial number is not in the current device list.
            var device = this.mainWidnowVM.TV2List.deviceList.Where(dev => dev.SerialNumber == serial).First();

            // This default holds only the serial number. It is used when the server's reply is not
            // a notification response.
            TViewTV2DeviceNotification deviceNotifications = new TViewTV2DeviceNotification();
            deviceNotifications.serialNumber = serial;

            TViewGetDeviceNotification notificationSettings = new TViewGetDeviceNotification();
            notificationSettings.deviceSerial = serial;

            TViewServerResponse response = TViewServerCommHandler.Instance.SendRecieve(notificationSettings);

            if (response.GetType().Name.Equals("TViewDeviceNotificationsResponse"))
            {
                deviceNotifications = ((TViewDeviceNotificationsResponse)response).Notifications;
            }

            NotificationConfigurationViewModel vm = new NotificationConfigurationViewModel();
            vm.device = device;
            vm.deviceNotifications = deviceNotifications;
            vm.devices = this.mainWidnowVM.TV2List.deviceList;
            // Initialize runs after device, notifications and device list are set, and it is
            // expected to fill deviceName, which the combo selects below.
            vm.Initialize();

            NotificationConfigurationWindow viewWindow = new NotificationConfigurationWindow();
            viewWindow.DataContext = vm;
            // Combo entries have the form "location : serial".
            viewWindow.DeviceListCombo.ItemsSource = vm.devices.Select(dev => dev.Location + " : " + dev.SerialNumber).ToList();
            viewWindow.DeviceListCombo.SelectedValue = vm.deviceName;
            viewWindow.Show();
        }

        private void CreateAlarmViewerWindow(string serialNumber)
        {
            AlarmListViewer viewer = new AlarmListViewer();

            // The viewer's dictionary maps every serial number to its location. currentDevice is
            // set only if a device matches; otherwise it keeps its default.
            foreach (var device in this.mainWidnowVM.TV2List.deviceList)
            {
                viewer.DeviceDictionary.Add(device.SerialNumber, device.Location);
                if (device.SerialNumber == serialNumber)
                {
                    viewer.currentDevice = new KeyValuePair<string, string>(device.SerialNumber, device.Location);
                }
            }

            viewer.LoadAlarmList(serialNumber);


            viewer.Show();
        }

        #endregion

        /// <summary>
        /// Rebuilds the whole tree from TV2List. The root holds one node per device. Each device
        /// has a configuration submenu, a numbered alert email submenu and one node per sensor.
        /// Each sensor has its stored dates, store period, last download, an optional recent alarms
        /// submenu and one node per channel with its min and max.
        /// </summary>
        private void PopulateTV2TreeView()
        {

            #region Build TreeListView

            // Add TVIEW Device info
            TreeNodeModel rootTreeNodeModel = new TreeNodeModel();
            rootTreeNodeModel.Name = "Registered TV2 List";
            rootTreeNodeModel.IsExpanded = true;

            foreach (TViewDBDeviceInfo device in this.mainWidnowVM.TV2List.deviceList)
            {
                TV2ThreeStateNodeModel deviceTreeNodeModel = new TV2ThreeStateNodeModel();
                deviceTreeNodeModel.Name = "TV2 @ " + device.Location;
                deviceTreeNodeModel.Type = TV2ItemType.TV2;
                // This "Serial: " prefix is eight characters long. The heartbeat matches nodes by
                // it, and button handlers strip it with Remove(0, 8).
                deviceTreeNodeModel.Value = "Serial: " + device.SerialNumber;
                deviceTreeNodeModel.IsExpanded = false; // set to false initially to avoid unecessary extra work to setup display
                deviceTreeNodeModel.Alarm_State = true;

                rootTreeNodeModel.Children.Add(deviceTreeNodeModel);
                // Each device node can ask for a tree refresh through UpdateTV2ListHandler.
                deviceTreeNodeModel.UpdateTV2List += UpdateTV2ListHandler;

                TreeNodeModel deviceConfigurationTreeNodeModel = new TreeNodeModel();
                deviceConfigurationTreeNodeModel.Name = "TV2 Configuration";
                deviceConfigurationTreeNodeModel.Type = TV2ItemType.Submenu;
                deviceTreeNodeModel.Children.Add(deviceConfigurationTreeNodeModel);

                deviceConfigurationTreeNodeModel.Children.Add(new TreeNodeModel { Name = "Device Type", Value = device.DeviceType, Type = TV2ItemType.DeviceType });
                deviceConfigurationTreeNodeModel.Children.Add(new TreeNodeModel { Name = "Firmware", Value = device.Firmware, Type = TV2ItemType.Firmware });
                deviceConfigurationTreeNodeModel.Children.Add(new TreeNodeModel { Name = "IP Address", Value = device.IPAddress, Type = TV2ItemType.IPAddress });
                deviceConfigurationTreeNodeModel.Children.Add(new TreeNodeModel { Name = "Port", Value = device.IPPort.ToString(), Type = TV2ItemType.IPPort });

                deviceConfigurationTreeNodeModel = new TreeNodeModel();
                deviceConfigurationTreeNodeModel.Name = "Alert Emails";
                deviceConfigurationTreeNodeModel.Type = TV2ItemType.Submenu;
                deviceTreeNodeModel.Children.Add(deviceConfigurationTreeNodeModel);
                // Emails are numbered from 1, as "1)", "2)", and so on.
                int index = 1;
                foreach (var email in device.AlertEmails)
                {
                    deviceConfigurationTreeNodeModel.Children.Add(new TreeNodeModel { Name = index.ToString() + ")", Value = email });
                    index++;
                }

                foreach (var sensor in device.Sensors)
                {
                    SensorThreeStateTreeNodeModel sensorTreeNodeModel = new SensorThreeStateTreeNodeModel
                    {
                        Name = sensor.SensorName,
                        Value = "Port " + sensor.PortNumber.ToString(),
                        Type = TV2ItemType.Sensor,
                        TV2Owner = device.SerialNumber,
                        SerialNumber = sensor.SerialNumber
                    };

                    // The sensor node keeps its channel types, to be passed on with it, for
                    // example to historical chart creation.
                    foreach (var channel in sensor.Channels)
                    {
                        sensorTreeNodeModel.typeList.Add(channel.ChannelType);
                    }

                    deviceTreeNodeModel.Children.Add(sensorTreeNodeModel);

                    sensorTreeNodeModel.Children.Add(new TreeNodeModel { Name = "First Stored", Value = sensor.FirstStored.ToShortDateString() });
                    sensorTreeNodeModel.Children.Add(new TreeNodeModel { Name = "Last Stored", Value = sensor.LastStored.ToShortDateString() });
                    sensorTreeNodeModel.Children.Add(new TreeNodeModel { Name = "Store Period", Value = sensor.StorePeriod.ToString(), Type = TV2ItemType.StorePeriod });
                    sensorTreeNodeModel.Children.Add(new TreeNodeModel { Name = "Last Download", Value = sensor.LastDownload.ToString() });

                    // The alarm submenu is added only when at least one of the two alarm lists has
                    // entries, and it lists Alarm0 entries before Alarm1 entries.
                    if (sensor.Alarm0List.Count + sensor.Alarm1List.Count > 0) //If Alarm List contains item add submenu
                    {
                        TreeNodeModel alarmList = new TreeNodeModel();
                        alarmList.Name = "Recent Alarms";
                        alarmList.Type = TV2ItemType.Submenu;
                        sensorTreeNodeModel.Children.Add(alarmList);
                        foreach (string newAlarms in sensor.Alarm0List)
                            alarmList.Children.Add(new TreeNodeModel { Name = newAlarms, Type = TV2ItemType.Alarm });
                        foreach (string newAlarms in sensor.Alarm1List)
                            alarmList.Children.Add(new TreeNodeModel { Name = newAlarms, Type = TV2ItemType.Alarm });
                    }

                    int channelid = 0;
                    foreach (var channel in sensor.Channels)
                    {
                        TV2ThreeStateNodeModel channelTreeNodeModel = new TV2ThreeStateNodeModel
                        {
                            Name = channel.ChannelType.ToString(),
                            Value = channel.LastReading.ToString(),
                            Type = TV2ItemType.Channel
                        };
                        sensorTreeNodeModel.Children.Add(channelTreeNodeModel);
                        channelTreeNodeModel.Children.Add(new TreeNodeModel { Name = "Min", Value = channel.MinMeasurement.ToString() });
                        channelTreeNodeModel.Children.Add(new TreeNodeModel { Name = "Max", Value = channel.MaxMeasurement.ToString() });

                        channelid++;
                    }
                }
            }

            // Dispatcher.Invoke sets the root on the UI thread whether this runs from
            // Window_Loaded, a button or the heartbeat's UI callback.
            this.Dispatcher.Invoke(() => {
                this.TV2EditView.RootItem = rootTreeNodeModel;
            });

            // The first device node is selected so the toolbar buttons have a device as their
            // parameter; with no devices nothing is selected.
            if (rootTreeNodeModel.Children.Count > 0)
                this.Dispatcher.Invoke(() => {
                    this.TV2EditView.SelectedItem = rootTreeNodeModel.Children.First();
                });

            #endregion
        }

        /// <summary>
        /// Only items that are TreeNodeModel get menu entries. The node adds its own items, and
        /// this window is passed so those items can open windows here.
        /// </summary>
        private void OnItemContextMenuRequested(object sender, TreeListBoxItemMenuEventArgs e)
        {
            TreeNodeModel node = e.Item as TreeNodeModel;
            if (node == null)
                return;

            // best approach to insert own items into the context menu, needed to take the framework generated context menu and add items to it
            if (e.Menu == null)
                e.Menu = new ContextMenu();
            else
                e.Menu.Items.Add(new Separator());

            node.BuildContextMenu(sender, e, this);
        }

        /// <summary>
        /// The button's CommandParameter must be exactly a TV2ThreeStateNodeModel, since subclasses
        /// fail the GetType check. A null parameter or any other type only shows a message.
        /// </summary>
        private void EditButtonClick(object sender, RoutedEventArgs e)
        {
            if (sender != null && ((Button)sender).CommandParameter != null)
            {
                if (((Button)sender).CommandParameter.GetType() == typeof(TV2ThreeStateNodeModel))
                    ((TV2ThreeStateNodeModel)((Button)sender).CommandParameter).EditDeviceItem_Click(this);
                else
                    MessageBox.Show("To edit, first select a TV2");
            }
            else
                MessageBox.Show("To edit, first select a TV2");
        }

        private void CurrentButtonClick(object sender, RoutedEventArgs e)
        {
            if (sender != null && ((Button)sender).CommandParameter != null)
            {
                if (((Button)sender).CommandParameter.GetType() == typeof(TV2ThreeStateNodeModel))
                {
                    // Remove(0, 8) drops "Serial: ", so "Serial: 1234" becomes "1234".
                    string newString = ((TV2ThreeStateNodeModel)((Button)sender).CommandParameter).Value.Remove(0, 8); // remvoe "Serial: " from our current reading value to get just the serial number
                    CreateCurrentReadingsWindow(newString);
                }
                else
                    MessageBox.Show("To view current chart, first select a TV2");
            }
            else
                MessageBox.Show("To view current chart, first select a TV2");
        }

        private void ExportButtonClick(object sender, RoutedEventArgs e)
        {
            // Unlike the edit and current-chart buttons, a null sender or parameter does nothing
            // here and shows no message.
            if (sender != null && ((Button)sender).CommandParameter != null)
            {
                if (((Button)sender).CommandParameter.GetType() == typeof(TV2ThreeStateNodeModel))
                {
                    string newString = ((TV2ThreeStateNodeModel)((Button)sender).CommandParameter).Value.Remove(0, 8); // remvoe "Serial: " from our current reading value to get just the serial number
                    CreateDataExportWindow(newString);
                }
                else
                    MessageBox.Show("To export data, first select a TV2");
            }
        }

        #region Chart Window

        /// <summary>
        /// Only the first closing document is checked. Current-readings and sensor-data view models
        /// get OnClosing; other data contexts are ignored.
        /// </summary>
        private void OnWindowClosing(object sender, DockingWindowsEventArgs e)
        {
            DocumentWindow[] documents = e.Windows.OfType<DocumentWindow>().ToArray();
            if (documents.Any())
            {
                if (documents.First().DataContext != null)
                {
                    if (documents.First().DataContext.GetType() == typeof(CurrentReadingsViewModel))
                        ((CurrentReadingsViewModel)documents.First().DataContext).OnClosing();
                    else if (documents.First().DataContext != null && documents.First().DataContext.GetType() == typeof(SensorDataViewModel))
                        ((SensorDataViewModel)documents.First().DataContext).OnClosing();
                }

            }
        }
        #endregion Chart Window

        #region Setting button handling
        private void ConfigureNotifications_Click(object sender, RoutedEventArgs e)
        {
            // A null parameter is silently ignored; a wrong type shows a message.
            if (sender != null && ((Button)sender).CommandParameter != null)
            {
                if (((Button)sender).CommandParameter.GetType() == typeof(TV2ThreeStateNodeModel))
                {
                    string newString = ((TV2ThreeStateNodeModel)((Button)sender).CommandParameter).Value.Remove(0, 8); // remvoe "Serial: " from our current reading value to get just the serial number
                    CreateNotificationSettingsWindow(newString);
                }
                else
                    MessageBox.Show("To configure notification settings, first select a TV2");
            }
        }

        private void AlarmReview_Click(object sender, RoutedEventArgs e)
        {
            // Follows the same selection rules as ConfigureNotifications_Click and opens the alarm
            // viewer for the stripped serial number.
            if (sender != null && ((Button)sender).CommandParameter != null)
            {
                if (((Button)sender).CommandParameter.GetType() == typeof(TV2ThreeStateNodeModel))
                {
                    string newString = ((TV2ThreeStateNodeModel)((Button)sender).CommandParameter).Value.Remove(0, 8); // remvoe "Serial: " from our current reading value to get just the serial number
                    CreateAlarmViewerWindow(newString);
                }
                else
                    MessageBox.Show("To review alarms, first select a TV2");
            }
        }

        private void Settings_Click(object sender, RoutedEventArgs e)
        {
            // Server address, port and the Fahrenheit setting come from local configuration. SMTP
            // settings are filled only when the server answers with a config response whose
            // response is not null.
            SettingsWindowViewModel viewModel = new SettingsWindowViewModel();
            viewModel.Properties = new SettingsProperties();
            viewModel.Properties.ServerIPAddress = TViewConfigurationSys.Instance.parameters.ServerIPAddress;
            viewModel.Properties.ServerPort = TViewConfigurationSys.Instance.parameters.ServerIPPort;
            viewModel.Properties.ChannelViewInF = TViewConfigurationSys.Instance.parameters.DisplayinF;
            if (TViewServerCommHandler.Instance.SendRecieve(new TViewServerConfigRequest()) is TViewServerConfigResponse smtp && smtp.response != null)
            {
                viewModel.Properties.smtpClient = smtp.response.Host;
                viewModel.Properties.smtpPort = smtp.response.Port.ToString();
                viewModel.Properties.credentialEmail = smtp.response.UserName;
                viewModel.Properties.credentialPassword = smtp.response.Password;
            }

            SettingsWindow newWindow = new SettingsWindow();
            newWindow.DataContext = viewModel;
            newWindow.Show();
        }

        private void MonitoringWindow_Click(object sender, RoutedEventArgs e)
        {
            // Each click adds a new grid document with its own view model subscribed to
            // channelsUpdated. SignalUpdateChannels fills the new grid at once, and the earlier
            // grids stay subscribed.
            TV2GridViewViewModel TV2GridVM = new TV2GridViewViewModel();
            mainWidnowVM.channelsUpdated += new MainWindowViewModel.UpdateChannels(TV2GridVM.updateWindow);
            mainWidnowVM.SignalUpdateChannels();

            GridView TV2GridView = new GridView();
            TV2GridView.DataContext = TV2GridVM;
            dockSite.DocumentWindows.Add(TV2GridView);
            TV2GridView.Activate();
        }

        #endregion

    }
}
