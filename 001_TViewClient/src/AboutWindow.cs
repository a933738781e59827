/*
 * A fixed "About" dialog that shows the product version and a short description. OK closes it.
 */
using System.Windows.Forms;

namespace TViewClient
{
    public class AboutWindow : TViewDialog
    {
        public AboutWindow() : base("About TView", 320, 130)
        {
            Add(new Label { Text = "TView " + Application.ProductVersion + "\nMonitoring for TV2 data loggers:\ntemperature, humidity and pressure.", AutoSize = true }, 15, 15, 290);
            Button ok = Add(new Button { Text = "OK" }, 230, 90, 75);
            ok.Click += (sender, e) => Close();
            // Enter presses OK, so Enter also closes the dialog.
            AcceptButton = ok;
        }
    }
}
