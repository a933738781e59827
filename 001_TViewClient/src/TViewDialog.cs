using System.Drawing;
using System.Windows.Forms;

namespace TViewClient
{
    /// <summary>
    /// A fixed dialog whose controls are placed by the forms that derive from it.
    /// </summary>
    public class TViewDialog : Form
    {
        public TViewDialog(string title, int width, int height)
        {
            Text = title;
            ClientSize = new Size(width, height);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
        }

        protected T Add<T>(T control, int left, int top, int width = 160) where T : Control
        {
            control.SetBounds(left, top, width, control.Height);
            Controls.Add(control);
            return control;
        }

        /// <summary>OK and Cancel at the foot of the dialog; answers OK, which its caller handles.</summary>
        protected Button AddOkCancel(int top)
        {
            Button ok = Add(new Button { Text = "OK" }, ClientSize.Width - 170, top, 75);
            Button cancel = Add(new Button { Text = "Cancel", DialogResult = DialogResult.Cancel }, ClientSize.Width - 85, top, 75);
            AcceptButton = ok;
            CancelButton = cancel;
            return ok;
        }
    }
}
