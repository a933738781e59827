/*
 * A modal-style export dialog that passes every user action to the DataExportViewModel held in
 * DataContext, so DataContext must be that type or each handler throws on the cast. Closing the
 * device drop-down records the chosen device and copies four sensor flags from the view model onto
 * the port checkboxes. The preset buttons each pass one DateChangeType to ChangeTime. Export and
 * chart buttons pack the port and alarm checkboxes into four-element arrays, where index 0 is port
 * 1 and index 3 is port 4.
 */
using ActiproSoftware.Windows.Controls.Docking;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for DataExportWindow.xaml
    /// </summary>
    public partial class DataExportWindow : Window
    {
        public DataExportWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs whenever the list closes, including when the user closes it without picking
        /// anything.
        /// </summary>
        private void DeviceListCombo_DropDownClosed(object sender, EventArgs e)
        {
            var dataExport = (DataExportViewModel)this.DataContext;
            // SelectedValue is null until a device is picked: then nothing changes.
            if (DeviceListCombo.SelectedValue == null)
                return;
            dataExport.currentDevice = DeviceListCombo.SelectedValue.ToString();
            // SetupSensors must return at least four entries, or the indexing below throws; entry
            // i sets the checkbox for port i+1.
            bool[] sensors=dataExport.SetupSensors();

            Port1Checkbox.IsChecked = sensors[0];
            Port2Checkbox.IsChecked = sensors[1];
            Port3Checkbox.IsChecked = sensors[2];
            Port4Checkbox.IsChecked = sensors[3];
        }

        /// <summary>
        /// How each preset range is applied is left to ChangeTime.
        /// </summary>
        private void Last7DaysButton_Click(object sender, RoutedEventArgs e)
        {
            ((DataExportViewModel)this.DataContext).ChangeTime(DateChangeType.LastCalendarWeek);
        }

        private void Last30DaysButton_Click(object sender, RoutedEventArgs e)
        {
            ((DataExportViewModel)this.DataContext).ChangeTime(DateChangeType.LastMonth);
        }

        private void LastCalendarMonthButton_Click(object sender, RoutedEventArgs e)
        {
            ((DataExportViewModel)this.DataContext).ChangeTime(DateChangeType.LastCalendarMonth);
        }

        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so .Value throws if any of these eight checkboxes is
            // in the indeterminate state.
            bool[] exportPorts = new bool[4] { Port1Checkbox.IsChecked.Value, Port2Checkbox.IsChecked.Value, Port3Checkbox.IsChecked.Value, Port4Checkbox.IsChecked.Value };
            bool[] exportPortsAlarm = new bool[4] { Port1AlarmCheckbox.IsChecked.Value, Port2AlarmCheckbox.IsChecked.Value, Port3AlarmCheckbox.IsChecked.Value, Port4AlarmCheckbox.IsChecked.Value };
            // A false result leaves the dialog open so the user can change the selection and try
            // again.
            if (((DataExportViewModel)this.DataContext).ExportToFile(exportPorts,exportPortsAlarm))
            {
                this.Close();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ViewChartButton_Click(object sender, RoutedEventArgs e)
        {
            bool[] exportPorts = new bool[4] { Port1Checkbox.IsChecked.Value, Port2Checkbox.IsChecked.Value, Port3Checkbox.IsChecked.Value, Port4Checkbox.IsChecked.Value };
            bool[] exportPortsAlarm = new bool[4] { Port1AlarmCheckbox.IsChecked.Value, Port2AlarmCheckbox.IsChecked.Value, Port3AlarmCheckbox.IsChecked.Value, Port4AlarmCheckbox.IsChecked.Value };
            ((DataExportViewModel)this.DataContext).ExportToCharts(exportPorts,exportPortsAlarm);
            // Unlike export, this closes no matter what ExportToCharts does.
            this.Close();
        }
    }
}
