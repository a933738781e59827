/*
 * Code-behind for a docking document window whose layout is defined in XAML; the constructor only
 * loads that markup.
 */
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Docking;
using TViewService;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for TV2MonitorWindow.xaml
    /// </summary>
    public partial class TV2MonitorWindow : DocumentWindow
    {
        public TV2MonitorWindow()
        {
            InitializeComponent();
        }
    }
}
