/*
 * Code-behind for a window that edits a device's notification contacts through the
 * NotificationConfigurationViewModel held in DataContext. Adding a contact switches the buttons
 * into an add mode where only confirm and cancel are shown, and either of those restores the
 * normal set. Commit sends the view model's deviceNotifications with the current session id to the
 * server and closes the window only on an accepted reply. The discard button asks before closing
 * whenever edits exist. Every handler casts DataContext, so it must hold that view model before
 * InitButtons or any button is used.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using TomsToolbox.Wpf.Composition.AttributedModel;

namespace TViewClient_A
{
    public partial class NotificationConfigurationWindow : Window
    {
        /// <summary>
        /// Set when a new contact is confirmed and cleared after a successful commit; it makes the
        /// discard path ask first even when deviceNotifications reports no change.
        /// </summary>
        private bool contactAdded = false;
        public NotificationConfigurationWindow()
        {
            this.InitializeComponent();

        }
        /// <summary>
        /// With an empty contact list, this opens add mode at once so the user starts by entering a
        /// contact; otherwise the buttons stay as they are.
        /// </summary>
        public void InitButtons()
        {
            if (((NotificationConfigurationViewModel)DataContext).deviceNotifications.contactList.Count == 0)
            {
                // Null event args are passed because the handler does not read them.
                ButtonNew_Click(this, null);
            }
        }
        private void ButtonNew_Click(object sender, RoutedEventArgs e)
        {
            ((NotificationConfigurationViewModel)DataContext).AddNewContact();
            // While a new contact is pending, navigation, delete and both closing buttons are
            // hidden, so only confirm or cancel can leave add mode.
            ButtonConfirm.Visibility = Visibility.Visible;
            ButtonCancel.Visibility = Visibility.Visible;
            ButtonNew.Visibility = Visibility.Hidden;
            ButtonDelete.Visibility = Visibility.Hidden;
            ButtonNext.Visibility = Visibility.Hidden;
            ButtonPrevious.Visibility = Visibility.Hidden;
            ButtonCommit.Visibility = Visibility.Hidden;
            ButtonCacnelCommit.Visibility= Visibility.Hidden;
        }

        private void ButtonPrevious_Click(object sender, RoutedEventArgs e)
        {
            ((NotificationConfigurationViewModel)DataContext).PreviousContact();
        }

        private void ButtonNext_Click(object sender, RoutedEventArgs e)
        {
            ((NotificationConfigurationViewModel)DataContext).NextContact();
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            ((NotificationConfigurationViewModel)DataContext).DeleteContact();
        }

        private void ButtonConfirm_Click(object sender, RoutedEventArgs e)
        {
            ButtonConfirm.Visibility = Visibility.Collapsed;
            ButtonCancel.Visibility = Visibility.Collapsed;
            ButtonNew.Visibility = Visibility.Visible;
            ButtonDelete.Visibility = Visibility.Visible;
            ButtonNext.Visibility = Visibility.Visible;
            ButtonPrevious.Visibility = Visibility.Visible;
            ButtonCommit.Visibility = Visibility.Visible;
            ButtonCacnelCommit.Visibility = Visibility.Visible;
             ((NotificationConfigurationViewModel)DataContext).ConfirmAdd();
            // Recorded here because a confirmed addition must count as an unsaved edit when the
            // user later tries to discard.
            contactAdded = true;
        }
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            ButtonConfirm.Visibility = Visibility.Collapsed;
            ButtonCancel.Visibility = Visibility.Collapsed;
            ButtonNew.Visibility = Visibility.Visible;
            ButtonDelete.Visibility = Visibility.Visible;
            ButtonNext.Visibility = Visibility.Visible;
            ButtonPrevious.Visibility = Visibility.Visible;
            ButtonCommit.Visibility = Visibility.Visible;
            ButtonCacnelCommit.Visibility = Visibility.Visible;

            ((NotificationConfigurationViewModel)DataContext).CancelAdd();
        }

        private void ButtonCacnelCommit_Click(object sender, RoutedEventArgs e)
        {
            // The prompt appears only when something would be lost; OK closes without sending
            // anything, and Cancel keeps the window open.
            if (contactAdded || ((NotificationConfigurationViewModel)DataContext).deviceNotifications.HasChanged())
            {
                if (MessageBox.Show("Discard changes?", "Confirm exit", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    this.Close();
                }
            }
            else
            {
                this.Close();
            }
        }

        private void ButtonCommit_Click(object sender, RoutedEventArgs e)
        {
            // When Settings report changes, ConfirmAdd runs before the request is built, so the
            // notifications sent are read after that call.
            if (((NotificationConfigurationViewModel)DataContext).Settings.HasChanged())
            {
                ((NotificationConfigurationViewModel)DataContext).ConfirmAdd();
            }
            TViewService.TViewUpdateDeviceNotificationRequest request = new TViewService.TViewUpdateDeviceNotificationRequest();
            request.SessionId = TViewSessionParameters.Instance.SessionId;
            request.newNotifications = ((NotificationConfigurationViewModel)DataContext).deviceNotifications;
            object answer = TViewServerCommHandler.Instance.SendRecieve(request);
            // Only an accepted TViewDeviceNotificationUpdated reply counts as success; a refusal or
            // any other reply keeps the window open with the edits intact so the user can retry.
            if (answer is TViewService.TViewDeviceNotificationUpdated updated && updated.response)
            {
                MessageBox.Show("Notifications updated");
                // Clearing the flag and calling ChangeAccepted before closing means a committed
                // addition is no longer treated as a pending edit.
                contactAdded = false;
                ((NotificationConfigurationViewModel)DataContext).deviceNotifications.ChangeAccepted();
                this.Close();
            }
            else
            {
                MessageBox.Show("Server Error, please try again");
            }
        }
        private void DeviceListCombo_DropDownClosed(object sender, EventArgs e)
        {
            // DropDownClosed also fires when the list closes with nothing selected, and in that
            // case the view model is not reinitialized.
            if (DeviceListCombo.SelectedValue == null)
            {
                return;
            }
            // The string form of the selected value is used as the device name passed to
            // Initialize.
            string deviceName = DeviceListCombo.SelectedValue.ToString();
            ((NotificationConfigurationViewModel)DataContext).Initialize(deviceName);
        }
    }
}
