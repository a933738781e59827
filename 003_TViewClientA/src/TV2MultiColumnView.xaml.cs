using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Docking;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for TV2MultiColumnView.xaml
    /// </summary>
    public partial class TV2MultiColumnView : DocumentWindow
    {
    /// <summary>
    /// Each instance is a document pane for the docking layout; its stacked header and people lists
    /// come from the matching XAML.
    /// </summary>
    public TV2MultiColumnView()
    {
            InitializeComponent();
        }
    }
}
