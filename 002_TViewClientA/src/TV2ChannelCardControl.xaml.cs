/*
 * Code-behind for a user control whose content is defined in XAML; the constructor only loads that
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for TV2ChannelCardControl.xaml
    /// </summary>
    public partial class TV2ChannelCardControl : UserControl
    {
        public TV2ChannelCardControl()
        {
            InitializeComponent();
        }
    }
}
