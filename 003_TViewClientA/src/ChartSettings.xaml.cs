using System.Windows;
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
            // Position is relative to the main window, in device-independent units.
            Point position = Mouse.GetPosition(Application.Current.MainWindow);

            // Pointer at Y 40 gives Top 140.
            this.Top = position.Y + 100;
            this.Left = position.X;
        }
    }
}
