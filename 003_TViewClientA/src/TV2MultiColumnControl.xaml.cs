using System.Windows;
using System.Windows.Controls;

namespace TViewClient_A
{
    /// <summary>
    /// TV2MultiColumnControl.xaml 的交互逻辑
    /// </summary>
    public partial class TV2MultiColumnControl : UserControl
    {
        public TV2MultiColumnControl()
        {
            // TopItemsControl is only assigned here by InitializeComponent, so any later setup
            // must follow it.
            InitializeComponent();
        }
    }
}
