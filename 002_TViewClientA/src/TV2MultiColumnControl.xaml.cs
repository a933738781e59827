/*
 * User control code-behind whose constructor only builds the content declared in its XAML.
 */
using ActiproSoftware.Windows.Controls.Docking;
using System.Windows;
using System.Windows.Controls;
using TomsToolbox.Wpf.Composition.AttributedModel;

namespace TViewClient_A
{
    public partial class TV2MultiColumnControl: UserControl
    {
        public TV2MultiColumnControl()
        {
            
            InitializeComponent();
        }
    }
}
