/*
 * Runs an async command on a worker thread while a modal busy dialog blocks the UI, then shows any
 * error. A dialog is created when none is given, the worker awaits the command, waits out the
 * minimum display time and closes the dialog on the UI thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace TViewClient_A.Utilities
{
    public class ExecuteWithMsg
    {
        public static void DoExecute(Func<Task> cmd, Window dlg = null, string msg = null, Window owner = null)
        {
            string exceptionMessage = null;
            try
            {
                if (dlg == null)
                    Dispatch.ToUi(() => dlg = new BusyDlg(msg: msg)
                        {Owner = owner ?? Application.Current.MainWindow});

                async void DoIt()
                {
                    try
                    {
                        await cmd();
                    }
                    catch (Exception ex)
                    {
                        exceptionMessage = ex.Message;
                    }
                    finally
                    {
                        // A supplied dlg must implement IBusyDlg, or this cast throws.
                        var elapsed = DateTime.UtcNow.Subtract(((IBusyDlg) dlg).StartTime);
                        var remainMs = ((IBusyDlg) dlg).MinDisplayMs - elapsed.TotalMilliseconds;
                        // Example: with a 1000 ms minimum and 300 ms elapsed, the thread sleeps
                        // 700 ms.
                        if (remainMs > 10) // don't bother otherwise
                            Thread.Sleep((int) remainMs);

                        Dispatch.ToUi(() =>
                        {
                            dlg?.Close();
                            dlg = null;
                        });
                    }
                }
                
                new Thread(DoIt).Start();
                // ShowDialog blocks until the worker closes the dialog, so the error check below
                // follows the command's completion.
                Dispatch.ToUi(() => dlg?.ShowDialog());
            }
            finally
            {
                if (exceptionMessage != null)
                    DisplayException(exceptionMessage);
            }
        }

        public static void DisplayException(string exceptionMessage)
        {
            // The red background marks the message as an error.
            var color = Color.FromRgb(220, 55, 55);
            var dlg = new MessageDlg("Error", exceptionMessage, color) {Owner = Application.Current.MainWindow};
            dlg.ShowDialog();
        }
    }
}
