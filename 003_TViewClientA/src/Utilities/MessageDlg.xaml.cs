/*
 * A message window showing the given title and text. A non-null color paints both the window and
 * the message background, while null leaves both backgrounds as they are.
 */
using System.Windows;
using System.Windows.Media;

namespace TViewClient_A.Utilities
{
    /// <summary>
    /// Interaction logic for MessageDlg.xaml
    /// </summary>
    public partial class MessageDlg : Window
    {
        public MessageDlg(string title, string message, Color? color)
        {
            InitializeComponent();
            Title = title;
            Message.Text = message;
            if (color != null)
            {
                Background = new SolidColorBrush((Color) color);
                Message.Background = new SolidColorBrush((Color)color);
            }
        }
    }
}
