using System.Windows;
using System.Windows.Controls;
using TViewClient;
using ActiproSoftware.Windows.Controls.Docking;
using TViewService;
using System.Windows.Threading;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for TV2GridView.xaml
    /// </summary>
    public partial class TV2GridView : DocumentWindow
    {
        /// <summary>
        /// Document window with a Configure button docked above an items control, both declared in
        /// the XAML.
        /// </summary>
        public TV2GridView()
        {
            InitializeComponent();
        }

        private void ConfigureButton_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
