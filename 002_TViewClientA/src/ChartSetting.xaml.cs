using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for ChartSettings.xaml
    /// </summary>
    public partial class ChartSettings : Window
    {
        public ChartSettings()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
            // Position is the pointer's on the screen. The dialog opens 100 units below the
            // pointer so the pointer stays uncovered.
            Point MousePosition = Application.Current.MainWindow.PointToScreen(Mouse.GetPosition(Application.Current.MainWindow));
            this.Top = MousePosition.Y+100;
            this.Left = MousePosition.X;
        }
    }
}
