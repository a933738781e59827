/*
 * Drives the WinForms client's own forms and singletons against the running service: logon,
 * main-window menus, the user and device dialogs, the reading forms, sample export and the alerts
 * list. Modal dialogs are answered by a WinForms timer that AnswerDialogs sets up before the menu
 * item that opens them is clicked. Choose then fails the test if any answer threw. The constructor
 * points the client at the fixture's port. Tests pass their session to the forms through
 * TViewSessionParameters.Instance.SessionId, so it must be set before a form is opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using ClosedXML.Excel;
using TViewClient;
using TViewService;
using Xunit;
using MainWindow = TViewClient.TViewClient;

namespace TViewService.Tests
{
    /// <summary>The WinForms client's own code against the service (needs a display; test.sh gives Xvfb).</summary>
    [Collection("service")]
    public class ClientTests
    {
        private readonly ServiceFixture service;

        public ClientTests(ServiceFixture service)
        {
            this.service = service;
            // The client's singleton settings are aimed at the fixture's port before every test.
            // Tests that point them elsewhere rely on this to put the port back for the next test.
            TViewConfigurationSys.Instance.parameters.ServerIPPort = service.Port;
        }

        [Fact]
        public void LogonKeepsTheSessionAndRefusesWrongPassword()
        {
            using (TViewLogon logon = new TViewLogon())
            {
                // A wrong password answers DialogResult.None, while a service that cannot be
                // reached answers Abort (see UnreachableServiceAbortsTheLogon).
                Assert.Equal(DialogResult.None, logon.SendLogon("admin", "wrong"));
                Assert.Equal(DialogResult.OK, logon.SendLogon("admin", "admin"));
            }
            // A successful SendLogon leaves its session id in TViewSessionParameters, and that id
            // still works after the dialog is disposed.
            long session = TViewSessionParameters.Instance.SessionId;
            Assert.IsType<TViewUserList>(TViewServerCommHandler.Instance.SendRecieve(new TViewGetAllUsers { SessionId = session }));
        }

        /// <summary>
        /// Set on the UI thread when a dialog answer throws, and checked by Choose. xUnit makes a
        /// new instance for each test, so a failure never carries over into another test.
        /// </summary>
        private Exception dialogFailure;

        /// <summary>
        /// Answers the dialogs that the client opens next, in turn, from a timer of the message loop; an answer
        /// that fails closes its dialog and fails the Choose that opened it.
        /// </summary>
        private void AnswerDialogs(params Action<Form>[] answers)
        {
            // Answers are used in the order given, one per dialog that appears.
            Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
            HashSet<Form> answered = new HashSet<Form>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                // The last visible modal form not yet answered is the newest dialog, so a list
                // followed by a confirmation is answered in order. A tick that finds no such form
                // just waits 200 ms for the next tick.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !answered.Contains(f));
                if (dialog == null)
                {
                    return;
                }
                // Marking the dialog before answering it keeps a later tick from answering the
                // same dialog again while it is still closing.
                answered.Add(dialog);
                Action<Form> answer = queue.Dequeue();
                // Disposing the timer after the last answer stops further ticks, so a later
                // AnswerDialogs call works with its own queue and timer.
                if (queue.Count == 0)
                {
                    timer.Dispose();
                }
                // BeginInvoke posts the answer to the dialog's message loop, so the tick returns
                // at once and the timer can still find a dialog that the answer itself opens.
                dialog.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        answer(dialog);
                    }
                    catch (Exception ex)
                    {
                        // Closing the dialog lets the modal call return, so the test reaches
                        // Choose's assertion instead of hanging.
                        dialogFailure = ex;
                        dialog.Close();
                    }
                }));
            };
            timer.Start();
        }

        /// <summary>
        /// Clicks the form's AcceptButton. If the form has none, or it is not a Button, the cast
        /// throws and the failure ends up in dialogFailure.
        /// </summary>
        private static void PressOk(Form dialog)
        {
            ((Button)dialog.AcceptButton).PerformClick();
        }

        /// <summary>
        /// Searches all nested controls by name and demands exactly one match, so a renamed or
        /// duplicated control fails at once.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Top-level menus are matched by exact text, and items after stripping '&amp;', since item
        /// texts carry access-key ampersands.
        /// </summary>
        private static ToolStripMenuItem Menu(Form main, string menu, string item)
        {
            return main.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(m => m.Text == menu)
                .DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text.Replace("&", "") == item);
        }

        /// <summary>
        /// PerformClick returns only after the handler, including any modal dialogs it shows, has
        /// finished. By the assertion, every answer queued for this command has therefore run.
        /// </summary>
        private void Choose(Form main, string menu, string item)
        {
            Menu(main, menu, item).PerformClick();
            Assert.Null(dialogFailure);
        }

        /// <summary>The main window, logged on through the prompt that it opens.</summary>
        private MainWindow LoggedOnMainWindow()
        {
            // The answer is queued before the window is made, because the window opens the logon
            // prompt itself.
            AnswerDialogs(logon =>
            {
                // The first two text boxes, in Controls order, take the user name and the
                // password.
                TextBox[] boxes = logon.Controls.OfType<TextBox>().ToArray();
                boxes[0].Text = "admin";
                boxes[1].Text = "admin";
                PressOk(logon);
            });
            MainWindow main = new MainWindow();
            main.Show();
            return main;
        }

        [Fact]
        public void LogoffFromTheMainWindowEndsTheSession()
        {
            using (MainWindow main = LoggedOnMainWindow())
            {
                long session = TViewSessionParameters.Instance.SessionId;
                // The Chart menu is enabled while logged on, so its state is checked before and
                // after logoff.
                Assert.True(main.MainMenuStrip.Items.Cast<ToolStripItem>().Single(m => m.Text == "Chart").Enabled);
                Choose(main, "Application", "Logoff");
                // The old session id no longer works at the service, which now answers
                // TViewSessionExpired.
                Assert.IsType<TViewSessionExpired>(service.Send(new TViewGetAllUsers { SessionId = session }));
                Assert.False(main.MainMenuStrip.Items.Cast<ToolStripItem>().Single(m => m.Text == "Chart").Enabled);
            }
        }

        [Fact]
        public void CloseChartAndCloseAllCloseReadingsAndHistoricalCharts()
        {
            service.RegisterDevice();
            // Each chart command first shows a device list. The answer picks the entry that
            // contains the fixture device's serial, since list texts hold more than the serial.
            Action<Form> pickDevice = list =>
            {
                ListBox devices = list.Controls.OfType<ListBox>().Single();
                devices.SelectedItem = devices.Items.Cast<string>().Single(d => d.Contains(service.Device.Serial));
                PressOk(list);
            };
            Func<Form[]> charts = () => Application.OpenForms.Cast<Form>().Where(f => f is TViewCurrentReading || f is TViewHistoricalReading).ToArray();
            using (MainWindow main = LoggedOnMainWindow())
            {
                AnswerDialogs(pickDevice);
                Choose(main, "Chart", "Current Readings");
                // Historical Readings shows a second dialog after the device list, which is
                // accepted as it stands.
                AnswerDialogs(pickDevice, PressOk);
                Choose(main, "Chart", "Historical Readings");
                AnswerDialogs(pickDevice);
                Choose(main, "Chart", "Current Readings");
                // Close Chart's submenu gets one item for each open chart, with that chart's form
                // in the item's Tag.
                ToolStripMenuItem closeChart = Menu(main, "Chart", "Close Chart");
                Assert.Equal(3, charts().Length);
                Assert.Equal(3, closeChart.DropDownItems.Count);

                // The form is taken from the Tag before the click, so the wait can tell that this
                // particular chart has closed.
                Form first = (Form)closeChart.DropDownItems[0].Tag;
                closeChart.DropDownItems[0].PerformClick();
                // Messages are pumped until the form leaves Application.OpenForms. After that, the
                // submenu must have dropped its item.
                PumpUntil(() => !charts().Contains(first));
                Assert.Equal(2, closeChart.DropDownItems.Count);

                Choose(main, "Chart", "Close All");
                PumpUntil(() => charts().Length == 0);
                Assert.Equal(0, closeChart.DropDownItems.Count);
                // Close All closes only the chart windows; the main window stays visible.
                Assert.True(main.Visible);
            }
        }

        [Fact]
        public void UserFormsAddListEditAndRemoveUsers()
        {
            string[] listed = null;
            // Shared answer for the Edit and Remove dialogs. It records every user listed in the
            // combo box and selects "clerk" (Single fails if the name is missing or doubled). It
            // types the password only when one is given, then accepts.
            Action<Form, string> chooseClerk = (form, password) =>
            {
                ComboBox users = form.Controls.OfType<ComboBox>().Single();
                listed = users.Items.Cast<object>().Select(users.GetItemText).ToArray();
                users.SelectedIndex = Array.IndexOf(listed, listed.Single(user => user == "clerk"));
                if (password != null)
                {
                    form.Controls.OfType<TextBox>().Single().Text = password;
                }
                PressOk(form);
            };
            using (MainWindow main = LoggedOnMainWindow())
            {
                AnswerDialogs(add =>
                {
                    // The Add User form is expected to have no combo box at all. listed collects
                    // the texts of any combo boxes, and it is asserted empty after Choose.
                    listed = add.Controls.OfType<ComboBox>().Select(c => c.Text).ToArray();
                    TextBox[] boxes = add.Controls.OfType<TextBox>().ToArray();
                    boxes[0].Text = "clerk";
                    boxes[1].Text = "one";
                    PressOk(add);
                });
                Choose(main, "Admin", "Add User");
                Assert.Empty(listed);
                // Service.Logon answers non-zero when the credentials work and zero when they are
                // refused, as after the removal below.
                Assert.NotEqual(0, service.Logon("clerk", "one"));

                AnswerDialogs(edit => chooseClerk(edit, "two"));
                Choose(main, "Admin", "Edit User");
                Assert.Contains("admin", listed);
                Assert.NotEqual(0, service.Logon("clerk", "two"));

                AnswerDialogs(remove => chooseClerk(remove, null));
                Choose(main, "Admin", "Remove User");
                Assert.Contains("clerk", listed);
                Assert.Equal(0, service.Logon("clerk", "two"));
            }
        }

        [Fact]
        public void AddTV2ConnectsFillsInTheSensorsAndRegistersUnderTheTypedNames()
        {
            // A separate simulated device runs in-process on a free port, apart from the fixture's
            // own device.
            int port = ServiceFixture.FreePort();
            new TV2Device.TV2Device(port, 5, 10) { Serial = "TV2000444" }.Start();
            string[] sensors = null;
            using (MainWindow main = LoggedOnMainWindow())
            {
                // Pressing connect fills the form from the device, so the serial label and the
                // visible sensor name boxes are read only after that.
                AnswerDialogs(registration =>
                {
                    Find<TextBox>(registration, "ipAddressTextBox").Text = "127.0.0.1";
                    Find<TextBox>(registration, "ipPortTextBox").Text = port.ToString();
                    Find<Button>(registration, "connectButton").PerformClick();
                    // the device's serial and a name box for each port that holds a sensor (their names are the default, "")
                    sensors = new[] { Find<Label>(registration, "serialNumberLabel").Text }.Concat(Enumerable.Range(1, 4)
                        .Select(p => Find<TextBox>(registration, "port" + p + "SensorName")).Where(box => box.Visible).Select(box => box.Name)).ToArray();
                    Find<TextBox>(registration, "deviceName").Text = "Cold Store";
                    Find<TextBox>(registration, "port1SensorName").Text = "Freezer 1";
                    Find<Button>(registration, "okButton").PerformClick();
                }, registered => registered.Close());
                Choose(main, "Devices", "Add TV2");
            }
            // Only the name boxes for ports 1 and 2 are visible, so only those ports hold sensors
            // on this device.
            Assert.Equal(new[] { "TV2000444", "port1SensorName", "port2SensorName" }, sensors);
            long session = service.Logon();
            TViewDBDeviceInfo device = ((TViewDeviceInfo)service.Send(new TViewGetActiveDevice { SessionId = session, SerialNumber = "TV2000444" })).Info;
            // The text typed into deviceName ends up as Location in the service's record.
            Assert.Equal("Cold Store", device.Location);
            Assert.Equal("Freezer 1", device.Sensors.Single(s => s.PortNumber == 1).SensorName);
        }

        [Fact]
        public void UnreachableServiceAbortsTheLogon()
        {
            // Nothing listens on a free port, so the connection fails and SendLogon reports Abort.
            // The constructor restores the port for the next test.
            TViewConfigurationSys.Instance.parameters.ServerIPPort = ServiceFixture.FreePort();
            using (TViewLogon logon = new TViewLogon())
                Assert.Equal(DialogResult.Abort, logon.SendLogon("admin", "admin"));
        }

        [Fact]
        public void AReplyInSeveralPiecesIsReadWhole()
        {
            // A raw TCP listener on a system-chosen loopback port answers the client instead of
            // the service, so the test controls how the reply bytes are written.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            TViewConfigurationSys.Instance.parameters.ServerIPPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            // A 200000-character entry makes the serialized reply far longer than one read from
            // the socket.
            byte[] reply = TViewServerResponse.Serialize(new TViewRegisteredTV2s { TV2s = { new string('x', 200000) } });
            new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    // One read takes in the client's request, whose content is not used, before
                    // the reply is written.
                    client.GetStream().Read(new byte[4096], 0, 4096);
                    // The reply goes out as 1000 bytes, then a 300 ms pause, then the rest.
                    // SendRecieve must keep reading past the first piece to deserialize the whole
                    // object.
                    client.GetStream().Write(reply, 0, 1000);
                    Thread.Sleep(300);
                    client.GetStream().Write(reply, 1000, reply.Length - 1000);
                }
            }).Start();
            TViewRegisteredTV2s response = Assert.IsType<TViewRegisteredTV2s>(TViewServerCommHandler.Instance.SendRecieve(new TViewGetRegisteredTV2s()));
            Assert.Equal(200000, response.TV2s[0].Length);
            listener.Stop();
        }

        /// <summary>
        /// Polls the condition on the UI thread and fails after 30 s. Between checks it pumps
        /// messages with DoEvents and sleeps 100 ms, so forms and timers keep running.
        /// </summary>
        private static void PumpUntil(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }

        [Fact]
        public void CurrentReadingsShowTheDevicesReadingsAndPollOnTheirOwnThread()
        {
            // The form takes its session from TViewSessionParameters, so the registered session is
            // stored there before the form is made.
            TViewSessionParameters.Instance.SessionId = service.RegisterDevice();
            using (TViewCurrentReading monitor = new TViewCurrentReading(service.Device.Serial))
            {
                monitor.Show();
                Assert.StartsWith("S//N " + service.Device.Serial, monitor.Text);
                // Controls.Find with false searches only the form's direct children.
                // sensorReading1c1 is expected to show °C, 1c2 a %, and 2c1 a reading ending in "
                // wg.
                Control[] temperature = monitor.Controls.Find("sensorReading1c1", false);
                PumpUntil(() => temperature[0].Text.EndsWith("°C"));
                PumpUntil(() => monitor.Controls.Find("sensorReading1c2", false)[0].Text.EndsWith("%"));
                // The degree suffix is stripped and the rest parsed as a number. It must fall
                // inside the range of temperatures that the fixture's device reports.
                Assert.InRange(double.Parse(temperature[0].Text.Replace("°C", "")), 18.9, 23.1);
                // GetThread exposes the form's polling thread, which must differ from the test's
                // UI thread.
                Thread polling = monitor.GetThread();
                Assert.NotSame(Thread.CurrentThread, polling);
                // Keeps the message loop running for the given number of milliseconds, by using
                // PumpUntil with a time condition.
                Action<int> pump = milliseconds => { DateTime until = DateTime.Now.AddMilliseconds(milliseconds); PumpUntil(() => DateTime.Now > until); };
                // later pressure readings keep their unit too
                Control pressure = monitor.Controls.Find("sensorReading2c1", false)[0];
                PumpUntil(() => pressure.Text.EndsWith("\" wg"));
                pump(3500);
                Assert.EndsWith("\" wg", pressure.Text);
                // a poll that the service refuses leaves the readings and the polling as they are
                TViewSessionParameters.Instance.SessionId = 0;
                pump(3500);
                Assert.True(polling.IsAlive);
                // Closing the form must end its polling thread, which PumpUntil waits for.
                monitor.Close();
                PumpUntil(() => !polling.IsAlive);
            }
        }
    
        [Fact]
        public void SamplesOfARangeAreChartedAndExportedAsFileAndWorkbook()
        {
            TViewSessionParameters.Instance.SessionId = service.RegisterDevice();
            // The range is twenty minutes long and ends ten minutes ago. WaitFor repeats the
            // request until every sensor in the export holds more than 200 samples.
            DateTime end = DateTime.Now.AddMinutes(-10);
            TViewSampleExport export = null;
            ServiceFixture.WaitFor(() => (export = TViewSampleExport.Request(service.Device.Serial, end.AddMinutes(-20), end)).Samples.Values.All(s => s.Count > 200));
            // Each returned sample lies within the requested bounds, both ends inclusive.
            Assert.All(export.Samples.Values.SelectMany(s => s), s => Assert.InRange(s.TViewTimeStamp, end.AddMinutes(-20), end));

            using (TViewHistoricalReading chart = new TViewHistoricalReading(export, end.AddMinutes(-20), end))
            {
                Chart drawn = chart.Controls.OfType<Chart>().Single();
                // The chart is built from the export in its constructor, with three chart areas
                // and three series, each holding more than 200 points.
                Assert.Equal(3, drawn.ChartAreas.Count);
                Assert.Equal(3, drawn.Series.Count);
                Assert.All(drawn.Series, series => Assert.True(series.Points.Count > 200));
            }

            string file = Path.GetTempFileName();
            export.SaveFile(file);
            string[] lines = File.ReadAllLines(file);
            // The text export has one header line plus one line per sample, summed across all
            // sensors.
            Assert.Equal(export.Samples.Values.Sum(s => s.Count) + 1, lines.Length);
            // Each line starts with the sensor serial, then the serial joined with the channel
            // type.
            Assert.Contains(lines, line => line.StartsWith("00B5678,00B5678 PRESSURE,"));

            export.SaveXLS(file + ".xlsx");
            using (XLWorkbook workbook = new XLWorkbook(file + ".xlsx"))
            {
                // The workbook holds a worksheet per sensor named "Sensor" plus the serial, with a
                // "Value" header in column 3 and one row per sample of that sensor.
                IXLWorksheet sheet = workbook.Worksheet("Sensor 00A1234");
                Assert.Equal("Value", sheet.Cell(1, 3).GetString());
                // The first value can come from either channel of the sensor, so the range spans
                // both the temperature and the second channel's readings.
                Assert.InRange(sheet.Cell(2, 3).GetDouble(), 18.9, 50.1);
                Assert.Equal(export.Samples.First(s => s.Key.SerialNumber == "00A1234").Value.Count + 1, sheet.LastRowUsed().RowNumber());
            }
        }

        [Fact]
        public void AlertsListEveryAlarmAndAcknowledgeTheCheckedOnes()
        {
            TViewSessionParameters.Instance.SessionId = service.Logon();
            TViewDBChannelAlarmInstance channel = new TViewDBChannelAlarmInstance { deviceSerial = "ALERTS", sensorSerial = "S1", channelNumber = 1, alarmType = AlarmType.AlarmStart1 };
            TViewDBDeviceAlarmInstance device = new TViewDBDeviceAlarmInstance { deviceSerial = "ALERTS", alarmType = AlarmType.ACOff };
            // Two alarms are stored directly under a serial no other test uses, so the list must
            // hold exactly these two.
            TViewAlarmDatabase.Instance.AddAlarms(new List<TViewDataElement> { channel, device });
            using (TViewAlertsForm alerts = new TViewAlertsForm("ALERTS"))
            {
                alerts.Show();
                ListView list = alerts.Controls.OfType<ListView>().Single();
                Assert.Equal(2, list.Items.Count);
                list.Items.Cast<ListViewItem>().Single(item => ((TViewDBAlarm)item.Tag).uniqueID == channel.uniqueID).Checked = true;
                ((Button)alerts.AcceptButton).PerformClick();
                Assert.NotEqual("", list.Items.Cast<ListViewItem>().Single(item => ((TViewDBAlarm)item.Tag).uniqueID == channel.uniqueID).SubItems[2].Text);
                Assert.Equal("", list.Items.Cast<ListViewItem>().Single(item => ((TViewDBAlarm)item.Tag).uniqueID == device.uniqueID).SubItems[2].Text);
            }
        }

        [Fact]
        public void ActivityLogHoldsTheUsersActionsOnly()
        {
            long session = service.Logon();
            TViewActivityLog log = Assert.IsType<TViewActivityLog>(TViewServerCommHandler.Instance.SendRecieve(new TViewGetActivityLog { SessionId = session }));
            // A logon writes "assigned session id" under its new session id in brackets, and no
            // line may be tagged with session 0.
            Assert.Contains(log.lines, line => line.Contains("[" + session + "] assigned session id"));
            Assert.DoesNotContain(log.lines, line => line.Contains(" [0] "));
        }
    }
}
