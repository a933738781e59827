/*
 * Main window of a Windows Forms client that talks to a TView server. Its constructor builds the
 * controls and then runs a modal logon, whose result switches the Application menu's Logon, Logoff
 * and Chart items. The menu strip and six toolbar buttons both lead to the same handlers, because
 * each button pops a context menu that repeats one top-level menu. The handlers open chart
 * windows, manage TV2 devices, export samples, administer users and show the activity log. Server
 * calls go through TViewServerCommHandler.Instance.SendRecieve, carrying the session id from
 * TViewSessionParameters.Instance. AddChartWindow keeps activeMonitors and the two Close submenus
 * in step as chart windows open and close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Drawing.Printing;
using TViewService;

namespace TViewClient
{
    /// <summary>
    /// The application's main form; every handler below runs on its UI thread.
    /// </summary>
    public class TViewClient : Form
    {
        /// <summary>
        /// Wraps CloseMonitor so CloseAllMenuItem_Click can post a form's Close to that form's own
        /// thread with BeginInvoke.
        /// </summary>
        public delegate void CloseDelegate(Form fm);
        /// <summary>
        /// Wraps GetMonitorThread so CloseAllMenuItem_Click can fetch a readings form's thread
        /// through Invoke.
        /// </summary>
        public delegate Thread GetThreadDelegate(TViewCurrentReading fm);

        public static string GlobalString;
        private TViewClient mainForm;
        private System.ComponentModel.IContainer components;
        private MenuStrip TViewMenuStrip;
        private ToolStripMenuItem applicationMenuItem;
        private ToolStripMenuItem logonMenuItem;
        private ToolStripMenuItem logoffMenuItem;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripMenuItem monitorMenuItem;
        private ToolStripMenuItem openFromTV2MenuItem;
        private ToolStripMenuItem openFromFileMenuItem;
        private ToolStripMenuItem closeMenuItem;
        private ToolStripMenuItem closeAllMenuItem;
        private ToolStripMenuItem devicesToolStripMenuItem;
        private ToolStripMenuItem addTV2ToolStripMenuItem;
        private Button logonButton;
        private Button chartButton;
        private Button deviceButton;
        private Button exportButton;
        private Button adminButton;
        private Button helpButton;
        private PictureBox pictureBox1;
        private ToolStripMenuItem exportToolStripMenuItem;
        private ToolStripMenuItem adminToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem editTV2ToolStripMenuItem1;
        private ToolStripMenuItem removeTV2ToolStripMenuItem;
        private ToolStripMenuItem alertsToolStripMenuItem1;
        private ToolStripMenuItem exportXLSToolStripMenuItem;
        private ToolStripMenuItem exportFileToolStripMenuItem;
        private ToolStripMenuItem addUserToolStripMenuItem;
        private ToolStripMenuItem editUserToolStripMenuItem;
        private ToolStripMenuItem removeUserToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem tViewManualToolStripMenuItem;
        private ContextMenuStrip helpMenu;
        private ToolStripMenuItem aboutTViewMonitorToolStripMenuItem;
        private ToolStripMenuItem tViewMonitorManualToolStripMenuItem;
        private ContextMenuStrip adminMenu;
        private ToolStripMenuItem addUserToolStripMenuItem1;
        private ToolStripMenuItem editUserToolStripMenuItem1;
        private ToolStripMenuItem removeUserToolStripMenuItem1;
        private ContextMenuStrip exportMenu;
        private ToolStripMenuItem exportXLSToolStripMenuItem1;
        private ToolStripMenuItem exportFileToolStripMenuItem1;
        private ContextMenuStrip deviceMenu;
        private ToolStripMenuItem newTV2ToolStripMenuItem;
        private ToolStripMenuItem editTV2ToolStripMenuItem;
        private ToolStripMenuItem alertsToolStripMenuItem;
        private ContextMenuStrip monitorMenu;
        private ToolStripMenuItem currentReadingToolStripMenuItem;
        private ToolStripMenuItem historicalReadingToolStripMenuItem;
        private ToolStripMenuItem closeReadingToolStripMenuItem;
        private ToolStripMenuItem closeAllToolStripMenuItem;
        private ContextMenuStrip logonMenu;
        private ToolStripMenuItem logonToolStripMenuItem;
        private ToolStripMenuItem logoffToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem activityLogToolStripMenuItem;
        private ToolStripMenuItem acrivityLogToolStripMenuItem;
        private ToolStripMenuItem removeTV2ToolStripMenuItem1;
        private System.Drawing.Point NextMonitorPoint = new System.Drawing.Point(0, 0);
        /// <summary>
        /// Holds every chart window opened through AddChartWindow; each is removed by its
        /// FormClosed handler, and CloseAllMenuItem_Click walks the list and then clears it.
        /// </summary>
        private List<Form> activeMonitors = new List<Form>();
        private ToolStripMenuItem profileToolStripMenuItem;

        /// <summary>
        /// Target of CloseDelegate; it runs on whichever thread the delegate is invoked on, so
        /// callers reach it through BeginInvoke to close the form on its own thread.
        /// </summary>
        public void CloseMonitor(Form fm)
        {
            fm.Close();
        }
        /// <summary>
        /// Target of GetThreadDelegate; returns the thread that the readings form hands back from
        /// GetThread.
        /// </summary>
        public Thread GetMonitorThread(TViewCurrentReading fm)
        {
            return fm.GetThread();
        }

        /// <summary>
        ///  Default constructor.
        /// </summary>
        public TViewClient()
        {
            mainForm = this;
            // Must run before CreateSendLogonRequest, because EnableForm and DisableForm set
            // properties on menu items that only exist after this call.
            InitializeComponent();

            // The logon dialog is modal and runs inside the constructor, so the user answers it
            // before the main window is shown.
            CreateSendLogonRequest();
        }

        /// <summary>
        /// Maps the logon dialog's result to the form state: OK enables, Cancel disables, and any
        /// other result (for example Abort) disables and reports the server as unreachable.
        /// </summary>
        private void CreateSendLogonRequest()
        {
            TViewLogon LogonPrompt = new TViewLogon();
            DialogResult LogonResult = LogonPrompt.ShowDialog();
            if (LogonResult == DialogResult.Cancel)
            {
                DisableForm();
            }
            else if(LogonResult == DialogResult.OK)
            {
                EnableForm();
            }
            else
            {
                DisableForm();
                MessageBox.Show("CE001: TView Server is unreachable.", "Communication Error");
            }

        }

      /// <summary>
      /// Only the three Application-menu items change here; the toolbar buttons, their context
      /// menus and the Devices, Export and Admin menus stay enabled.
      /// </summary>
      public void DisableForm()
        {
            logonMenuItem.Enabled = true;
            logoffMenuItem.Enabled = false;
            monitorMenuItem.Enabled = false;
        }

        public void EnableForm()
        {
            logonMenuItem.Enabled = false;
            logoffMenuItem.Enabled = true;
            monitorMenuItem.Enabled = true;
        }

                /// <summary>
                /// Open the Logon menu in response to the click of the Logon form button
                /// </summary>
                /// <param name="sender"></param>
                /// <param name="e"></param>
        private void LogonButton_Click(object sender, EventArgs e)
        {
            // The point (0, Height) is in button coordinates, so the menu opens at the button's
            // lower-left corner; for this 128-pixel button at form y 24, that is form y 152.
            logonMenu.Show(logonButton, new System.Drawing.Point(0, logonButton.Height));
        }


        /// <summary>
        /// Open the Chart menu in response to the click of the Chart form button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChartButton_Click(object sender, EventArgs e)
        {
            monitorMenu.Show(chartButton, new System.Drawing.Point(0, chartButton.Height));
        }

        /// <summary>
        /// Open the Devices menu in response to the click of the Device form button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceButton_Click(object sender, EventArgs e)
        {
            deviceMenu.Show(deviceButton, new System.Drawing.Point(0, deviceButton.Height));
        }

        /// <summary>
        /// Open the Export menu in response to the click of the Export form button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportButton_Click(object sender, EventArgs e)
        {
            exportMenu.Show(exportButton, new System.Drawing.Point(0, exportButton.Height));
        }

        /// <summary>
        /// Open the Admin menu in response to the click of the Admin form button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AdminButton_Click(object sender, EventArgs e)
        {
            adminMenu.Show(adminButton, new System.Drawing.Point(0, adminButton.Height));
        }

        /// <summary>
        /// Open the Help menu in response to the click of the Help form button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpButton_Click(object sender, EventArgs e)
        {
            helpMenu.Show(helpButton, new System.Drawing.Point(0, helpButton.Height));
        }

        /// <summary>
        /// Generate a TView Client Logon request.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LogonMenuItem_Click(object sender, EventArgs e)
        {
            CreateSendLogonRequest();
        }

        /// <summary>
        /// Generate a TView Client Logoff request.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LogoffMenuItem_Click(object sender, EventArgs e)
        {
            TViewService.TViewLogoffMessage logoff = new TViewService.TViewLogoffMessage();
            // The logoff request carries the current session id so the server knows which session
            // to end.
            logoff.SessionId = TViewSessionParameters.Instance.SessionId;
            TViewService.TViewClientRequest request = logoff as TViewService.TViewClientRequest;

            TViewService.TViewServerResponse response = TViewServerCommHandler.Instance.SendRecieve(request);
            // This is an exact type test, so any other response, including a type derived from
            // TViewLogoffAck, produces the message.
            if (response.GetType() != typeof(TViewService.TViewLogoffAck))
            {
                MessageBox.Show(string.Format("Unexpected server response: {0}", response.GetType().ToString()));
            }

            // The form is disabled whatever the server answered.
            DisableForm();
        }

        /// <summary>
        /// Shut down the application in response to the click of the Exit menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExitMenuItem_Click(object sender, EventArgs e)
        {
            ShutdownTView();
        }

        /// <summary>
        /// Spawn a new monitor form in response to a click of the open chart menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrentReadingsMenuItem_Click(object sender, EventArgs e)
        {

            TViewTV2ListForm tv2SelectionForm = new TViewTV2ListForm();
            DialogResult selectionResult = tv2SelectionForm.ShowDialog();

            if (selectionResult == DialogResult.OK)
            {
                // The picker's text is split at '-' and the second piece is kept, so "Lab-1234"
                // gives "1234" and "a-b-c" gives "b"; text with no '-' makes [1] throw
                // IndexOutOfRangeException.
                string tv2Name = tv2SelectionForm.SelectedTV2.Split('-')[1];

                TViewCurrentReading newMonitorForm = new TViewCurrentReading(tv2Name);
                // Registered before Show so the FormClosed handler is in place before the window
                // can close; the form's Text at this moment becomes its menu label.
                AddChartWindow(newMonitorForm);
                newMonitorForm.Show();
            }

        }

        /// <summary>
        /// Show the device selection dialog in response to a click of the historical readings menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HistoricalReadingsMenuItem_Click(object sender, EventArgs e)
        {
            List<string> unit;

            TViewTV2ListForm tv2SelectionForm = new TViewTV2ListForm();

            DialogResult selectionResult = tv2SelectionForm.ShowDialog();
            if (selectionResult != DialogResult.OK)
            {
                return;
            }
            // unit[1] is the serial, by the same '-' split as in CurrentReadingsMenuItem_Click.
            unit = tv2SelectionForm.SelectedTV2.Split('-').ToList<string>();
            TViewDateRangeForm range = new TViewDateRangeForm();
            TViewSampleExport history;
            // Short-circuit order: samples are requested only after the range dialog returns OK,
            // and history is assigned inside the test; when RequestSamples returns null it has
            // already told the user, and no chart opens.
            if (range.ShowDialog() == DialogResult.OK && (history = RequestSamples(unit[1], range)) != null)
            {
                TViewHistoricalReading chart = new TViewHistoricalReading(history, range.StartTime, range.EndTime);
                AddChartWindow(chart);
                chart.Show();
            }
        }

        /// <summary>
        /// The serial number of the TV2 that the user picks, or null.
        /// </summary>
        private string PickTV2()
        {
            TViewTV2ListForm tv2SelectionForm = new TViewTV2ListForm();
            // Returns null when the picker is cancelled; otherwise the second '-' piece of the
            // selection, for example "Lab-1234" gives "1234".
            return tv2SelectionForm.ShowDialog() == DialogResult.OK ? tv2SelectionForm.SelectedTV2.Split('-')[1] : null;
        }

        /// <summary>
        /// The samples of the TV2 in the range; null, after telling the user, when the service cannot be reached.
        /// </summary>
        private TViewSampleExport RequestSamples(string serial, TViewDateRangeForm range)
        {
            // A null result is taken to mean the service could not be reached.
            TViewSampleExport samples = TViewSampleExport.Request(serial, range.StartTime, range.EndTime);
            if (samples == null)
            {
                MessageBox.Show("CE001: TView Server is unreachable.", "Communication Error");
            }
            return samples;
        }

        /// <summary>
        /// Lists a chart window under Close Chart and Close Reading until it closes.
        /// </summary>
        private void AddChartWindow(Form chart)
        {
            activeMonitors.Add(chart);
            // Two separate items are needed because a ToolStripItem belongs to one owner at a
            // time, and adding the same item to a second DropDownItems collection would move it
            // there; Tag carries the form so CloseChartMenuItem_Click knows what to close.
            ToolStripMenuItem[] items = { new ToolStripMenuItem(chart.Text, null, CloseChartMenuItem_Click) { Tag = chart },
                new ToolStripMenuItem(chart.Text, null, CloseChartMenuItem_Click) { Tag = chart } };
            closeMenuItem.DropDownItems.Add(items[0]);
            closeReadingToolStripMenuItem.DropDownItems.Add(items[1]);
            // The lambda captures this chart and its two items, so however the window closes (its
            // own close box, Close Chart or Close All), both menu entries and the list entry are
            // removed.
            chart.FormClosed += (sender, e) =>
            {
                activeMonitors.Remove(chart);
                closeMenuItem.DropDownItems.Remove(items[0]);
                closeReadingToolStripMenuItem.DropDownItems.Remove(items[1]);
            };
        }

        /// <summary>
        /// Close the chart window that was picked from the Close Chart list.
        /// </summary>
        private void CloseChartMenuItem_Click(object sender, EventArgs e)
        {
            // Only entries made by AddChartWindow carry a form in Tag; the parent Close Chart and
            // Close Reading items are wired to this handler too, but with no Tag, so clicking them
            // does nothing.
            Form chart = ((ToolStripItem)sender).Tag as Form;
            if (chart != null)
            {
                chart.Close();
            }
        }

        /// <summary>
        /// Close all of the monitor forms.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseAllMenuItem_Click(object sender, EventArgs e)
        {
            // activeMonitors holds readings forms, whose polling threads are stopped, and historical charts.
            foreach (Form i in activeMonitors)
            {
                // Each form gets its own try, so one failing form is reported and the loop goes on
                // to the rest.
                try
                {
                    // Invoke runs GetMonitorThread on the monitor's thread and returns its polling
                    // thread; on the monitor's own thread it runs at once.
                    Thread th = i is TViewCurrentReading ? (Thread)i.Invoke(new GetThreadDelegate(GetMonitorThread), new object[] { i }) : null;
                    // Posting with BeginInvoke, instead of calling Close directly, stops the
                    // FormClosed handler (which removes the form from activeMonitors) from running
                    // inside this foreach when the form shares this thread; a direct Close would
                    // change the list during enumeration and throw.
                    i.BeginInvoke(new CloseDelegate(CloseMonitor), new object[] { i });
                    if (th != null)
                    {
                        // The polling thread is aborted right after the close is posted, so the
                        // form may still be open at this point.
                        th.Abort();
                    }
                }
                catch (Exception x)
                {
                    MessageBox.Show(x.ToString(), "Exception!");
                }
            }
            // Forms whose posted close runs later find themselves already gone from the list, and
            // List.Remove then simply returns false.
            activeMonitors.Clear();
            // Only the Close Chart list is emptied here; each Close Reading entry is removed by
            // its form's FormClosed handler.
            closeMenuItem.DropDownItems.Clear();
        }

        private void AddTV2MenuItem_Click(object sender, EventArgs e)
        {
            TViewRegistrationForm regWindow = new TViewRegistrationForm();

            DialogResult userInput = regWindow.ShowDialog();
            // disposed here: under Mono a form left to the finalizer lays out its own fonts after they are gone
            regWindow.Dispose();
        }

        private void EditTV2MenuItem_Click(object sender, EventArgs e)
        {
            // A null serial means the picker was cancelled, so no request is sent.
            string serial = PickTV2();
            if (serial == null)
            {
                return;
            }
            // The as-cast turns any response other than TViewDeviceInfo into null.
            TViewDeviceInfo device = TViewServerCommHandler.Instance.SendRecieve(
                new TViewGetActiveDevice { SessionId = TViewSessionParameters.Instance.SessionId, SerialNumber = serial }) as TViewDeviceInfo;
            // A null reply and a reply with no Info are both reported as the server being
            // unreachable.
            if (device == null || device.Info == null)
            {
                MessageBox.Show("CE001: TView Server is unreachable.", "Communication Error");
                return;
            }
            // The using block disposes the form as soon as the dialog closes, for the same reason
            // AddTV2MenuItem_Click disposes its form.
            using (TViewRegistrationForm regWindow = new TViewRegistrationForm(device))
            {
                regWindow.ShowDialog();
            }
        }

        private void RemoveTV2MenuItem_Click(object sender, EventArgs e)
        {
            string serial = PickTV2();
            // With no serial the question is skipped and treated as Cancel; Yes removes the device
            // and its downloaded data, No removes the device only, and Cancel stops.
            DialogResult answer = serial == null ? DialogResult.Cancel : MessageBox.Show(
                string.Format("Remove TV2 {0}?\nYes: remove its downloaded data too. No: keep the data.", serial), "Remove TV2", MessageBoxButtons.YesNoCancel);
            if (answer == DialogResult.Cancel)
            {
                return;
            }
            // removeData is true only when the answer was Yes, since No has already been the only
            // other answer to get here.
            TViewDeviceRemoved removed = TViewServerCommHandler.Instance.SendRecieve(new TViewDeleteTV2
            {
                SessionId = TViewSessionParameters.Instance.SessionId,
                deviceSerial = serial,
                removeData = answer == DialogResult.Yes
            }) as TViewDeviceRemoved;
            // Any reply other than a TViewDeviceRemoved with success set, including no reply, is
            // shown as "not removed".
            MessageBox.Show(removed != null && removed.success ? "TV2 " + serial + " removed." : "TV2 " + serial + " was not removed.", "Remove TV2");
        }

        private void AlertsMenuItem_Click(object sender, EventArgs e)
        {
            string serial = PickTV2();
            if (serial != null)
            {
                new TViewAlertsForm(serial).ShowDialog();
            }
        }

        private void ExportXLSMenuItem_Click(object sender, EventArgs e)
        {
            // Shares the pick, range and file flow with ExportFileMenuItem_Click; only the file
            // filter and the save method differ.
            ExportSamples("Excel workbook (*.xlsx)|*.xlsx", (samples, path) => samples.SaveXLS(path));
        }

        private void ExportFileMenuItem_Click(object sender, EventArgs e)
        {
            ExportSamples("Comma-separated text (*.csv)|*.csv", (samples, path) => samples.SaveFile(path));
        }

        /// <summary>
        /// Saves the samples of a picked TV2 for a range of time in the file the user names.
        /// </summary>
        private void ExportSamples(string fileFilter, Action<TViewSampleExport, string> save)
        {
            // The TV2 picker comes first; the range dialog is created but only shown when a serial
            // was picked, because of short-circuit evaluation.
            string serial = PickTV2();
            TViewDateRangeForm range = new TViewDateRangeForm();
            if (serial == null || range.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // The suggested name is "TV2" followed by the serial, for example "TV21234".
            SaveFileDialog file = new SaveFileDialog { Filter = fileFilter, FileName = "TV2" + serial };
            TViewSampleExport samples;
            // Samples are fetched only after a file is chosen, so cancelling the save dialog sends
            // no request; a null result has already been reported by RequestSamples.
            if (file.ShowDialog() == DialogResult.OK && (samples = RequestSamples(serial, range)) != null)
            {
                save(samples, file.FileName);
            }
        }

        /// <summary>
        /// Add a user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddUserMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the same three-way result mapping as CreateSendLogonRequest, so cancelling this
            // dialog also disables the Logoff and Chart items.
            TViewUserForm UserForm = new TViewUserForm(UserCommand.ADDUSER);

            DialogResult addUsrResult = UserForm.ShowDialog();
            if (addUsrResult == DialogResult.Cancel)
            {
                DisableForm();
            }
            else if (addUsrResult == DialogResult.OK)
            {
                EnableForm();
            }
            else
            {
                DisableForm();
                MessageBox.Show("CE001: TView Server is unreachable.", "Communication Error");
            }
        }
        /// <summary>
        /// Edit a user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditUserMenuItem_Click(object sender, EventArgs e)
        {
            // Same result mapping as AddUserMenuItem_Click; a Cancel here also disables the form.
            TViewUserForm UserForm = new TViewUserForm(UserCommand.EDITUSER);

            DialogResult addUsrResult = UserForm.ShowDialog();
            if (addUsrResult == DialogResult.Cancel)
            {
                DisableForm();
            }
            else if (addUsrResult == DialogResult.OK)
            {
                EnableForm();
            }
            else
            {
                DisableForm();
                MessageBox.Show("CE001: TView Server is unreachable.", "Communication Error");
            }
        }
        /// <summary>
        /// Remove a user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveUserMenuItem_Click(object sender, EventArgs e)
        {
            // Same result mapping as AddUserMenuItem_Click; a Cancel here also disables the form.
            TViewUserForm UserForm = new TViewUserForm(UserCommand.DELETEUSER);

            DialogResult addUsrResult = UserForm.ShowDialog();
            if (addUsrResult == DialogResult.Cancel)
            {
                DisableForm();
            }
            else if (addUsrResult == DialogResult.OK)
            {
                EnableForm();
            }
            else
            {
                DisableForm();
                MessageBox.Show("CE001: TView Server is unreachable.", "Communication Error");
            }
        }

        private void ActivityLogMenuItem_Click(object sender, EventArgs e)
        {
            // The as-cast gives null for any response other than TViewActivityLog, and that null
            // is reported as the server being unreachable.
            TViewActivityLog log = TViewServerCommHandler.Instance.SendRecieve(
                new TViewGetActivityLog { SessionId = TViewSessionParameters.Instance.SessionId }) as TViewActivityLog;
            if (log == null)
            {
                MessageBox.Show("CE001: TView Server is unreachable.", "Communication Error");
                return;
            }
            // The log window is built in code with an 800 by 500 client area and shown without a
            // modal wait.
            Form window = new Form { Text = "Activity Log", ClientSize = new Size(800, 500) };
            // The lines are joined with Environment.NewLine; WordWrap is off and both scroll bars
            // are on, so each log line keeps to one row.
            window.Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false,
                Dock = DockStyle.Fill, Text = string.Join(Environment.NewLine, log.lines) });
            window.Show();
        }

        private void AboutMenuItem_Click(object sender, EventArgs e)
        {
            var about = new AboutWindow();
            about.Show();
        }

        private void TViewManualMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The relative file name is resolved against the process's current directory; any
                // exception from the launch is caught.
                System.Diagnostics.Process.Start("TView Software Users Guide.pdf");
            }
            catch (Exception)
            {
                new MessageBoxOK("Unable to locate user's guide in installation directory.");
            }
        }

        /// <summary>
        /// Do the steps neede to shut down the application.
        /// </summary>
        public void ShutdownTView()
        {
            // Application.Exit closes every open form and ends the message loops, including any
            // chart windows still open.
            Application.Exit();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the six context menus, which were created with it as their
            // container, so disposing it disposes them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menu strip, then six 128-pixel buttons in a row at y 24 (x = 0, 128, 256,
        /// 384, 512, 640) and the background picture below them at y 158; each button's context
        /// menu repeats one top-level menu and is wired to the same handlers. Layout is suspended
        /// while the controls are set up and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TViewClient));
            this.TViewMenuStrip = new MenuStrip();
            this.applicationMenuItem = new ToolStripMenuItem();
            this.logonMenuItem = new ToolStripMenuItem();
            this.logoffMenuItem = new ToolStripMenuItem();
            this.profileToolStripMenuItem = new ToolStripMenuItem();
            this.exitMenuItem = new ToolStripMenuItem();
            this.monitorMenuItem = new ToolStripMenuItem();
            this.openFromTV2MenuItem = new ToolStripMenuItem();
            this.openFromFileMenuItem = new ToolStripMenuItem();
            this.closeMenuItem = new ToolStripMenuItem();
            this.closeAllMenuItem = new ToolStripMenuItem();
            this.devicesToolStripMenuItem = new ToolStripMenuItem();
            this.addTV2ToolStripMenuItem = new ToolStripMenuItem();
            this.editTV2ToolStripMenuItem1 = new ToolStripMenuItem();
            this.removeTV2ToolStripMenuItem = new ToolStripMenuItem();
            this.alertsToolStripMenuItem1 = new ToolStripMenuItem();
            this.exportToolStripMenuItem = new ToolStripMenuItem();
            this.exportXLSToolStripMenuItem = new ToolStripMenuItem();
            this.exportFileToolStripMenuItem = new ToolStripMenuItem();
            this.adminToolStripMenuItem = new ToolStripMenuItem();
            this.addUserToolStripMenuItem = new ToolStripMenuItem();
            this.editUserToolStripMenuItem = new ToolStripMenuItem();
            this.removeUserToolStripMenuItem = new ToolStripMenuItem();
            this.activityLogToolStripMenuItem = new ToolStripMenuItem();
            this.helpToolStripMenuItem = new ToolStripMenuItem();
            this.aboutToolStripMenuItem = new ToolStripMenuItem();
            this.tViewManualToolStripMenuItem = new ToolStripMenuItem();
            this.pictureBox1 = new PictureBox();
            this.helpButton = new Button();
            this.helpMenu = new ContextMenuStrip(this.components);
            this.aboutTViewMonitorToolStripMenuItem = new ToolStripMenuItem();
            this.tViewMonitorManualToolStripMenuItem = new ToolStripMenuItem();
            this.adminButton = new Button();
            this.adminMenu = new ContextMenuStrip(this.components);
            this.addUserToolStripMenuItem1 = new ToolStripMenuItem();
            this.editUserToolStripMenuItem1 = new ToolStripMenuItem();
            this.removeUserToolStripMenuItem1 = new ToolStripMenuItem();
            this.acrivityLogToolStripMenuItem = new ToolStripMenuItem();
            this.exportButton = new Button();
            this.exportMenu = new ContextMenuStrip(this.components);
            this.exportXLSToolStripMenuItem1 = new ToolStripMenuItem();
            this.exportFileToolStripMenuItem1 = new ToolStripMenuItem();
            this.deviceButton = new Button();
            this.deviceMenu = new ContextMenuStrip(this.components);
            this.newTV2ToolStripMenuItem = new ToolStripMenuItem();
            this.editTV2ToolStripMenuItem = new ToolStripMenuItem();
            this.removeTV2ToolStripMenuItem1 = new ToolStripMenuItem();
            this.alertsToolStripMenuItem = new ToolStripMenuItem();
            this.chartButton = new Button();
            this.monitorMenu = new ContextMenuStrip(this.components);
            this.currentReadingToolStripMenuItem = new ToolStripMenuItem();
            this.historicalReadingToolStripMenuItem = new ToolStripMenuItem();
            this.closeReadingToolStripMenuItem = new ToolStripMenuItem();
            this.closeAllToolStripMenuItem = new ToolStripMenuItem();
            this.logonButton = new Button();
            this.logonMenu = new ContextMenuStrip(this.components);
            this.logonToolStripMenuItem = new ToolStripMenuItem();
            this.logoffToolStripMenuItem = new ToolStripMenuItem();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.TViewMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.helpMenu.SuspendLayout();
            this.adminMenu.SuspendLayout();
            this.exportMenu.SuspendLayout();
            this.deviceMenu.SuspendLayout();
            this.monitorMenu.SuspendLayout();
            this.logonMenu.SuspendLayout();
            this.SuspendLayout();
            //
            // TViewMenuStrip
            //
            this.TViewMenuStrip.Items.AddRange(new ToolStripItem[] {
            this.applicationMenuItem,
            this.monitorMenuItem,
            this.devicesToolStripMenuItem,
            this.exportToolStripMenuItem,
            this.adminToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.TViewMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.TViewMenuStrip.Name = "TViewMenuStrip";
            this.TViewMenuStrip.Size = new System.Drawing.Size(767, 24);
            this.TViewMenuStrip.TabIndex = 0;
            this.TViewMenuStrip.Text = "menuStrip1";
            //
            // applicationMenuItem
            //
            this.applicationMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.logonMenuItem,
            this.logoffMenuItem,
            this.profileToolStripMenuItem,
            this.exitMenuItem});
            this.applicationMenuItem.Name = "applicationMenuItem";
            this.applicationMenuItem.Size = new System.Drawing.Size(80, 20);
            this.applicationMenuItem.Text = "Application";
            //
            // logonMenuItem
            //
            this.logonMenuItem.Name = "logonMenuItem";
            this.logonMenuItem.Size = new System.Drawing.Size(109, 22);
            this.logonMenuItem.Text = "Logon";
            this.logonMenuItem.Click += new EventHandler(this.LogonMenuItem_Click);
            //
            // logoffMenuItem
            //
            this.logoffMenuItem.Name = "logoffMenuItem";
            this.logoffMenuItem.Size = new System.Drawing.Size(109, 22);
            this.logoffMenuItem.Text = "Logoff";
            this.logoffMenuItem.Click += new EventHandler(this.LogoffMenuItem_Click);
            //
            // profileToolStripMenuItem
            //
            this.profileToolStripMenuItem.Name = "profileToolStripMenuItem";
            this.profileToolStripMenuItem.Size = new System.Drawing.Size(109, 22);
            this.profileToolStripMenuItem.Text = "Profile";
            //
            // exitMenuItem
            //
            this.exitMenuItem.Name = "exitMenuItem";
            this.exitMenuItem.Size = new System.Drawing.Size(109, 22);
            this.exitMenuItem.Text = "Exit";
            this.exitMenuItem.Click += new EventHandler(this.ExitMenuItem_Click);
            //
            // monitorMenuItem
            //
            this.monitorMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.openFromTV2MenuItem,
            this.openFromFileMenuItem,
            this.closeMenuItem,
            this.closeAllMenuItem});
            this.monitorMenuItem.Name = "monitorMenuItem";
            this.monitorMenuItem.Size = new System.Drawing.Size(48, 20);
            this.monitorMenuItem.Text = "Chart";
            //
            // openFromTV2MenuItem
            //
            this.openFromTV2MenuItem.Name = "openFromTV2MenuItem";
            this.openFromTV2MenuItem.Size = new System.Drawing.Size(175, 22);
            this.openFromTV2MenuItem.Text = "&Current Readings";
            this.openFromTV2MenuItem.Click += new EventHandler(this.CurrentReadingsMenuItem_Click);
            //
            // openFromFileMenuItem
            //
            this.openFromFileMenuItem.Name = "openFromFileMenuItem";
            this.openFromFileMenuItem.Size = new System.Drawing.Size(175, 22);
            this.openFromFileMenuItem.Text = "&Historical Readings";
            this.openFromFileMenuItem.Click += new EventHandler(this.HistoricalReadingsMenuItem_Click);
            //
            // closeMenuItem
            //
            this.closeMenuItem.Name = "closeMenuItem";
            this.closeMenuItem.Size = new System.Drawing.Size(175, 22);
            this.closeMenuItem.Text = "&Close Chart";
            this.closeMenuItem.Click += new EventHandler(this.CloseChartMenuItem_Click);
            //
            // closeAllMenuItem
            //
            this.closeAllMenuItem.Name = "closeAllMenuItem";
            this.closeAllMenuItem.Size = new System.Drawing.Size(175, 22);
            this.closeAllMenuItem.Text = "Close &All";
            this.closeAllMenuItem.Click += new EventHandler(this.CloseAllMenuItem_Click);
            //
            // devicesToolStripMenuItem
            //
            this.devicesToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.addTV2ToolStripMenuItem,
            this.editTV2ToolStripMenuItem1,
            this.removeTV2ToolStripMenuItem,
            this.alertsToolStripMenuItem1});
            this.devicesToolStripMenuItem.Name = "devicesToolStripMenuItem";
            this.devicesToolStripMenuItem.Size = new System.Drawing.Size(59, 20);
            this.devicesToolStripMenuItem.Text = "Devices";
            //
            // addTV2ToolStripMenuItem
            //
            this.addTV2ToolStripMenuItem.Name = "addTV2ToolStripMenuItem";
            this.addTV2ToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.addTV2ToolStripMenuItem.Text = "Add TV2";
            this.addTV2ToolStripMenuItem.Click += new EventHandler(this.AddTV2MenuItem_Click);
            //
            // editTV2ToolStripMenuItem1
            //
            this.editTV2ToolStripMenuItem1.Name = "editTV2ToolStripMenuItem1";
            this.editTV2ToolStripMenuItem1.Size = new System.Drawing.Size(139, 22);
            this.editTV2ToolStripMenuItem1.Text = "Edit TV2";
            this.editTV2ToolStripMenuItem1.Click += new EventHandler(this.EditTV2MenuItem_Click);
            //
            // removeTV2ToolStripMenuItem
            //
            this.removeTV2ToolStripMenuItem.Name = "removeTV2ToolStripMenuItem";
            this.removeTV2ToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.removeTV2ToolStripMenuItem.Text = "Remove TV2";
            this.removeTV2ToolStripMenuItem.Click += new EventHandler(this.RemoveTV2MenuItem_Click);
            //
            // alertsToolStripMenuItem1
            //
            this.alertsToolStripMenuItem1.Name = "alertsToolStripMenuItem1";
            this.alertsToolStripMenuItem1.Size = new System.Drawing.Size(139, 22);
            this.alertsToolStripMenuItem1.Text = "Alerts";
            this.alertsToolStripMenuItem1.Click += new EventHandler(this.AlertsMenuItem_Click);
            //
            // exportToolStripMenuItem
            //
            this.exportToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.exportXLSToolStripMenuItem,
            this.exportFileToolStripMenuItem});
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            this.exportToolStripMenuItem.Size = new System.Drawing.Size(53, 20);
            this.exportToolStripMenuItem.Text = "Export";
            //
            // exportXLSToolStripMenuItem
            //
            this.exportXLSToolStripMenuItem.Name = "exportXLSToolStripMenuItem";
            this.exportXLSToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.exportXLSToolStripMenuItem.Text = "Export XLS";
            this.exportXLSToolStripMenuItem.Click += new EventHandler(this.ExportXLSMenuItem_Click);
            //
            // exportFileToolStripMenuItem
            //
            this.exportFileToolStripMenuItem.Name = "exportFileToolStripMenuItem";
            this.exportFileToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.exportFileToolStripMenuItem.Text = "Export File";
            this.exportFileToolStripMenuItem.Click += new EventHandler(this.ExportFileMenuItem_Click);
            //
            // adminToolStripMenuItem
            //
            this.adminToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.addUserToolStripMenuItem,
            this.editUserToolStripMenuItem,
            this.removeUserToolStripMenuItem,
            this.activityLogToolStripMenuItem});
            this.adminToolStripMenuItem.Name = "adminToolStripMenuItem";
            this.adminToolStripMenuItem.Size = new System.Drawing.Size(55, 20);
            this.adminToolStripMenuItem.Text = "Admin";
            //
            // addUserToolStripMenuItem
            //
            this.addUserToolStripMenuItem.Name = "addUserToolStripMenuItem";
            this.addUserToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
            this.addUserToolStripMenuItem.Text = "Add User";
            this.addUserToolStripMenuItem.Click += new EventHandler(this.AddUserMenuItem_Click);
            //
            // editUserToolStripMenuItem
            //
            this.editUserToolStripMenuItem.Name = "editUserToolStripMenuItem";
            this.editUserToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
            this.editUserToolStripMenuItem.Text = "Edit User";
            this.editUserToolStripMenuItem.Click += new EventHandler(this.EditUserMenuItem_Click);
            //
            // removeUserToolStripMenuItem
            //
            this.removeUserToolStripMenuItem.Name = "removeUserToolStripMenuItem";
            this.removeUserToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
            this.removeUserToolStripMenuItem.Text = "Remove User";
            this.removeUserToolStripMenuItem.Click += new EventHandler(this.RemoveUserMenuItem_Click);
            //
            // activityLogToolStripMenuItem
            //
            this.activityLogToolStripMenuItem.Name = "activityLogToolStripMenuItem";
            this.activityLogToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
            this.activityLogToolStripMenuItem.Text = "Activity Log";
            this.activityLogToolStripMenuItem.Click += new EventHandler(this.ActivityLogMenuItem_Click);
            //
            // helpToolStripMenuItem
            //
            this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.aboutToolStripMenuItem,
            this.tViewManualToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Help";
            //
            // aboutToolStripMenuItem
            //
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.aboutToolStripMenuItem.Text = "About TView Monitor";
            this.aboutToolStripMenuItem.Click += new EventHandler(this.AboutMenuItem_Click);
            //
            // tViewManualToolStripMenuItem
            //
            this.tViewManualToolStripMenuItem.Name = "tViewManualToolStripMenuItem";
            this.tViewManualToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.tViewManualToolStripMenuItem.Text = "TView Monitor Manual";
            this.tViewManualToolStripMenuItem.Click += new EventHandler(this.TViewManualMenuItem_Click);
            //
            // pictureBox1
            //
            this.pictureBox1.BackgroundImage = global::TViewClient.Properties.Resources.TViewBackground;
            this.pictureBox1.Location = new System.Drawing.Point(0, 158);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(768, 512);
            this.pictureBox1.TabIndex = 7;
            this.pictureBox1.TabStop = false;
            //
            // helpButton
            //
            this.helpButton.BackgroundImage = global::TViewClient.Properties.Resources.Help;
            this.helpButton.ContextMenuStrip = this.helpMenu;
            this.helpButton.Location = new System.Drawing.Point(640, 24);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(128, 128);
            this.helpButton.TabIndex = 6;
            this.helpButton.UseVisualStyleBackColor = true;
            this.helpButton.Click += new EventHandler(this.HelpButton_Click);
            //
            // helpMenu
            //
            this.helpMenu.Items.AddRange(new ToolStripItem[] {
            this.aboutTViewMonitorToolStripMenuItem,
            this.tViewMonitorManualToolStripMenuItem});
            this.helpMenu.Name = "helpMenu";
            this.helpMenu.Size = new System.Drawing.Size(195, 48);
            //
            // aboutTViewMonitorToolStripMenuItem
            //
            this.aboutTViewMonitorToolStripMenuItem.Name = "aboutTViewMonitorToolStripMenuItem";
            this.aboutTViewMonitorToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.aboutTViewMonitorToolStripMenuItem.Text = "About TView Monitor";
            this.aboutTViewMonitorToolStripMenuItem.Click += new EventHandler(this.AboutMenuItem_Click);
            //
            // tViewMonitorManualToolStripMenuItem
            //
            this.tViewMonitorManualToolStripMenuItem.Name = "tViewMonitorManualToolStripMenuItem";
            this.tViewMonitorManualToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.tViewMonitorManualToolStripMenuItem.Text = "TView Monitor Manual";
            this.tViewMonitorManualToolStripMenuItem.Click += new EventHandler(this.TViewManualMenuItem_Click);
            //
            // adminButton
            //
            this.adminButton.BackgroundImage = global::TViewClient.Properties.Resources.admin;
            this.adminButton.ContextMenuStrip = this.adminMenu;
            this.adminButton.Location = new System.Drawing.Point(512, 24);
            this.adminButton.Name = "adminButton";
            this.adminButton.Size = new System.Drawing.Size(128, 128);
            this.adminButton.TabIndex = 5;
            this.adminButton.UseVisualStyleBackColor = true;
            this.adminButton.Click += new EventHandler(this.AdminButton_Click);
            //
            // adminMenu
            //
            this.adminMenu.Items.AddRange(new ToolStripItem[] {
            this.addUserToolStripMenuItem1,
            this.editUserToolStripMenuItem1,
            this.removeUserToolStripMenuItem1,
            this.acrivityLogToolStripMenuItem});
            this.adminMenu.Name = "adminMenu";
            this.adminMenu.Size = new System.Drawing.Size(144, 92);
            //
            // addUserToolStripMenuItem1
            //
            this.addUserToolStripMenuItem1.Name = "addUserToolStripMenuItem1";
            this.addUserToolStripMenuItem1.Size = new System.Drawing.Size(143, 22);
            this.addUserToolStripMenuItem1.Text = "Add User";
            this.addUserToolStripMenuItem1.Click += new EventHandler(this.AddUserMenuItem_Click);
            //
            // editUserToolStripMenuItem1
            //
            this.editUserToolStripMenuItem1.Name = "editUserToolStripMenuItem1";
            this.editUserToolStripMenuItem1.Size = new System.Drawing.Size(143, 22);
            this.editUserToolStripMenuItem1.Text = "Edit User";
            this.editUserToolStripMenuItem1.Click += new EventHandler(this.EditUserMenuItem_Click);
            //
            // removeUserToolStripMenuItem1
            //
            this.removeUserToolStripMenuItem1.Name = "removeUserToolStripMenuItem1";
            this.removeUserToolStripMenuItem1.Size = new System.Drawing.Size(143, 22);
            this.removeUserToolStripMenuItem1.Text = "Remove User";
            this.removeUserToolStripMenuItem1.Click += new EventHandler(this.RemoveUserMenuItem_Click);
            //
            // acrivityLogToolStripMenuItem
            //
            this.acrivityLogToolStripMenuItem.Name = "acrivityLogToolStripMenuItem";
            this.acrivityLogToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
            this.acrivityLogToolStripMenuItem.Text = "Activity Log";
            this.acrivityLogToolStripMenuItem.Click += new EventHandler(this.ActivityLogMenuItem_Click);
            //
            // exportButton
            //
            this.exportButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("exportButton.BackgroundImage")));
            this.exportButton.ContextMenuStrip = this.exportMenu;
            this.exportButton.Location = new System.Drawing.Point(384, 24);
            this.exportButton.Name = "exportButton";
            this.exportButton.Size = new System.Drawing.Size(128, 128);
            this.exportButton.TabIndex = 4;
            this.exportButton.UseVisualStyleBackColor = true;
            this.exportButton.Click += new EventHandler(this.ExportButton_Click);
            //
            // exportMenu
            //
            this.exportMenu.Items.AddRange(new ToolStripItem[] {
            this.exportXLSToolStripMenuItem1,
            this.exportFileToolStripMenuItem1});
            this.exportMenu.Name = "exportMenu";
            this.exportMenu.Size = new System.Drawing.Size(131, 48);
            //
            // exportXLSToolStripMenuItem1
            //
            this.exportXLSToolStripMenuItem1.Name = "exportXLSToolStripMenuItem1";
            this.exportXLSToolStripMenuItem1.Size = new System.Drawing.Size(130, 22);
            this.exportXLSToolStripMenuItem1.Text = "Export XLS";
            this.exportXLSToolStripMenuItem1.Click += new EventHandler(this.ExportXLSMenuItem_Click);
            //
            // exportFileToolStripMenuItem1
            //
            this.exportFileToolStripMenuItem1.Name = "exportFileToolStripMenuItem1";
            this.exportFileToolStripMenuItem1.Size = new System.Drawing.Size(130, 22);
            this.exportFileToolStripMenuItem1.Text = "Export File";
            this.exportFileToolStripMenuItem1.Click += new EventHandler(this.ExportFileMenuItem_Click);
            //
            // deviceButton
            //
            this.deviceButton.BackgroundImage = global::TViewClient.Properties.Resources.Devices;
            this.deviceButton.ContextMenuStrip = this.deviceMenu;
            this.deviceButton.Location = new System.Drawing.Point(256, 24);
            this.deviceButton.Name = "deviceButton";
            this.deviceButton.Size = new System.Drawing.Size(128, 128);
            this.deviceButton.TabIndex = 3;
            this.deviceButton.UseVisualStyleBackColor = true;
            this.deviceButton.Click += new EventHandler(this.DeviceButton_Click);
            //
            // deviceMenu
            //
            this.deviceMenu.Items.AddRange(new ToolStripItem[] {
            this.newTV2ToolStripMenuItem,
            this.editTV2ToolStripMenuItem,
            this.removeTV2ToolStripMenuItem1,
            this.alertsToolStripMenuItem});
            this.deviceMenu.Name = "deviceMenu";
            this.deviceMenu.Size = new System.Drawing.Size(140, 92);
            //
            // newTV2ToolStripMenuItem
            //
            this.newTV2ToolStripMenuItem.Name = "newTV2ToolStripMenuItem";
            this.newTV2ToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.newTV2ToolStripMenuItem.Text = "New TV2";
            this.newTV2ToolStripMenuItem.Click += new EventHandler(this.AddTV2MenuItem_Click);
            //
            // editTV2ToolStripMenuItem
            //
            this.editTV2ToolStripMenuItem.Name = "editTV2ToolStripMenuItem";
            this.editTV2ToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.editTV2ToolStripMenuItem.Text = "Edit TV2";
            this.editTV2ToolStripMenuItem.Click += new EventHandler(this.EditTV2MenuItem_Click);
            //
            // removeTV2ToolStripMenuItem1
            //
            this.removeTV2ToolStripMenuItem1.Name = "removeTV2ToolStripMenuItem1";
            this.removeTV2ToolStripMenuItem1.Size = new System.Drawing.Size(139, 22);
            this.removeTV2ToolStripMenuItem1.Text = "Remove TV2";
            this.removeTV2ToolStripMenuItem1.Click += new EventHandler(this.RemoveTV2MenuItem_Click);
            //
            // alertsToolStripMenuItem
            //
            this.alertsToolStripMenuItem.Name = "alertsToolStripMenuItem";
            this.alertsToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.alertsToolStripMenuItem.Text = "Alerts";
            this.alertsToolStripMenuItem.Click += new EventHandler(this.AlertsMenuItem_Click);
            //
            // chartButton
            //
            this.chartButton.BackgroundImage = global::TViewClient.Properties.Resources.Chart;
            this.chartButton.ContextMenuStrip = this.monitorMenu;
            this.chartButton.Location = new System.Drawing.Point(128, 24);
            this.chartButton.Name = "chartButton";
            this.chartButton.Size = new System.Drawing.Size(128, 128);
            this.chartButton.TabIndex = 2;
            this.chartButton.UseVisualStyleBackColor = true;
            this.chartButton.Click += new EventHandler(this.ChartButton_Click);
            //
            // monitorMenu
            //
            this.monitorMenu.Items.AddRange(new ToolStripItem[] {
            this.currentReadingToolStripMenuItem,
            this.historicalReadingToolStripMenuItem,
            this.closeReadingToolStripMenuItem,
            this.closeAllToolStripMenuItem});
            this.monitorMenu.Name = "monitorMenu";
            this.monitorMenu.Size = new System.Drawing.Size(171, 92);
            //
            // currentReadingToolStripMenuItem
            //
            this.currentReadingToolStripMenuItem.Name = "currentReadingToolStripMenuItem";
            this.currentReadingToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.currentReadingToolStripMenuItem.Text = "Current Reading";
            this.currentReadingToolStripMenuItem.Click += new EventHandler(this.CurrentReadingsMenuItem_Click);
            //
            // historicalReadingToolStripMenuItem
            //
            this.historicalReadingToolStripMenuItem.Name = "historicalReadingToolStripMenuItem";
            this.historicalReadingToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.historicalReadingToolStripMenuItem.Text = "Historical Reading";
            this.historicalReadingToolStripMenuItem.Click += new EventHandler(this.HistoricalReadingsMenuItem_Click);
            //
            // closeReadingToolStripMenuItem
            //
            this.closeReadingToolStripMenuItem.Name = "closeReadingToolStripMenuItem";
            this.closeReadingToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.closeReadingToolStripMenuItem.Text = "Close Reading";
            this.closeReadingToolStripMenuItem.Click += new EventHandler(this.CloseChartMenuItem_Click);
            //
            // closeAllToolStripMenuItem
            //
            this.closeAllToolStripMenuItem.Name = "closeAllToolStripMenuItem";
            this.closeAllToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.closeAllToolStripMenuItem.Text = "Close All";
            this.closeAllToolStripMenuItem.Click += new EventHandler(this.CloseAllMenuItem_Click);
            //
            // logonButton
            //
            this.logonButton.BackgroundImage = global::TViewClient.Properties.Resources.Logon;
            this.logonButton.ContextMenuStrip = this.logonMenu;
            this.logonButton.FlatStyle = FlatStyle.Popup;
            this.logonButton.Location = new System.Drawing.Point(0, 24);
            this.logonButton.Name = "logonButton";
            this.logonButton.Size = new System.Drawing.Size(128, 128);
            this.logonButton.TabIndex = 1;
            this.logonButton.UseVisualStyleBackColor = true;
            this.logonButton.Click += new EventHandler(this.LogonButton_Click);
            //
            // logonMenu
            //
            this.logonMenu.Items.AddRange(new ToolStripItem[] {
            this.logonToolStripMenuItem,
            this.logoffToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.logonMenu.Name = "logonMenu";
            this.logonMenu.Size = new System.Drawing.Size(110, 70);
            //
            // logonToolStripMenuItem
            //
            this.logonToolStripMenuItem.Name = "logonToolStripMenuItem";
            this.logonToolStripMenuItem.Size = new System.Drawing.Size(109, 22);
            this.logonToolStripMenuItem.Text = "Logon";
            this.logonToolStripMenuItem.Click += new EventHandler(this.LogonMenuItem_Click);
            //
            // logoffToolStripMenuItem
            //
            this.logoffToolStripMenuItem.Name = "logoffToolStripMenuItem";
            this.logoffToolStripMenuItem.Size = new System.Drawing.Size(109, 22);
            this.logoffToolStripMenuItem.Text = "Logoff";
            this.logoffToolStripMenuItem.Click += new EventHandler(this.LogoffMenuItem_Click);
            //
            // exitToolStripMenuItem
            //
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(109, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.ExitMenuItem_Click);
            //
            // TViewClient
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.DarkKhaki;
            this.ClientSize = new System.Drawing.Size(767, 671);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.helpButton);
            this.Controls.Add(this.adminButton);
            this.Controls.Add(this.exportButton);
            this.Controls.Add(this.deviceButton);
            this.Controls.Add(this.chartButton);
            this.Controls.Add(this.logonButton);
            this.Controls.Add(this.TViewMenuStrip);
            this.MainMenuStrip = this.TViewMenuStrip;
            this.Name = "TViewClient";
            this.Text = "TView Monitor";
            this.TViewMenuStrip.ResumeLayout(false);
            this.TViewMenuStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.helpMenu.ResumeLayout(false);
            this.adminMenu.ResumeLayout(false);
            this.exportMenu.ResumeLayout(false);
            this.deviceMenu.ResumeLayout(false);
            this.monitorMenu.ResumeLayout(false);
            this.logonMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
