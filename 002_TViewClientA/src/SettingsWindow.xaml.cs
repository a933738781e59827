/*
 * Edits the client and e-mail settings through a window whose DataContext is a
 * SettingsWindowViewModel, with the values held in its Properties object. When OK is clicked, the
 * temperature unit and the server address and port are copied into the shared
 * TViewConfigurationSys instance and saved. The SMTP values are then sent to the server in a
 * config update request, and the reply is checked. SettingsProperties holds the editable values
 * with their starting defaults and raises PropertyChanged from every setter. Its category,
 * description and display-name attributes group and label the values for any UI that reads them.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        public SettingsWindow()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // The values below are all read from the view model's Properties.
            var x = this.DataContext as SettingsWindowViewModel;
            // The server address and the temperature unit are the client's settings; the e-mail
            // values are the service's SMTP settings.
            TViewService.TViewConfigurationSys.Instance.DisplayinF = x.Properties.ChannelViewInF;
            TViewService.TViewConfigurationSys.Instance.parameters.ServerIPAddress = x.Properties.ServerIPAddress;
            TViewService.TViewConfigurationSys.Instance.parameters.ServerIPPort = x.Properties.ServerPort;

            // The client settings are saved before the server request, so what the server answers
            // does not undo them.
            TViewService.TViewConfigurationSys.Instance.SaveDatabase();
            // smtpPort is text. For example, "587" parses to 587, while empty or non-numeric text
            // falls back to port 25.
            int smtpPort;
            // The sender address is used as both the SMTP user name and the From address.
            TViewService.TViewServerResponse answer = TViewServerCommHandler.Instance.SendRecieve(new TViewService.TViewServerConfigUpdateRequest
            {
                parameters = new TViewService.SMTPEmailConfig
                {
                    Host = x.Properties.smtpClient,
                    Port = int.TryParse(x.Properties.smtpPort, out smtpPort) ? smtpPort : 25,
                    UserName = x.Properties.credentialEmail,
                    Password = x.Properties.credentialPassword,
                    FromAddress = x.Properties.credentialEmail
                }
            });
            // Any reply other than TViewServerConfigUpdateSuccessful only shows a message. The
            // window still closes, and the client settings saved above are kept.
            if (!(answer is TViewService.TViewServerConfigUpdateSuccessful))
                MessageBox.Show("The e-mail settings were not saved by the TView server.");
            this.Close();
        }

        // MainWindow shows this window with Show(), where IsCancel alone does not close it.
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }

    public class SettingsProperties : INotifyPropertyChanged
    {
        private string _serverIPAddress = "127.0.0.1";
        private int _ServerPort = 13000;
        private string _credentialEmail = "";
        /// <summary>
        /// Unlike the other strings, this one starts as null, so the password sent to the server is
        /// null until it is set.
        /// </summary>
        private string _credentialPassword ;
        private string _smtpClient = "";
        private string _smtpPort = "";
        private bool _channelViewInF = true;

        public event PropertyChangedEventHandler PropertyChanged;

        [CategoryAttribute("Server Network Settings")]
        [DescriptionAttribute("Enter the IP Address of the Server.  Enter 127.0.0.1 if TViewService is running on this machine.")]
        [DisplayName("Server IP")]
        public string ServerIPAddress
        {
            get 
            {
                return _serverIPAddress;
            }
            set
            {
                _serverIPAddress = value;
                // Each setter raises PropertyChanged twice. It raises it once with a fixed name,
                // then through OnPropertyChanged with a null name, which WPF bindings treat as
                // every property having changed.
                this.NotifyPropertyChanged("ServerIPAddress");
                OnPropertyChanged();
            }
        }

        [CategoryAttribute("Server Network Settings")]
        [DescriptionAttribute("Enter the IP Port used by TViewService.  Enter 80 if the TViewService is running on this machine.")]
        [DisplayName("Server Port")]
        public int ServerPort
        {
            get
            {
                return _ServerPort;
            }
            set
            {
                _ServerPort = value;
                this.NotifyPropertyChanged("ServerPort");
                OnPropertyChanged();
            }
        }

        [CategoryAttribute("Email Server Settings")]
        [DescriptionAttribute("Enter the email account to be used to send email notifications.")]
        [DisplayName("Sender Address")]
        public string credentialEmail
        {
            get
            {
                return _credentialEmail;
            }
            set
            {
                _credentialEmail = value;
                this.NotifyPropertyChanged("CredentialEmail");
                OnPropertyChanged();
            }
        }


        [CategoryAttribute("Email Server Settings")]
        [DescriptionAttribute("Enter the password for the sending email account.")]
        [DisplayName("Sender Password")]
        public string credentialPassword
        {
            get
            {
                return _credentialPassword;
            }
            set
            {
                _credentialPassword = value;
                this.NotifyPropertyChanged("CredentialPassword");
                OnPropertyChanged();
            }
        }

        [CategoryAttribute("Email Server Settings")]
        [DescriptionAttribute("Enter the SMTP server IP address.")]
        [DisplayName("SMTP Server IP")]
        public string smtpClient
        {
            get
            {
                return _smtpClient;
            }
            set
            {
                _smtpClient = value;
                this.NotifyPropertyChanged("smtpClient");
                OnPropertyChanged();
            }
        }

        [CategoryAttribute("Email Server Settings")]
        [DescriptionAttribute("Enter the port for the SMTP Server.")]
        [DisplayName("SMTP Server Port")]
        public string smtpPort
        {
            get
            {
                return _smtpPort;
            }
            set
            {
                // The port is kept as entered and is only parsed to a number when OK is clicked.
                _smtpPort = value;
                this.NotifyPropertyChanged("smtpPort");
                OnPropertyChanged();
            }
        }

        [CategoryAttribute("Channel View Settings")]
        [DescriptionAttribute("Select units for temperature display")]
        [DisplayName("Display in F")]
        public bool ChannelViewInF
        {
            get
            {
                return _channelViewInF;
            }
            set
            {
                _channelViewInF = value;
                this.NotifyPropertyChanged("ChannelViewInF");
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// CallerMemberName supplies the calling member's name only when no argument is given.
        /// Every setter here passes a name explicitly, so that string is used as written.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// With the default null argument, the event carries a null property name. The handler is
        /// read once into a local, so the null check and the call use the same delegate.
        /// </summary>
        protected virtual void OnPropertyChanged(String? propertyName = null)
        {
            PropertyChangedEventHandler? changed = PropertyChanged;
            if (changed is not null)
            {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
