/*
 * Code-behind for a docking document window that only loads its XAML; its configure-button click
 * and text mouse-down handlers have empty bodies, so those events do nothing here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

using ActiproSoftware.Windows.Controls.Docking;


namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for TV2GridView.xaml
    /// </summary>
    public partial class TV2GridView : DocumentWindow
    {
        public TV2GridView()
        {
            InitializeComponent();
        }

        private void ConfigureButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
