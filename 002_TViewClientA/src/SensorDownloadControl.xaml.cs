/*
 * Code-behind for a user control whose constructor only calls InitializeComponent to build the
 * content declared in its XAML; no other logic lives here.
 */
using System.Windows;
using System.Windows.Controls;
using TomsToolbox.Wpf.Composition.AttributedModel;
using ActiproSoftware.Windows.Controls.Editors;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for SensorDownloadControl.xaml
    /// </summary>
    public partial class SensorDownloadControl : UserControl
    {
        public SensorDownloadControl()
        {

            InitializeComponent();
            
        }
    }
}
