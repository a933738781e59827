/*
 * Lets the user register a TV2 device with the service in two stages. The parameterless
 * constructor shows only the connect panel. CONNECT validates the IP address and port and sends a
 * TViewAddNewTV2IP request through TViewServerCommHandler. A TViewDeviceInfo reply then fills in
 * the device details, alert emails and per-port sensor names. The second constructor skips the
 * connect stage by loading a known device directly. OK copies the edited location, sensor names
 * and emails back into deviceInfo.Info, sends it as a TViewRegisterTV2 request and closes the form
 * whatever the reply, while RESET returns to the connect stage.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TViewService;

namespace TViewClient
{
    public partial class TViewRegistrationForm : Form
    {
        /// <summary>
        /// Both arrays are indexed by sensor port number minus one: index 0 holds the Port 1
        /// controls and index 3 the Port 4 controls.
        /// </summary>
        Label[] sensorStaticLabel = null;
        TextBox[] sensorNameTextBox = null;
        /// <summary>
        /// Set only by a TViewDeviceInfo reply to CONNECT or by the second constructor; OK edits
        /// its Info in place and sends that same object.
        /// </summary>
        TViewDeviceInfo deviceInfo = null;

        public TViewRegistrationForm()
        {
            InitializeComponent();

            //registration panel controls
            sensorStaticLabel = new Label[4];
            sensorStaticLabel[0] = port1StaticLabel;
            sensorStaticLabel[1] = port2StaticLabel;
            sensorStaticLabel[2] = port3StaticLabel;
            sensorStaticLabel[3] = port4StaticLabel;

            sensorNameTextBox = new TextBox[4];
            sensorNameTextBox[0] = port1SensorName;
            sensorNameTextBox[1] = port2SensorName;
            sensorNameTextBox[2] = port3SensorName;
            sensorNameTextBox[3] = port4SensorName;

            // Must come after both arrays are filled, because SetVisibilitySensorInfo indexes
            // them.
            ResetRegistrationForm();
        }

        /// <summary>
        /// Opens at the details of a registered device, to change and register again.
        /// </summary>
        public TViewRegistrationForm(TViewDeviceInfo device) : this()
        {
            // this() has already built the control arrays and the reset state, so
            // LoadDeviceInformation can index them and switch the form to the detail stage.
            deviceInfo = device;
            LoadDeviceInformation();
        }

        private void ResetRegistrationForm()
        {
            // Each reset puts the port back to 80 and clears the address.
            ipPortTextBox.Text = "80";
            ipAddressTextBox.Text = "";
            EnableConnectPanel(true);
            SetVisibilityDeviceInfo(false);
            sensorNameHeadingLabel.Text = "Enter IP address of TV2 device and press CONNECT";
            SetVisibilitySensorInfo(false);

        }

        private void SetVisibilityDeviceInfo(bool enabled)
        {
            // CONNECT and the device-detail controls are set to opposite states: true hides
            // CONNECT and shows the details together with RESET, OK and CANCEL.
            connectButton.Visible = !enabled;
            connectButton.Enabled = !enabled;
            deviceTypeStaticLabel.Visible = enabled;
            deviceTypeLabel.Visible = enabled;
            serialNumberStaticLabel.Visible = enabled;
            serialNumberLabel.Visible = enabled;
            deviceInfoStaticLabel.Visible = enabled;
            deviceInfoLabel.Visible = enabled;
            deviceNameStaticLabel.Visible = enabled;
            deviceName.Visible = enabled;
            alertEmailLabel.Visible = enabled;
            alertEmail.Visible = enabled;
            resetButton.Visible = enabled;
            resetButton.Enabled = enabled;
            okButton.Visible = enabled;
            okButton.Enabled = enabled;
            cancelButton.Enabled = enabled;
            cancelButton.Visible = enabled;

        }

        private void SetVisibilitySensorInfo(bool enabled)
        {
            // Covers all four port slots; LoadDeviceInformation later shows again only the ports
            // that the device reports.
            for (int index = 0; index < 4; ++index)
            {
                sensorStaticLabel[index].Visible = enabled;
                sensorNameTextBox[index].Visible = enabled;
                sensorNameTextBox[index].Enabled = enabled;
            }
        }

        private void EnableConnectPanel(bool enabled)
        {
            ipAddressTextBox.Enabled = enabled;
            ipPortTextBox.Enabled = enabled;
            connectButton.Enabled = enabled;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // OK becomes visible only through LoadDeviceInformation, so deviceInfo is set whenever
            // this handler runs.
            if (deviceInfo.Info.Location != deviceName.Text)
            {
                deviceInfo.Info.Location = deviceName.Text;
            }

            foreach (TViewDBSensorInfo ss in deviceInfo.Info.Sensors)
            {
                // PortNumber is 1-based, so port 1 maps to index 0; a port outside 1 to 4 would
                // throw IndexOutOfRangeException on the array.
                if (!ss.SensorName.Equals(sensorNameTextBox[ss.PortNumber -1].Text))
                {
                    ss.SensorName = sensorNameTextBox[ss.PortNumber - 1].Text;
                }
            }

            // Reverses the join in LoadDeviceInformation: "a@x;b@y" gives two entries. An empty
            // box gives none.
            string[] semails = alertEmail.Text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            deviceInfo.Info.AlertEmails.Clear();
            foreach (string semail in semails)
            {
                deviceInfo.Info.AlertEmails.Add(semail);
            }

            TViewRegisterTV2 reg = new TViewRegisterTV2()
            {
                SessionId = TViewSessionParameters.Instance.SessionId,
                Device = deviceInfo.Info
            };

            // Network failures come back from SendRecieve as a TViewServerUnreachable response
            // rather than an exception, and they take the else branch below.
            TViewServerResponse response =TViewServerCommHandler.Instance.SendRecieve(reg);

            // The type is compared exactly, so a subclass of TViewIPRegistered would be reported
            // as unexpected.
            if (response.GetType() == typeof(TViewIPRegistered))
            {
                MessageBox.Show("TV2 device registered and download started");
                Close();
            }
            else
            {
                MessageBox.Show(string.Format("Unexpected server response {0}", response.GetType().ToString()));
                Close();
            }

        }

        private void TViewRegistrationForm_Load(object sender, EventArgs e)
        {

        }

        private void ConnectButton_Click(object sender, EventArgs e)
        {
            if (IPErrors())
            {
                return;
            }
            // IPErrors has already checked that this text parses as a uint, so this conversion
            // does not fail.
            uint port = Convert.ToUInt32(ipPortTextBox.Text);
            TViewAddNewTV2IP ipAddresRequest = new TViewAddNewTV2IP(TViewSessionParameters.Instance.SessionId, ipAddressTextBox.Text, port);
            TViewServerResponse response = TViewServerCommHandler.Instance.SendRecieve(ipAddresRequest);
            // Any other reply, including TViewServerUnreachable, leaves the form in the connect
            // stage and shows no message.
            if (response.GetType() == typeof(TViewService.TViewIPRegistered))
            {
                MessageBox.Show( string.Format("TV2 at IP {0}:{1} already registered", ipAddressTextBox.Text, ipPortTextBox.Text));
                Close();
            }
            else if (response.GetType() == typeof(TViewService.TViewDeviceInfo))
            {
                deviceInfo = (TViewDeviceInfo)response;
                LoadDeviceInformation();
            }
        }

        private bool IPErrors()
        {
            string ipAddress = ipAddressTextBox.Text;
            string iPortNumber = ipPortTextBox.Text;
            string[] ipNode = ipAddress.Split('.');
            int iNumber;

            if (ipNode.Count() != 4)
            {
                MessageBox.Show("IP Address format is incorrect. Should be in xxx.xxx.xxx.xxx format.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return true;
            }
            foreach (string node in ipNode)
            {
                if (!int.TryParse(node, out iNumber))
                {
                    MessageBox.Show("Illegal characters in ip address node. Should be integer value.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return true;
                }
                if ((iNumber < 0) || (iNumber > 255))
                {
                    MessageBox.Show("Invalid value in ip address node. Value should be in 0 -> 255 range.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return true;
                }
            }
            uint iPort;
            // Any text that parses as an unsigned integer is accepted here.
            if (!uint.TryParse(iPortNumber, out iPort))
            {
                MessageBox.Show("Invalid port number. Should be integer value.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return true;
            }
            return false;
        }

        private void LoadDeviceInformation()
        {
            deviceTypeLabel.Text = deviceInfo.Info.DeviceType;
            serialNumberLabel.Text = deviceInfo.Info.SerialNumber;
            deviceInfoLabel.Text = deviceInfo.Info.Firmware;
            // Rebuilt from the list with ';' between entries and none after the last.
            alertEmail.Text = "";
            foreach(string semail in deviceInfo.Info.AlertEmails)
            {
                if (alertEmail.Text != "")
                {
                    alertEmail.Text += ";";
                }
                alertEmail.Text += semail;
            }
            deviceName.Text = deviceInfo.Info.Location;
            EnableConnectPanel(false);
            SetVisibilityDeviceInfo(true);
            sensorNameHeadingLabel.Text = "Sensor Names: ";
            // Only ports present in Sensors are shown and enabled; the others keep the hidden
            // state set by ResetRegistrationForm.
            foreach (TViewDBSensorInfo sensor in deviceInfo.Info.Sensors)
            {
                sensorNameTextBox[sensor.PortNumber - 1].Text = sensor.SensorName;
                sensorStaticLabel[sensor.PortNumber - 1].Visible = true;
                sensorNameTextBox[sensor.PortNumber - 1].Visible = true;
                sensorNameTextBox[sensor.PortNumber - 1].Enabled = true;
            }
        }


        /// <summary>
        /// Expects at least three dot-separated parts, because index 2 is read without a check.
        /// Example traces: "5.3.12" has major 5 and third part 12, so it returns true. "5.3.11" and
        /// "4.9.20" return false, "6.0.0" returns true, and "5.1.3-T" returns true from the suffix
        /// before any number is parsed.
        /// </summary>
        public bool IsNewFirmware(string firmwareVersion)
        {
            bool result = false;
            //"-T" builds, major version above 5, or 5.x.12 and later are new firmware
            string[] versNodes = firmwareVersion.Split('.');
            if (versNodes[2].IndexOf("-T") > -1)
            {
                result = true;
            }
            else
            {
                int iNode;
                if (int.TryParse(versNodes[0], out iNode))
                {
                    if (iNode > 5)
                    {
                        result = true;
                    }
                    else if (iNode == 5)
                    {
                        // A third part with a suffix other than "-T", such as "12b", fails
                        // TryParse, so the result stays false.
                        if (int.TryParse(versNodes[2], out iNode))
                        {
                            if (iNode >= 12)
                            {
                                result = true;
                            }
                        }
                    }
                }
            }
            return result;
        }

        private void ResetButton_Click(object sender, EventArgs e)
        {
            ResetRegistrationForm();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
