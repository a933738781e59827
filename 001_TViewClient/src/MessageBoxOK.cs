using System.Windows.Forms;

namespace TViewClient
{
    /// <summary>Shows a message with an OK button.</summary>
    public class MessageBoxOK
    {
        public MessageBoxOK(string message)
        {
            MessageBox.Show(message, "TView", MessageBoxButtons.OK);
        }
    }
}
