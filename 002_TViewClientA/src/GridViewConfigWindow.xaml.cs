using System;
using System.Windows;
using System.Windows.Controls;
using TomsToolbox.Wpf.Composition.AttributedModel;
using TViewClient;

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
        /// The device is passed by position, so the list order must match the view model's. The
        /// index is -1 when nothing is chosen.
        /// </summary>
        private void DeviceListCombo_DropDownClosed(object sender, EventArgs e)
        {
            // Items must be VisibleTV2ChannelListByTV2Model, or this cast throws.
            VisibleTV2ChannelListByTV2Model selectedTV2 = (VisibleTV2ChannelListByTV2Model)DeviceListCombo.SelectedItem;
            ((TV2GridViewViewModel)this.DataContext).SwitchCurrentDevice(DeviceListCombo.SelectedIndex);
        }
    }
}
