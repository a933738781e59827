/*
 * Exports the last day, week or month of readings for the one channel shown on this card, one
 * button per range. The card's DataContext is read as a VisibleChannelViewItem. Its device serial
 * is matched against the main window's device list, and a DataExportViewModel is built for that
 * single device. Only the channel's own port is selected for both the port and the temperature
 * series before ExportToCharts runs.
 */
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TViewService;
using Brushes = System.Windows.Media.Brushes;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for ChannelCardControl.xaml
    /// </summary>
    public partial class ChannelCardControl : UserControl
    {
        public ChannelCardControl()
        {

            InitializeComponent();
        }


        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

            ProcessButtonClick(1);
        }

        private void Button_Click_7(object sender, RoutedEventArgs e)
        {

            ProcessButtonClick(7);
        }

        private void Button_Click_30(object sender, RoutedEventArgs e)
        {
            ProcessButtonClick(30);
        }


        /// <summary>
        /// Only 1, 7 or 30 pick a range; any other value skips ChangeTime and exports with the view
        /// model's starting range. The empty catch swallows every failure, such as a wrong
        /// DataContext type, no device with the serial (First throws), or a non-numeric port, so
        /// the click then does nothing.
        /// </summary>
        public void ProcessButtonClick(int days)
        {
            MainWindow mw = (MainWindow)Window.GetWindow(this);


            try
            {
                string deviceSerial =
                   ((VisibleChannelViewItem)DataContext).ChannelItem.DeviceSerial;

                TViewDBDeviceInfo device = mw.mainWidnowVM.TV2List.deviceList
                    .Where(dev => dev.SerialNumber == deviceSerial).First();

                DataExportViewModel dataExportVm = new DataExportViewModel();
                dataExportVm.mainWind = mw;
                dataExportVm.currentDevice = deviceSerial;
                dataExportVm.deviceName = device.Location;
                // The dictionary holds just this device, keyed by its serial, which is also set as
                // currentDevice.
                dataExportVm.DeviceDictionary.Add(deviceSerial, device);
                dataExportVm.SetupSensors();

                switch (days)
                {
                    case 1:
                       dataExportVm.ChangeTime(DateChangeType.LastDay);
                        break;

                    case 7:
                        dataExportVm.ChangeTime(DateChangeType.LastWeek);
                        break;

                    case 30:
                        dataExportVm.ChangeTime(DateChangeType.LastMonth);
                        break;

                }

                bool[] portSelect = { false, false, false, false };
                bool[] tempSelect = { false, false, false, false };

                // portNumber is 1-based: port 3 sets index 2 in both arrays. A port outside 1..4
                // throws IndexOutOfRangeException, which the catch swallows, so nothing is
                // exported.
                int port = int.Parse(((VisibleChannelViewItem)DataContext).ChannelItem.portNumber);

                portSelect[port - 1] = true; 
                tempSelect[port - 1] = true;

                dataExportVm.ExportToCharts(portSelect, tempSelect);

            }
            catch
            {

            }
        }
    }
}
