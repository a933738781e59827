/*
 * A wait window that records when it was created and its minimum display time, so a caller can
 * keep it open long enough, and shows a message text.
 */
using System;
using System.Windows;

namespace TViewClient_A.Utilities
{
    /// <summary>
    /// Interaction logic for BusyDlg.xaml
    /// </summary>
    public partial class BusyDlg : Window, IBusyDlg
    {
        private const string defaultMsg = "Please wait...";

        public int MinDisplayMs { get; set; }
        public DateTime StartTime { get; set; }

        public BusyDlg(int minDisplayMs = 1000, string msg = null)
        {
            InitializeComponent();
            // With DataContext set to the window itself, its own properties are the binding
            // source.
            DataContext = this;

            MinDisplayMs = minDisplayMs;
            StartTime = DateTime.UtcNow;

            MessageText = msg ?? defaultMsg;
        }

        public string MessageText { get; set; }
    }
}
