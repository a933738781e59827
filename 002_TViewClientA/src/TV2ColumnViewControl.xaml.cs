/*
 * User control code-behind whose constructor only builds the content declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Docking;
using TomsToolbox.Wpf.Composition.AttributedModel;

namespace TViewClient_A
{
    public partial class TV2ColumnViewControl : UserControl
    {
        public TV2ColumnViewControl()
        {

            InitializeComponent();
        }
    }
}
