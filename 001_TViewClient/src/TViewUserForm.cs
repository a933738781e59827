/*
 * One dialog serves three user commands. Adding shows a user-ID box and a password box. Editing
 * shows a list of existing users, fetched from the service when the form is built, plus a
 * new-password box. Removing shows only the list. On OK the form builds the matching request from
 * these controls and sends it, then closes or stays open depending on the type of answer.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TViewService;

namespace TViewClient
{
    public enum UserCommand { ADDUSER, EDITUSER, DELETEUSER }

    /// <summary>
    /// Adds a user, sets a user's password or removes a user. Closes with OK when the service did it and
    /// with Abort when the service cannot be reached; a refusal is told with its reason.
    /// </summary>
    public class TViewUserForm : TViewDialog
    {
        private readonly UserCommand command;
        private readonly TextBox userIdBox;
        private readonly ComboBox userList;
        private readonly TextBox passwordBox;

        public TViewUserForm(UserCommand command) : base(command == UserCommand.ADDUSER ? "Add User" : command == UserCommand.EDITUSER ? "Edit User" : "Remove User", 290, 120)
        {
            this.command = command;
            Add(new Label { Text = "User ID:" }, 15, 18, 90);
            if (command == UserCommand.ADDUSER)
            {
                userIdBox = Add(new TextBox(), 110, 15);
            }
            else
            {
                // A DropDownList accepts only entries from the list, so a selected item is always
                // a user entry from the service.
                userList = Add(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, FormattingEnabled = true }, 110, 15);
                // userID is a field, which DisplayMember cannot show
                userList.Format += (sender, e) => e.Value = ((TViewUserDatabase.TViewUserEntry)e.ListItem).userID;
                TViewUserList users = TViewServerCommHandler.Instance.SendRecieve(new TViewGetAllUsers { SessionId = TViewSessionParameters.Instance.SessionId }) as TViewUserList;
                // With no answer, the list stays empty and OK then only asks the user to choose a
                // user.
                if (users != null)
                {
                    userList.Items.AddRange(users.allUsers.ToArray<object>());
                }
            }
            // For removal, passwordBox stays null; Request never reads it for that command.
            if (command != UserCommand.DELETEUSER)
            {
                Add(new Label { Text = command == UserCommand.ADDUSER ? "Password:" : "New password:" }, 15, 48, 90);
                passwordBox = Add(new TextBox { UseSystemPasswordChar = true }, 110, 45);
            }
            AddOkCancel(82).Click += OkButton_Click;
        }

        /// <summary>
        /// This relies on the controls the constructor made for the command: userIdBox exists only
        /// for ADDUSER and userList only for the other two.
        /// </summary>
        private TViewClientRequest Request()
        {
            long session = TViewSessionParameters.Instance.SessionId;
            if (command == UserCommand.ADDUSER)
            {
                return new TViewAddUser { SessionId = session, UserID = userIdBox.Text, Password = passwordBox.Text };
            }
            // Editing and removing identify the user by uniqueID, not by the userID shown in the
            // list. OkButton_Click has already made sure an item is selected.
            string uniqueID = ((TViewUserDatabase.TViewUserEntry)userList.SelectedItem).uniqueID;
            if (command == UserCommand.EDITUSER)
            {
                return new TViewEditUser { SessionId = session, uniqueID = uniqueID, Password = passwordBox.Text };
            }
            return new TViewDeleteUser { SessionId = session, uniqueID = uniqueID };
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // userList is null only when adding. For the other commands this check keeps the cast
            // in Request away from a null selection.
            if (userList != null && userList.SelectedItem == null)
            {
                MessageBox.Show("Choose a user.", Text);
                return;
            }
            TViewServerResponse response = TViewServerCommHandler.Instance.SendRecieve(Request());
            // Either success type closes the dialog with OK. The two refusal types below show a
            // message and leave the form open for another try.
            if (response is TViewAddUserSuccessful || response is TViewUpdateSuccessful)
            {
                DialogResult = DialogResult.OK;
            }
            else if (response is TViewAddUserUnsuccessful)
            {
                MessageBox.Show("The user ID is empty or exists already.", Text);
            }
            else if (response is TViewUpdateUnsuccessful)
            {
                MessageBox.Show(((TViewUpdateUnsuccessful)response).errorReason, Text);
            }
            else
            {
                // Any other answer, null included, closes the dialog with Abort.
                DialogResult = DialogResult.Abort;
            }
        }
    }
}
