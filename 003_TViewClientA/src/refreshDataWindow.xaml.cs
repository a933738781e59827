/*
 * Lets the user pick a month and asks the server to refresh one device's data for that month. The
 * refresh handler builds a request from the selected month to one month later and sends it through
 * the shared comm handler. It then reports a lost connection or a started download.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TViewService;


namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for RefreshDataWindow.xaml
    /// </summary>
    public partial class RefreshDataWindow : Window
    {
        public List<DateTime> AvailMonths { get; set; }

        public TViewDBDeviceInfo device { get; set; } 

        public RefreshDataWindow()
        {
            InitializeComponent();
            // Using the window itself as DataContext lets the XAML bind to the properties above.
            DataContext = this;

            MonthComboBox.ItemStringFormat = "MMM-yyyy";
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected the click does nothing and the window stays open.
            if (MonthComboBox.SelectedValue == null)
                return;
            DateTime startTime = (DateTime)MonthComboBox.SelectedValue;
            // AddMonths keeps the day where it can, so 15 Jan gives 15 Feb and 31 Jan gives the
            // last day of February.
            DateTime endTime = startTime.AddMonths(1);

            TViewRefreshData refreshData = new TViewRefreshData() { device = device, startTime = startTime, endTime = endTime } ;

            TViewServerResponse response = TViewServerCommHandler.Instance.SendRecieve(refreshData);
            // A null response returns before Close, so the window stays open for a retry.
            if( response == null )
            {
                MessageBox.Show("Server connection interrupted.  Please try again.");
                return;
            }
            if( response.GetType() == typeof(TViewFastDownload) )
            {
                MessageBox.Show("Download initiated." + Environment.NewLine + "Please wait 30 seconds before another download.");
            }
            Close();
        }
    }
}
