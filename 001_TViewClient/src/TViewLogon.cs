using System;
using System.Windows.Forms;
using TViewService;

namespace TViewClient
{
    /// <summary>
    /// Asks for user id and password and logs on to the TView service. Closes with OK when logged on and
    /// with Abort when the service cannot be reached; a refusal is told and may be retried.
    /// </summary>
    public class TViewLogon : TViewDialog
    {
        private readonly TextBox userIdBox;
        private readonly TextBox passwordBox;

        public TViewLogon() : base("TView Logon", 290, 120)
        {
            Add(new Label { Text = "User ID:" }, 15, 18, 80);
            Add(new Label { Text = "Password:" }, 15, 48, 80);
            userIdBox = Add(new TextBox(), 110, 15);
            passwordBox = Add(new TextBox { UseSystemPasswordChar = true }, 110, 45);
            AddOkCancel(82).Click += OkButton_Click;
        }

        /// <summary>OK when the service accepts the user, None when it refuses, Abort when it cannot be reached.</summary>
        public DialogResult SendLogon(string userId, string password)
        {
            TViewServerResponse response = TViewServerCommHandler.Instance.SendRecieve(new TViewLogonMessage { UserID = userId, Password = password });
            if (response is TViewLogonSuccessful)
            {
                TViewSessionParameters.Instance.SessionId = response.SessionId;
                TViewSessionParameters.Instance.UserId = userId;
                return DialogResult.OK;
            }
            return response is TViewLogonUnsuccessful ? DialogResult.None : DialogResult.Abort;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            DialogResult result = SendLogon(userIdBox.Text, passwordBox.Text);
            if (result == DialogResult.None)
            {
                MessageBox.Show("Logon refused: unknown user ID or wrong password.", "TView Logon");
                passwordBox.SelectAll();
                passwordBox.Focus();
            }
            DialogResult = result;
        }
    }
}
