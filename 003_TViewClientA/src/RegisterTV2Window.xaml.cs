/*
 * A docking tool window that registers a new TV2 device by IP address, or edits and deletes an
 * already registered one identified by serial number. The window first gets device data: the
 * constructor or SerialNum selects edit mode, and ConnectButton_Click (also reached through
 * Connect) sends either a get request or an add request through TViewServerCommHandler. A
 * TViewDeviceInfo reply is stored in deviceInfo and copied into the controls by
 * LoadDeviceInformation. OKButton_Click writes the edited controls back into deviceInfo.Info and
 * sends it as a TViewRegisterTV2. DeleteButton_Click sends a TViewDeleteTV2, and a successful save
 * or delete raises UpdateTV2List before the window closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for RegisterTV2Window.xaml
    /// </summary>
    public partial class RegisterTV2Window : ActiproSoftware.Windows.Controls.Docking.ToolWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Bindings on IsConnected and DeviceInfo listen to this event, because the constructor
        /// makes the window its own DataContext.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            // The null-conditional invoke makes a notification with no subscribers a no-op.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Data bindable element to indicate if target device is connected and data is available.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }

            // Raises a notification on every assignment, even when the value does not change.
            set
            {
                _isConnected = value;
                NotifyPropertyChanged("IsConnected");
            }
        }
        /// <summary>
        /// True when the device is already registered and known by serial number. In that mode
        /// ConnectButton_Click skips IP validation and sends a get request instead of an add
        /// request, and OKButton_Click reports an update rather than a new registration.
        /// </summary>
        bool editflag = false;

        /// <summary>
        /// Device info object to indicate device information for display.
        /// </summary>
        TViewService.TViewDeviceInfo deviceInfo = new TViewService.TViewDeviceInfo();
        /// <summary>
        /// ConnectButton_Click assigns the backing field directly, so loading a device raises no
        /// DeviceInfo notification.
        /// </summary>
        public TViewService.TViewDeviceInfo DeviceInfo
        {
            get
            {
                return deviceInfo;
            }
            set
            {
                deviceInfo = value;
                NotifyPropertyChanged("DeviceInfo");
            }
        }

        string serialNum = "";
        /// <summary>
        /// A non-empty value switches to edit mode. An empty value leaves editflag as it was, so
        /// edit mode is never switched off here, and the setter raises no notification.
        /// </summary>
        public string SerialNum
        {
            get { return serialNum; }
            set
            {
                serialNum = value;
                if (serialNum.Length > 0)
                {
                    editflag = true;
                }
            }
        }
        private bool _isConnected = false;

        /// <summary>
        /// An empty s, the default, means adding a device by IP. A serial number means editing, and
        /// IsConnected becomes true before any server reply.
        /// </summary>
        public RegisterTV2Window(string s = "")
        {
            // Startup: call needed default functions
            InitializeComponent();

            // The details panel stays hidden until a TViewDeviceInfo reply has been loaded.
            InfoPanel.Visibility = Visibility.Hidden;
            serialNum = s;

            if (serialNum.Length > 0)
            {
                editflag = true;
                IsConnected = true;
            }

            // Set last, after the controls exist and the mode fields are set.
            DataContext = this;
        }

        /// <summary>
        /// Lets the owner run the same connect path as the button, for example to load an edit-mode
        /// device without a click.
        /// </summary>
        public void Connect()
        {
            RoutedEventArgs args = new RoutedEventArgs();
            ConnectButton_Click(this, args);
        }

        private void ConnectButton_Click(object sender, RoutedEventArgs e)
        {
            // In add mode, IPErrors shows its own message box and returns true on bad input. Edit
            // mode ignores the IP box.
            if (!editflag && IPErrors())
                return;

            //Build request, either a get or add request
            TViewService.TViewClientRequest msg;
            // The port is always 80. The "already registered" message below repeats it as literal
            // text.
            var port = Convert.ToUInt32(80);
            if (editflag)
            {
                msg = new TViewService.TViewGetActiveDevice();
                msg.SessionId = TViewSessionParameters.Instance.SessionId;
                ((TViewService.TViewGetActiveDevice)msg).SerialNumber = serialNum;
            }
            else
                msg = new TViewService.TViewAddNewTV2IP(TViewSessionParameters.Instance.SessionId, IPAddress.Text, port);

            //Process Server/Client comm
            var result = TViewServerCommHandler.Instance.SendRecieve(msg);

            //Cancel/Bail out conditions
            if (result == null)
            {
                return;
            }
            // A TViewIPRegistered reply to an add request means the address is already known, so
            // the window closes without loading anything.
            if (result.GetType() == typeof(TViewService.TViewIPRegistered))
            {
                System.Windows.Forms.MessageBox.Show(String.Format("TV2 at IP {0}:{1} already registered", IPAddress.Text, "80"));
                this.Close();
                return;
            }

            if (result.GetType() == typeof(TViewService.TViewDeviceInfo))
            {
                // The reply object is kept and later edited in place by OKButton_Click before
                // being sent back.
                deviceInfo = (TViewService.TViewDeviceInfo)result;

                //Hide all port values until loaded
                Port1.Visibility = Visibility.Hidden;
                Port2.Visibility = Visibility.Hidden;
                Port3.Visibility = Visibility.Hidden;
                Port4.Visibility = Visibility.Hidden;
                Port1label.Visibility = Visibility.Hidden;
                Port2label.Visibility = Visibility.Hidden;
                Port3label.Visibility = Visibility.Hidden;
                Port4label.Visibility = Visibility.Hidden;
                // Only ports that have a sensor are made visible again in LoadDeviceInformation.
                InfoPanel.Visibility = Visibility.Visible;

                //Load Device Data
                LoadDeviceInformation();
                // Set after the controls are filled, so controls bound to IsConnected see loaded
                // data.
                IsConnected = true;
            }
            else
            {
                // Any reply type other than the two checked above, for example an offline notice,
                // ends up here.
                System.Windows.Forms.MessageBox.Show("Unable to connect to TV2.  Please check the IP is correct.");
            }
        }

        /// <summary>
        /// Raised after a successful save or delete so the owner can reload its device list.
        /// </summary>
        public event EventHandler UpdateTV2List;

        /// <summary>
        /// Copies the edited controls back into deviceInfo.Info, so it depends on a device having
        /// been loaded by ConnectButton_Click.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            //Check the title against the number to see if user has changed location name
            //if no text entered set to the serial number
            if (deviceInfo.Info.Location != DeviceLocation.Text || DeviceLocation.Text == "" )
            {
                // A blank location falls back to the serial number. For example, clearing the box
                // for a device with serial 1234 stores "1234" as its location.
                if (DeviceLocation.Text == "")
                {
                    deviceInfo.Info.Location = deviceInfo.Info.SerialNumber;
                }
                else
                {
                    deviceInfo.Info.Location = DeviceLocation.Text;
                }
            }

            //Check if user has changed the IP address
            if (deviceInfo.Info.IPAddress != IPAddress.Text)
            {
                deviceInfo.Info.IPAddress = IPAddress.Text;
            }

            //Check each port name to see if user has changed the sensor name
            foreach (var sensor in deviceInfo.Info.Sensors)
            {
                // In each case the result is the same: blank text stores the sensor's serial
                // number, and otherwise the text is stored. Sensors on ports other than 1 to 4
                // keep their names.
                switch (sensor.PortNumber)
                {
                    case 1:
                        if (!sensor.SensorName.Equals(Port1.Text) || Port1.Text == "")
                        {
                            if (Port1.Text == "")
                            {
                                sensor.SensorName = sensor.SerialNumber;
                            }
                            else
                            {
                                sensor.SensorName = Port1.Text;
                            }
                        }
                        else
                        {
                            sensor.SensorName = Port1.Text;
                        }
                        break;
                    case 2:
                        if (!sensor.SensorName.Equals(Port2.Text) || Port2.Text == "")
                        {
                            if (Port2.Text == "")
                            {
                                sensor.SensorName = sensor.SerialNumber;
                            }
                            else
                            {
                                sensor.SensorName = Port2.Text;
                            }
                        }
                        else
                        {
                            sensor.SensorName = Port2.Text;
                        }
                        break;
                    case 3:
                        if (!sensor.SensorName.Equals(Port3.Text) || Port3.Text == "")
                        {
                            if (Port3.Text == "")
                            {
                                sensor.SensorName = sensor.SerialNumber;
                            }
                            else
                            {
                                sensor.SensorName = Port3.Text;
                            }
                        }
                        else
                        {
                            sensor.SensorName = Port3.Text;
                        }
                        break;
                    case 4:
                        if (!sensor.SensorName.Equals(Port4.Text) || Port4.Text == "")
                        {
                            if (Port4.Text == "")
                            {
                                sensor.SensorName = sensor.SerialNumber;
                            }
                            else
                            {
                                sensor.SensorName = Port4.Text;
                            }
                        }
                        else
                        {
                            sensor.SensorName = Port4.Text;
                        }
                        break;
                }              
            }

            // The list is replaced as a whole rather than merged, so addresses removed in the list
            // box are also removed from the device.
            deviceInfo.Info.AlertEmails.Clear();
            // Each item is cast to string. In this window, items are only ever added as strings.
            foreach (string s in AlertEmailList.Items)
            {
                deviceInfo.Info.AlertEmails.Add(s);
            }

            TViewService.TViewRegisterTV2 msg = new TViewService.TViewRegisterTV2();
            msg.SessionId = TViewSessionParameters.Instance.SessionId;
            msg.Device = deviceInfo.Info;
            TViewService.TViewRegisterTV2 outmsg = msg;
            // A null result means no reply arrived.
            var result = TViewServerCommHandler.Instance.SendRecieve(outmsg);

            // No reply: the window stays open for another try.
            if (result == null)
            {
                System.Windows.Forms.MessageBox.Show("TView Server is unreachable.");
                return;
            }

            // In reply to a register request, TViewIPRegistered is the success case.
            if (result.GetType() == typeof(TViewService.TViewIPRegistered))
            {
                if (editflag)
                    System.Windows.Forms.MessageBox.Show(String.Format("TV2 device: #{0} updated.",deviceInfo.Info.SerialNumber.ToString()));
                else
                    System.Windows.Forms.MessageBox.Show("TV2 device registered and download started");

                //Fire off event to refesh device list
                UpdateTV2List?.Invoke(this, EventArgs.Empty);

                this.Close();

            }
            else if (result.GetType() == typeof(TViewService.TViewDeviceOffline))
            {
                // The window stays open, so the user can try again once the device is online.
                System.Windows.Forms.MessageBox.Show("The TV2 is offline; it was not registered.");
            }
            else
            {
                // Any other reply type is reported by its type name, and the window closes without
                // raising UpdateTV2List.
                System.Windows.Forms.MessageBox.Show(String.Format("Unexpected server response {0}", result.GetType().ToString()));
                this.Close();
            }

        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Builds the list of months that can be refreshed and opens RefreshDataWindow with it. The
        /// start is the earliest FirstStored of all sensors, capped at now. The end is the device's
        /// last connection.
        /// </summary>
        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            //First Find oldest record with a data point.
            DateTime startOfData = DateTime.Now;
            DateTime endofData = deviceInfo.Info.LastConnection;
            foreach (var s in deviceInfo.Info.Sensors)
            {
                if (s.FirstStored < startOfData)
                    startOfData = s.FirstStored;
            }

            //Total Months populate combobox
            List<DateTime> months = new List<DateTime>();
            // The do-while adds at least one month even when the start is after the end, so the
            // list is never empty. For example, a start of 15 Jan and an end of 10 Mar adds Jan 1
            // and Feb 1 in the loop, stops at 15 Mar, and then adds Mar 1 after the loop.
            // AddMonths keeps the day of month and clips it to the month's length, so a start of
            // 31 Jan continues as 28 or 29 Feb.
            do
            {
                months.Add(new DateTime(startOfData.Year, startOfData.Month, 1, 0, 0, 0));
                startOfData = startOfData.AddMonths(1);
            } while (startOfData <= endofData);
            months.Add(new DateTime(startOfData.Year, startOfData.Month, 1, 0, 0, 0));

            //Launch Input Window
            RefreshDataWindow rdw = new RefreshDataWindow()
            {
                AvailMonths = months,
                device = deviceInfo.Info
            };
            // Preselects the oldest month, once the combo holds the months.
            rdw.MonthComboBox.ItemsSource = months;
            // Index 0 always exists, because the loop and the final Add each contribute a month.
            rdw.MonthComboBox.SelectedIndex = 0;
            // The window is modeless, so this handler returns at once and the device window stays
            // usable.
            rdw.Show();
        }

        /// <summary>
        /// Handle the delete button click.  Prompt the user whether
        /// archived data should be removed along with the device.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            bool removeArchives = false;
            // Closing the box without choosing also returns Cancel, which falls to the else
            // branch.
            var resultData = System.Windows.Forms.MessageBox.Show("Remove archived Data?", "Archived data", System.Windows.Forms.MessageBoxButtons.YesNoCancel);
            if (resultData == System.Windows.Forms.DialogResult.Yes)
                removeArchives = true;
            else if (resultData == System.Windows.Forms.DialogResult.No)
                removeArchives = false;
            else
            {
                // Cancel closes this window as well, and no delete request is sent.
                this.Close();
                return;
            }

            //Build request
            TViewService.TViewDeleteTV2 msg = new TViewService.TViewDeleteTV2()
            {
                deviceSerial = deviceInfo.Info.SerialNumber,
                removeData = removeArchives
            };

            //Process Server/Client comm
            var result = TViewServerCommHandler.Instance.SendRecieve(msg);

            //Success condition; no reply is a failure
            if (result != null && result.GetType() == typeof(TViewService.TViewDeviceRemoved) && ((TViewService.TViewDeviceRemoved)result).success == true)
                {
                    // Reached only for a non-null TViewDeviceRemoved reply whose success flag is
                    // true.
                    System.Windows.Forms.MessageBox.Show("Device Removed");
                    UpdateTV2List?.Invoke(this, EventArgs.Empty);
                    this.Close();
                }
            else
                System.Windows.Forms.MessageBox.Show("The device was not removed.");
        }

        /// <summary>
        /// Simple IP Address string input safety check.  Check format 
        /// every section needs to be a number, and every section needs
        /// to be wtihin 0 - 255
        /// </summary>
        /// <returns></returns>
        private bool IPErrors()
        {
            string text = IPAddress.Text;
            string[] sections = text.Split('.');
            // Empty sections still count, so "1..2.3" passes this check and then fails parsing on
            // the empty section.
            if(sections.Count() != 4)
            {
                System.Windows.Forms.MessageBox.Show("IP Address format is incorrect. Should be in xxx.xxx.xxx.xxx format.","Error", System.Windows.Forms.MessageBoxButtons.OK);
                return true;
            }

            foreach (var section in sections)
            {
                int number;
                bool result;
                // int.TryParse with default styles accepts surrounding spaces and a leading sign,
                // so " 7" and "+7" pass.
                result = int.TryParse(section, out number);
                if (result == false)
                {
                    System.Windows.Forms.MessageBox.Show("Illegal characters in ip address node. Should be integer value.", "Error", System.Windows.Forms.MessageBoxButtons.OK);
                    return true;
                }
                else
                {
                    if (number < 0 || number > 255)
                    {
                        System.Windows.Forms.MessageBox.Show("Invalid value in ip address node. Value should be in 0 -> 255 range.", "Error", System.Windows.Forms.MessageBoxButtons.OK);
                        return true;
                    }
                }
            }
            // Passing all checks only proves the format and ranges are valid, not that a device is
            // reachable at that address.
            return false;

        }

        /// <summary>
        /// When device is returned from server update local display
        /// for review by user.  Also update field of view based on what type
        /// of ports are populated and with what channels.
        /// </summary>
        private void LoadDeviceInformation()
        {
            // The IP box is overwritten with the server's value, so OKButton_Click sends it back
            // unchanged unless the user edits it.
            DeviceLocation.Text = deviceInfo.Info.Location;
            DeviceType.Text = deviceInfo.Info.DeviceType;
            SerNum.Text = deviceInfo.Info.SerialNumber;
            Firmware.Text = deviceInfo.Info.Firmware;
            IPAddress.Text = deviceInfo.Info.IPAddress;

            // Cleared first so that reconnecting does not duplicate addresses.
            AlertEmailList.Items.Clear();

            foreach (string s in deviceInfo.Info.AlertEmails)
            {
                AlertEmailList.Items.Add(s);
            }

            DeviceLocation.Text = deviceInfo.Info.Location;
            // The label lists each channel type after the port name. For example, a sensor on port
            // 1 with channels of types A and B shows "Port 1 -A -B -".
            string portdetails;
            foreach (var sensor in deviceInfo.Info.Sensors)
            {
                switch (sensor.PortNumber)
                {
                    // Sensors on ports outside 1 to 4 are not shown, and ports with no sensor stay
                    // hidden as ConnectButton_Click left them.
                    case 1:
                        Port1.Text = sensor.SensorName;
                        Port1.Visibility = Visibility.Visible;
                        portdetails = "Port 1 -";
                        foreach (var ch in sensor.Channels)
                        {
                            portdetails += (ch.ChannelType.ToString() + " -");
                        }
                        Port1label.Content = portdetails;
                        Port1label.Visibility = Visibility.Visible;
                        break;
                    case 2:
                        Port2.Text = sensor.SensorName;
                        portdetails = "Port 2 -";
                        foreach (var ch in sensor.Channels)
                        {
                            portdetails += (ch.ChannelType.ToString() + " -");
                        }
                        Port2label.Content = portdetails;
                        Port2.Visibility = Visibility.Visible;
                        Port2label.Visibility = Visibility.Visible;
                        break;
                    case 3:
                        Port3.Text = sensor.SensorName;
                        portdetails = "Port 3 -";
                        foreach (var ch in sensor.Channels)
                        {
                            portdetails += (ch.ChannelType.ToString() + " -");
                        }
                        Port3label.Content = portdetails;
                        Port3.Visibility = Visibility.Visible;
                        Port3label.Visibility = Visibility.Visible;
                        break;
                    case 4:
                        Port4.Text = sensor.SensorName;
                        portdetails = "Port 4 -";
                        foreach (var ch in sensor.Channels)
                        {
                            portdetails += (ch.ChannelType.ToString() + " -");
                        }
                        Port4label.Content = portdetails;
                        Port4.Visibility = Visibility.Visible;
                        Port4label.Visibility = Visibility.Visible;
                        break;
                }
            }

        }
    
        /// <summary>
        /// Opens a modal input dialog. The answer is added only when the dialog returns true and
        /// the text differs from the default prompt. Duplicate addresses are not rejected.
        /// </summary>
        private void AddEmailButton_Click(object sender, RoutedEventArgs e)
        {
            string defaultEmail = "Your.Name@provider.com";
            SimpleInput window = new SimpleInput("Please enter an email address:", defaultEmail, SimpleInputType.Email);
            bool? DR = window.ShowDialog();
            if((DR == true) && (!defaultEmail.Equals(window.Answer)))
            {
                AlertEmailList.Items.Add(window.Answer);
            }

        }

        private void RemoveEmailButton_Click(object sender, RoutedEventArgs e)
        {
            // Removes the first list item equal to the selected value, so with duplicate addresses
            // the earlier copy is removed.
            AlertEmailList.Items.Remove(AlertEmailList.SelectedItem);
        }
    }
}
