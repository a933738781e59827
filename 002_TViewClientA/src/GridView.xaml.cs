using System.Windows;
using System.Windows.Controls;
using TViewClient;
using ActiproSoftware.Windows.Controls.Docking;
using TViewService;
using System.Windows.Threading;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for GridView.xaml
    /// </summary>
    public partial class GridView : DocumentWindow
    {
        public GridView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext must be a TV2GridViewViewModel, or the cast throws. Updates stay locked
        /// while the modal dialog is open.
        /// </summary>
        private void ConfigureButton_Click(object sender, RoutedEventArgs e)
        {
            ((TV2GridViewViewModel)DataContext).lockUpdates = true;

            GridViewConfigWindow gridViewConfigWindow = new GridViewConfigWindow();
            gridViewConfigWindow.DataContext = DataContext;
            // The combo box and the view model both start at device index 0, so they stay in step.
            gridViewConfigWindow.DeviceListCombo.SelectedIndex = 0;
            ((TV2GridViewViewModel)DataContext).SwitchCurrentDevice(0);
            gridViewConfigWindow.ShowDialog();

            ((TV2GridViewViewModel)DataContext).lockUpdates = false;
        }
    }
}
