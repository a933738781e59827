/*
 * Hosts a history chart in a docking document window. Its settings button opens a ChartSettings
 * window that shares the chart's DataContext, so edits there act on the same object.
 */
using ActiproSoftware.Windows.Controls.Docking;
using System.Windows;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for TV2Chart.xaml
    /// </summary>
    public partial class TV2Chart :DocumentWindow
    {
        public TV2Chart()
        {
            InitializeComponent();
        }

        private void ChartSettings_Click(object sender, RoutedEventArgs e)
        {
            ChartSettings chartSetting = new ChartSettings();
            chartSetting.DataContext = this.lvcHistChart.DataContext;
            chartSetting.Show();
        }

    }
}
