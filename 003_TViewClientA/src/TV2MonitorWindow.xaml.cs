using System.Windows;
using System.Windows.Controls;

using ActiproSoftware.Windows.Controls.Docking;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for TV2MonitorWindow.xaml
    /// </summary>
    public partial class TV2MonitorWindow : DocumentWindow
    {
        public TV2MonitorWindow()
        {
            // Builds the DataGrid declared in the XAML, so TV2MonitoringtView is usable only after
            // this call.
            InitializeComponent();
        }
    }
}
