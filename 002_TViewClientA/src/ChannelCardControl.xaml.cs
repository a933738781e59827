using System.Windows;
using System.Windows.Controls;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for ChannelCardControl.xaml
    /// </summary>
    public partial class ChannelCardControl : UserControl
    {
        /// <summary>
        /// User control whose XAML declares only an empty grid.
        /// </summary>
        public ChannelCardControl()
        {
            InitializeComponent();
        }
    }
}
