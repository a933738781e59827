/*
 * Actipro docking document window whose constructor only builds the content declared in its XAML.
 */
using ActiproSoftware.Windows.Controls.Docking;
using System.Windows;
using System.Windows.Controls;
using TomsToolbox.Wpf.Composition.AttributedModel;

namespace TViewClient_A
{
    public partial class TV2ViewWindow : DocumentWindow
    {
        public TV2ViewWindow()
        {
            
            InitializeComponent();
        }
    }
}
