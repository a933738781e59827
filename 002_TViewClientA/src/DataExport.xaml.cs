/*
 * Code-behind for an Actipro docking tool window; its constructor only builds the content declared
 * in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Docking;
namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for DataExport.xaml
    /// </summary>
    public partial class DataExport : ToolWindow
    {
        public DataExport()
        {
            InitializeComponent();
        }
    }
}
