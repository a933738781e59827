using System.Windows;
using System.Windows.Controls;


namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for NotificationConfigurationWindow.xaml
    /// </summary>
    public partial class NotificationConfigurationWindow : Window
    {
        /// <summary>
        /// Set once an added contact is confirmed and cleared only after a successful save; it
        /// makes Close ask before discarding.
        /// </summary>
        bool contactAdded = false;
        public NotificationConfigurationWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// While a new contact is pending, only Confirm and Cancel stay visible, so navigation,
        /// delete, save and close cannot run mid-add.
        /// </summary>
        private void ButtonNew_Click(object sender, RoutedEventArgs e)
        {
            NotificationConfigurationViewModel ncvm = (NotificationConfigurationViewModel)this.DataContext;
            ncvm.AddNewContact();

            ButtonConfirm.Visibility = System.Windows.Visibility.Visible;
            ButtonCancel.Visibility = System.Windows.Visibility.Visible;
            ButtonNew.Visibility = System.Windows.Visibility.Hidden;
            ButtonDelete.Visibility = System.Windows.Visibility.Hidden;
            ButtonNext.Visibility = System.Windows.Visibility.Hidden;
            ButtonPrevious.Visibility = System.Windows.Visibility.Hidden;
            ButtonCommit.Visibility = Visibility.Hidden;
            ButtonCacnelCommit.Visibility = Visibility.Hidden;

        }

        private void ButtonPrevious_Click(object sender, RoutedEventArgs e)
        {
            NotificationConfigurationViewModel ncvm = (NotificationConfigurationViewModel)this.DataContext;
            ncvm.PreviousContact();
        }

        private void ButtonNext_Click(object sender, RoutedEventArgs e)
        {
            NotificationConfigurationViewModel ncvm = (NotificationConfigurationViewModel)this.DataContext;
            ncvm.NextContact();
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            NotificationConfigurationViewModel ncvm = (NotificationConfigurationViewModel)this.DataContext;
            ncvm.DeleteContact();
        }

        /// <summary>
        /// Restores the normal button set before confirming the pending contact.
        /// </summary>
        private void ButtonConfirm_Click(object sender, RoutedEventArgs e)
        {
            ButtonConfirm.Visibility = System.Windows.Visibility.Hidden;
            ButtonCancel.Visibility = System.Windows.Visibility.Hidden;
            ButtonNew.Visibility = System.Windows.Visibility.Visible;
            ButtonDelete.Visibility = System.Windows.Visibility.Visible;
            ButtonNext.Visibility = System.Windows.Visibility.Visible;
            ButtonPrevious.Visibility = System.Windows.Visibility.Visible;
            ButtonCommit.Visibility = Visibility.Visible;
            ButtonCacnelCommit.Visibility = Visibility.Visible;
            NotificationConfigurationViewModel ncvm = (NotificationConfigurationViewModel)this.DataContext;
            ncvm.ConfirmAdd();
            contactAdded = true;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            ButtonConfirm.Visibility = System.Windows.Visibility.Hidden;
            ButtonCancel.Visibility = System.Windows.Visibility.Hidden;
            ButtonNew.Visibility = System.Windows.Visibility.Visible;
            ButtonDelete.Visibility = System.Windows.Visibility.Visible;
            ButtonNext.Visibility = System.Windows.Visibility.Visible;
            ButtonPrevious.Visibility = System.Windows.Visibility.Visible;
            ButtonCommit.Visibility = Visibility.Visible;
            ButtonCacnelCommit.Visibility = Visibility.Visible;
            NotificationConfigurationViewModel ncvm = (NotificationConfigurationViewModel)this.DataContext;
            ncvm.CancelAdd();
        }

        private void ButtonCacnelCommit_Click(object sender, RoutedEventArgs e)
        {
            // Closing prompts when a contact was added or the device notifications report changes;
            // with neither, the window closes at once.
            if (contactAdded == true || ((NotificationConfigurationViewModel)this.DataContext).deviceNotifications.HasChanged() == true)
            {

                MessageBoxResult mbr = System.Windows.MessageBox.Show("Discard changes?", "Confirm exit", System.Windows.MessageBoxButton.YesNo);
                if (mbr == MessageBoxResult.Yes)
                {
                    this.Close();

                }
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Pending contact settings are confirmed first so they are part of the device
        /// notifications sent below.
        /// </summary>
        private void ButtonCommit_Click(object sender, RoutedEventArgs e)
        {
            // check if contact settings need saving before closing window
            if (((NotificationConfigurationViewModel)this.DataContext).Settings.HasChanged() == true)
            {
                ((NotificationConfigurationViewModel)this.DataContext).ConfirmAdd();
            }
            
            TViewService.TViewUpdateDeviceNotificationRequest updateNotifications = new TViewService.TViewUpdateDeviceNotificationRequest();
            updateNotifications.SessionId = TViewClient.TViewSessionParameters.Instance.SessionId;
            updateNotifications.newNotifications = ((NotificationConfigurationViewModel)this.DataContext).deviceNotifications;

            var response = TViewClient.TViewServerCommHandler.Instance.SendRecieve(updateNotifications);
            // Only an exact TViewDeviceNotificationUpdated response counts as success; any other
            // response type keeps the window open for a retry.
            if (response.GetType() == typeof(TViewService.TViewDeviceNotificationUpdated))
            {
                System.Windows.MessageBox.Show("Notifications updated");
                this.contactAdded = false;
                ((NotificationConfigurationViewModel)this.DataContext).deviceNotifications.ChangeAccepted();
                this.Close();
            }
            else
            {
                System.Windows.MessageBox.Show("Server Error, please try again");
            }
        }
    }
}
