/*
 * Shows a modal window that asks a question and collects a text answer, optionally checking it as
 * an email address or IP address. The answer is checked when OK is clicked. It only closes with a
 * true DialogResult once the check passes, so the caller can read Answer after ShowDialog returns
 * true.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for SimpleInput.xaml
    /// </summary>

    public partial class SimpleInput : Window
    {
        /// <summary>
        /// Chooses which check btnDialogOk_Click applies. It is fixed for the lifetime of the
        /// window.
        /// </summary>
        private SimpleInputType inType;
        public SimpleInput( string question, string defaultAnwser = "", SimpleInputType inputType = SimpleInputType.None) 
        {
            inType = inputType; 
            InitializeComponent();
            lblQuestion.Content = question;
            txtAnswer.Text = defaultAnwser;
        }

        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            // When a check fails, the question label is replaced by an error message and the text
            // is selected for retyping. DialogResult stays unset, so the window remains open.
            switch(inType)
            {
                case SimpleInputType.Email:
                    string rfc822EmailPattern = @"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$";
                    string rfc5322EmailPattern = @"(?i)^[A-Z0-9._%+-]{1,64}@(?:[A-Z0-9-]{1,63}\.){1,125}[A-Z]{2,63}$";
                    if (!System.Text.RegularExpressions.Regex.IsMatch(txtAnswer.Text, rfc822EmailPattern) &&
                        !System.Text.RegularExpressions.Regex.IsMatch(txtAnswer.Text, rfc5322EmailPattern))
                    {
                        lblQuestion.Content = "Please enter a valid email.";
                        txtAnswer.Select(0, txtAnswer.Text.Length);
                        txtAnswer.Focus();
                        break;
                    }
                    DialogResult = true;
                    break;
                case SimpleInputType.IPAddress:
                    // IPAddress.TryParse accepts both IPv4 and IPv6 text.
                    if (! IPAddress.TryParse(txtAnswer.Text, out _))
                    {
                        lblQuestion.Content = "Please enter a valid IP Address.";
                        txtAnswer.Select(0, txtAnswer.Text.Length);
                        txtAnswer.Focus();
                        break;
                    }
                    DialogResult = true;
                    break;
                case SimpleInputType.None:
                    DialogResult = true;
                    break;
                // Any other enum value leaves the dialog open.
                default:
                    break;

            }
        }

        public string Answer
        {
            get { return txtAnswer.Text; }
        }

        /// <summary>
        /// Selecting the text once rendering finishes lets the user overtype the default answer
        /// directly.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            txtAnswer.SelectAll();
            txtAnswer.Focus();
        }
    }

}
