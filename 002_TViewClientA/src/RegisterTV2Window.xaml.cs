using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TViewClient;
using TViewService;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for RegisterTV2Window.xaml
    /// </summary>
    /// 

    public partial class RegisterTV2Window : ActiproSoftware.Windows.Controls.Docking.ToolWindow, INotifyPropertyChanged
    {

        /// <summary>
        /// True when the window was opened for an existing device by serial number. Connect then
        /// looks the device up by serial instead of adding an IP, skips the IP checks, and OK
        /// reports "updated" instead of "registered".
        /// </summary>
        private bool editflag = false;
        private String serialNum;
        private TViewDeviceInfo deviceInfo;
        public TViewDeviceInfo DeviceInfo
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

        /// <summary>
        /// A non-empty serial switches the window into edit mode. Setting it back to empty does not
        /// switch edit mode off.
        /// </summary>
        public string SerialNum
        {
            get
            {
                return serialNum;
            }
            set
            {
                serialNum = value;
                if (serialNum.Length > 0)
                {
                    editflag = true;
                }
            }
        }

        /// <summary>
        /// Passing a serial number opens the window for an existing device. The default empty
        /// string opens it to register a new IP address.
        /// </summary>
        public RegisterTV2Window(string s = "") : base()
        {
            InitializeComponent();
            // The details panel, including OK and Cancel, stays hidden until the server returns
            // device info.
            this.InfoPanel.Visibility = Visibility.Hidden;

            serialNum = s;
            if (serialNum.Length > 0)
            {
                editflag = true;
            }
            // Makes the bindings in the XAML resolve against this window's own properties, such as
            // DeviceInfo.
            this.DataContext = this;
            
        }

        /// <summary>
        /// The docking-site constructor always starts in add mode, because the serial is empty.
        /// </summary>
        public RegisterTV2Window(ActiproSoftware.Windows.Controls.Docking.DockSite docksite, string serializtionId, string title, System.Windows.Media.ImageSource imageSource, object content) : base(docksite, serializtionId, title, imageSource, content)
        {
            InitializeComponent();
            this.InfoPanel.Visibility = Visibility.Hidden;
            serialNum = "";
            if (serialNum.Length > 0)
            {
                editflag = true;
            }
        }

        /// <summary>
        /// Runs the same path as the Connect button. In edit mode this loads the existing device
        /// without the user clicking.
        /// </summary>
        public void Connect()
        {
            RoutedEventArgs args = new RoutedEventArgs();
            ConnectButton_Click(this, args);
        }

        private void ConnectButton_Click(object sender, RoutedEventArgs e)
        {
            // In edit mode the device is found by serial number, so the IP text box is neither
            // needed nor checked.
            if (!editflag)
            {
                if (IPErrors()) return;
            }
            // The port is fixed at 80. It goes into the add request and into the
            // already-registered message.
            uint port = 80;
            TViewClientRequest request;

            if (editflag)
            {
                TViewGetActiveDevice tr = new TViewGetActiveDevice();
                tr.SessionId = TViewSessionParameters.Instance.SessionId;
                tr.SerialNumber = this.serialNum;
                request = tr;
            }
            else
            {
                request = new TViewAddNewTV2IP(TViewSessionParameters.Instance.SessionId, IPAddress.Text, port);
            }

            TViewServerResponse response = TViewServerCommHandler.Instance.SendRecieve(request);

            // These are exact type checks, so a subclass of either response would not match. Any
            // other response type leaves the window unchanged and shows no message.
            if (response.GetType() == typeof(TViewIPRegistered))
            {
                MessageBox.Show(string.Format("TV2 at IP {0}:{1} already registered", IPAddress.Text, port));
                Close();
                return;
            }
            else if (response.GetType() == typeof(TViewDeviceInfo))
            {
                // This assigns the field, not the property, so no DeviceInfo change notification
                // is raised. LoadDeviceInformation fills the controls directly.
                deviceInfo = (TViewDeviceInfo)response;

                // Hide all four port rows first. LoadDeviceInformation shows only the ports the
                // device reports, so ports with no sensor stay hidden.
                Port1.Visibility = Visibility.Hidden;
                Port2.Visibility = Visibility.Hidden;
                Port3.Visibility = Visibility.Hidden;
                Port4.Visibility = Visibility.Hidden;

                Port1label.Visibility = Visibility.Hidden;
                Port2label.Visibility = Visibility.Hidden;
                Port3label.Visibility = Visibility.Hidden;
                Port4label.Visibility = Visibility.Hidden;
                InfoPanel.Visibility = Visibility.Visible;

                LoadDeviceInformation();
            }
            


        }


        /// <summary>
        /// This is reachable only after Connect has loaded deviceInfo, because the OK button sits
        /// inside the hidden InfoPanel.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // An empty location falls back to the device serial number, so the device is never
            // saved with a blank location.
            if (deviceInfo.Info.Location != DeviceLocation.Text || DeviceLocation.Text == "")
            {
                if (DeviceLocation.Text == "")
                {
                    deviceInfo.Info.Location = deviceInfo.Info.SerialNumber;
                }
                else
                {
                    deviceInfo.Info.Location = DeviceLocation.Text;
                }
            }

            if (deviceInfo.Info.IPAddress != IPAddress.Text)
            {
                deviceInfo.Info.IPAddress = IPAddress.Text;
            }

            // Same rule per port: an empty name reverts to the sensor's serial number, otherwise
            // the text box value is used. Sensors on ports other than 1 to 4 keep their names.
            foreach (TViewDBSensorInfo x in deviceInfo.Info.Sensors)
            {

                switch (x.PortNumber)
                {
                    case 1:
                        if (!x.SensorName.Equals(Port1.Text) || Port1.Text=="")
                        {
                            if (Port1.Text == "")
                            {
                                x.SensorName = x.SerialNumber;
                            }
                            else
                            {
                                x.SensorName = Port1.Text;
                            }
                        }
                        else
                        {
                            x.SensorName = Port1.Text;
                        }
                        break;
                    case 2:
                        if (!x.SensorName.Equals(Port2.Text) || Port2.Text=="")
                        {
                            if (Port2.Text == "")
                            {
                                x.SensorName = x.SerialNumber;
                            }
                            else
                            {
                                x.SensorName = Port2.Text;
                            }
                        }
                        else
                        {
                            x.SensorName = Port2.Text;
                        }
                        break;
                    case 3:
                        if (!x.SensorName.Equals(Port3.Text) || Port3.Text=="")
                        {
                            if (Port3.Text == "")
                            {
                                x.SensorName = x.SerialNumber;
                            }
                            else
                            {
                                x.SensorName = Port3.Text;
                            }
                        }
                        else
                        {
                            x.SensorName = Port3.Text;
                        }
                        break;
                    case 4:
                        if (!x.SensorName.Equals(Port4.Text) || Port4.Text=="")
                        {
                            if (Port4.Text == "")
                            {
                                x.SensorName = x.SerialNumber;
                            }
                            else
                            {
                                x.SensorName = Port4.Text;
                            }
                        }
                        else
                        {
                            x.SensorName = Port4.Text;
                        }
                        break;
                    default:
                        break;

                }
            }

            // The list box replaces the device's alert list entirely, in list order. An empty list
            // box clears all alerts.
            deviceInfo.Info.AlertEmails.Clear();
            foreach (string s in AlertEmailList.Items)
            {
                deviceInfo.Info.AlertEmails.Add(s);
            }

            TViewRegisterTV2 treg = new TViewRegisterTV2
            {
                SessionId = TViewSessionParameters.Instance.SessionId,
                Device = deviceInfo.Info
            };


            TViewClientRequest request = (TViewClientRequest)treg;
            TViewServerResponse response = TViewServerCommHandler.Instance.SendRecieve(request);

            // The server acknowledges both a new registration and an update with
            // TViewIPRegistered. Any other type is shown and the window closes without raising
            // UpdateTV2List.
            if (response.GetType() == typeof(TViewIPRegistered))
            {

                if (editflag)
                {
                    MessageBox.Show(string.Format("TV2 device: #{0} updated.", deviceInfo.Info.SerialNumber.ToString()));
                }
                else
                {
                    MessageBox.Show("TV2 device registered and download started");
                }
                UpdateTV2List?.Invoke(this, EventArgs.Empty);
                Close();

            }
            else
            {
                MessageBox.Show(string.Format("Unexpected server response {0}", response.GetType().ToString()));
                Close();
            }

        }
        /// <summary>
        /// Raised only after the server accepted the registration or update.
        /// </summary>
        public event EventHandler UpdateTV2List;

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private bool IPErrors()
        {
            string[] sections = IPAddress.Text.Split('.');
            if (sections.Count() != 4)
            {
                MessageBox.Show("IP Address format is incorrect. Should be in xxx.xxx.xxx.xxx format.", "Error", MessageBoxButton.OK);
                return true;
            }

            foreach (string s in sections)
            {
                int value;
                if (!Int32.TryParse(s, out value))
                {
                    MessageBox.Show("Illegal characters in ip address node. Should be integer value.", "Error", MessageBoxButton.OK);
                    return true;
                }

                if ((value < 0) || (value > 255))
                {
                    MessageBox.Show("Invalid value in ip address node. Value should be in 0 -> 255 range.", "Error", MessageBoxButton.OK);
                    return true;
                }

            }
            return false;
        }


        /// <summary>
        /// Copies the server's device details into the controls. This overwrites the IP text box
        /// with the address the server holds.
        /// </summary>
        private void LoadDeviceInformation()
        {
            DeviceLocation.Text = deviceInfo.Info.Location;
            DeviceType.Text = deviceInfo.Info.DeviceType;
            SerNum.Text = deviceInfo.Info.SerialNumber;
            Firmware.Text = deviceInfo.Info.Firmware;
            IPAddress.Text = deviceInfo.Info.IPAddress;

            AlertEmailList.Items.Clear();

            foreach (string s in deviceInfo.Info.AlertEmails)
            {
                AlertEmailList.Items.Add(s);
            }

            DeviceLocation.Text = deviceInfo.Info.Location;

            foreach (TViewDBSensorInfo x in deviceInfo.Info.Sensors)
            {
                switch (x.PortNumber)
                {
                    case 1:
                        Port1.Text = x.SensorName;
                        Port1.Visibility = Visibility.Visible;
                        // "label" is declared in this case but is in scope for the whole switch,
                        // so the later cases assign it rather than redeclare it. With channel
                        // types A and B the result is "Port 1 -A -B -".
                        string label = "Port 1 -";
                        foreach (TViewDBChannelInfo i in x.Channels)
                        {
                            label += i.ChannelType.ToString() + " -";
                        }
                        Port1label.Content = label;
                        this.Port1label.Visibility = Visibility.Visible;
                        break;
                    case 2:
                        Port2.Text = x.SensorName;
                        label = "Port 2 -";
                        foreach (TViewDBChannelInfo i in x.Channels)
                        {
                            label += i.ChannelType.ToString() + " -";
                        }
                        Port2label.Content = label;

                        Port2.Visibility = Visibility.Visible;
                        this.Port2label.Visibility = Visibility.Visible;
                        break;
                    case 3:
                        Port3.Text = x.SensorName;
                        label = "Port 3 -";
                        foreach (TViewDBChannelInfo i in x.Channels)
                        {
                            label += i.ChannelType.ToString() + " -";
                        }
                        Port3label.Content = label;

                        Port3.Visibility = Visibility.Visible;
                        this.Port3label.Visibility = Visibility.Visible;
                        break;
                    case 4:
                        Port4.Text = x.SensorName;
                        label = "Port 4 -";
                        foreach (TViewDBChannelInfo i in x.Channels)
                        {
                            label += i.ChannelType.ToString() + " -";
                        }
                        Port4label.Content = label;

                        Port4.Visibility = Visibility.Visible;
                        this.Port4label.Visibility = Visibility.Visible;
                        break;
                    default:
                        break;

                }
            }
        }

        private void AddEmailButton_Click(object sender, RoutedEventArgs e)
        {
            // If the answer equals this placeholder, it is treated as no entry and not added.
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
            AlertEmailList.Items.Remove(AlertEmailList.SelectedItem);
        }
    }
}
