/*
 * Code-behind for a docking document window whose configure button opens a modal configuration
 * dialog that shares this window's view model, with the model's updates locked until the dialog
 * closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using ActiproSoftware.Windows.Controls.Docking;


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

        private void ConfigureButton_Click(object sender, RoutedEventArgs e)
        {
            ((TV2GridViewViewModel)this.DataContext).lockUpdates = true;
            GridViewConfigWindow nwindow = new GridViewConfigWindow()
            {
                DataContext = this.DataContext,
            };
            // Selects the first device in the dialog and in the view model together, so both start
            // on index 0.
            nwindow.DeviceListCombo.SelectedIndex = 0;
            ((TV2GridViewViewModel)this.DataContext).SwitchCurrentDevice(0, true);
            nwindow.ShowDialog();
            ((TV2GridViewViewModel)this.DataContext).lockUpdates = false;
        }
    }
}
