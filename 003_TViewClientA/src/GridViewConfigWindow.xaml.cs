/*
 * Device-selection and visibility settings window that forwards combo box and checkbox changes to
 * the TV2GridViewViewModel held as its DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for GridViewConfigWindow.xaml
    /// </summary>
    public partial class GridViewConfigWindow : Window
    {
        public GridViewConfigWindow()
        {
            
            InitializeComponent();


        }



        /// <summary>
        /// Runs when the list closes, not on every selection change. It passes the selected index
        /// (-1 if nothing is selected) and the checkbox's nullable state.
        /// </summary>
        private void DeviceListCombo_DropDownClosed(object sender, EventArgs e)
        {
           var itemsChanged= DeviceListCombo.SelectedItem as VisibleTV2ChannelListByTV2Model;
            ((TV2GridViewViewModel)this.DataContext).SwitchCurrentDevice(DeviceListCombo.SelectedIndex,TV2Checked.IsChecked);
        }

        /// <summary>
        /// IsChecked.Value requires a non-null checkbox state and throws on an indeterminate one.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ((TV2GridViewViewModel)this.DataContext).TV2CVisibilityChecked(TV2Checked.IsChecked.Value);
        }
    }
}
