using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Docking;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for TV2ViewWindow.xaml
    /// </summary>
    public partial class TV2ViewWindow : DocumentWindow
    {
        /// <summary>
        /// Builds an empty document pane; its XAML declares no child content, so the window opens
        /// blank.
        /// </summary>
        public TV2ViewWindow()
        {
            InitializeComponent();
        }
    }
}
