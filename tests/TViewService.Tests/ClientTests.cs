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
            TViewConfigurationSys.Instance.parameters.ServerIPPort = service.Port;
        }

        [Fact]
        public void LogonKeepsTheSessionAndRefusesWrongPassword()
        {
            using (TViewLogon logon = new TViewLogon())
            {
                Assert.Equal(DialogResult.None, logon.SendLogon("admin", "wrong"));
                Assert.Equal(DialogResult.OK, logon.SendLogon("admin", "admin"));
            }
            long session = TViewSessionParameters.Instance.SessionId;
            Assert.IsType<TViewUserList>(TViewServerCommHandler.Instance.SendRecieve(new TViewGetAllUsers { SessionId = session }));
        }

        [Fact]
        public void UnreachableServiceAbortsTheLogon()
        {
            TViewConfigurationSys.Instance.parameters.ServerIPPort = ServiceFixture.FreePort();
            using (TViewLogon logon = new TViewLogon())
                Assert.Equal(DialogResult.Abort, logon.SendLogon("admin", "admin"));
        }

        [Fact]
        public void AReplyInSeveralPiecesIsReadWhole()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            TViewConfigurationSys.Instance.parameters.ServerIPPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            byte[] reply = TViewServerResponse.Serialize(new TViewRegisteredTV2s { TV2s = { new string('x', 200000) } });
            new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    client.GetStream().Read(new byte[4096], 0, 4096);
                    client.GetStream().Write(reply, 0, 1000);
                    Thread.Sleep(300);
                    client.GetStream().Write(reply, 1000, reply.Length - 1000);
                }
            }).Start();
            TViewRegisteredTV2s response = Assert.IsType<TViewRegisteredTV2s>(TViewServerCommHandler.Instance.SendRecieve(new TViewGetRegisteredTV2s()));
            Assert.Equal(200000, response.TV2s[0].Length);
            listener.Stop();
        }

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
            TViewSessionParameters.Instance.SessionId = service.RegisterDevice();
            using (TViewCurrentReading monitor = new TViewCurrentReading(service.Device.Serial))
            {
                monitor.Show();
                Assert.StartsWith("S//N " + service.Device.Serial, monitor.Text);
                Control[] temperature = monitor.Controls.Find("sensorReading1c1", false);
                PumpUntil(() => temperature[0].Text.EndsWith("°C"));
                PumpUntil(() => monitor.Controls.Find("sensorReading1c2", false)[0].Text.EndsWith("%"));
                Assert.InRange(double.Parse(temperature[0].Text.Replace("°C", "")), 18.9, 23.1);
                Thread polling = monitor.GetThread();
                Assert.NotSame(Thread.CurrentThread, polling);
                monitor.Close();
                PumpUntil(() => !polling.IsAlive);
            }
        }
    
        [Fact]
        public void SamplesOfARangeAreChartedAndExportedAsFileAndWorkbook()
        {
            TViewSessionParameters.Instance.SessionId = service.RegisterDevice();
            DateTime end = DateTime.Now.AddMinutes(-10);
            TViewSampleExport export = null;
            ServiceFixture.WaitFor(() => (export = TViewSampleExport.Request(service.Device.Serial, end.AddMinutes(-20), end)).Samples.Values.All(s => s.Count > 200));
            Assert.All(export.Samples.Values.SelectMany(s => s), s => Assert.InRange(s.TViewTimeStamp, end.AddMinutes(-20), end));

            using (TViewHistoricalReading chart = new TViewHistoricalReading(export, end.AddMinutes(-20), end))
            {
                Chart drawn = chart.Controls.OfType<Chart>().Single();
                Assert.Equal(3, drawn.ChartAreas.Count);
                Assert.Equal(3, drawn.Series.Count);
                Assert.All(drawn.Series, series => Assert.True(series.Points.Count > 200));
            }

            string file = Path.GetTempFileName();
            export.SaveFile(file);
            string[] lines = File.ReadAllLines(file);
            Assert.Equal(export.Samples.Values.Sum(s => s.Count) + 1, lines.Length);
            Assert.Contains(lines, line => line.StartsWith("00B5678,00B5678 PRESSURE,"));

            export.SaveXLS(file + ".xlsx");
            using (XLWorkbook workbook = new XLWorkbook(file + ".xlsx"))
            {
                IXLWorksheet sheet = workbook.Worksheet("Sensor 00A1234");
                Assert.Equal("Value", sheet.Cell(1, 3).GetString());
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
            Assert.Contains(log.lines, line => line.Contains("[" + session + "] assigned session id"));
            Assert.DoesNotContain(log.lines, line => line.Contains(" [0] "));
        }
    }
}
