using System;
using System.Windows;
using System.Text.RegularExpressions;
using System.Net;

namespace TViewClient_A
{
    /// <summary>
    /// Chooses which check the OK button applies before the dialog closes.
    /// </summary>
    public enum SimpleInputType
    {

        None = 0,
        Email = 1,
        IPAddress = 2
    }

    /// <summary>
    /// Interaction logic for SimpleInput.xaml
    /// </summary>
    public partial class SimpleInput : Window
    {
        SimpleInputType inType;
        public SimpleInput(string question, string defaultAnwser = "", SimpleInputType inputType = SimpleInputType.None)
        {
            inType = inputType;
            InitializeComponent();
            lblQuestion.Content = question;
            txtAnswer.Text = defaultAnwser;
        }

        /// <summary>
        /// DialogResult is set only for input that passes its check. Invalid input keeps the dialog
        /// open, replaces the question with an error prompt and selects the text for retyping.
        /// </summary>
        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {

            switch (inType)
            {
                case SimpleInputType.None:
                    this.DialogResult = true;
                    break;
                case SimpleInputType.Email:
                    string pattern1 = @"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$";
                    string pattern2 = @"^[A - Z0 - 9._ % +-]{ 1,64}@(?:[A - Z0 - 9 -]{ 1,63}\.){ 1,125}
                    [A-Z]{ 2,63}$";
                    // Input is accepted if either pattern matches.
                    if (!Regex.IsMatch(txtAnswer.Text, pattern1) && !Regex.IsMatch(txtAnswer.Text, pattern2))
                    {
                        lblQuestion.Content = "Please enter a valid email.";
                        txtAnswer.Select(0, txtAnswer.Text.Length);
                        txtAnswer.Focus();
                    }
                    else
                    {
                        this.DialogResult = true;
                    }
                    break;
                case SimpleInputType.IPAddress:
                    IPAddress address;
                    // IPAddress.TryParse also accepts IPv6 and short forms such as "1", unlike the
                    // four-part check in RegisterTV2Window.
                    if (!IPAddress.TryParse(txtAnswer.Text, out address))
                    {
                        lblQuestion.Content = "Please enter a valid IP Address.";
                        txtAnswer.Select(0, txtAnswer.Text.Length);
                        txtAnswer.Focus();
                    }
                    else
                    {
                        this.DialogResult = true;
                    }
                    break;

            }


        }

        /// <summary>
        /// Selecting the default answer lets typing replace it straight away.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            txtAnswer.SelectAll();
            txtAnswer.Focus();
        }

        /// <summary>
        /// Reads the text box live; meaningful after ShowDialog returns true.
        /// </summary>
        public string Answer
        {
            get { return txtAnswer.Text; }
        }
    }
}
