using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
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
        public void LogonKeepsTheSessionRefusesWrongPasswordAndLogoffEndsIt()
        {
            using (TViewLogon logon = new TViewLogon())
            {
                Assert.Equal(DialogResult.None, logon.SendLogon("admin", "wrong"));
                Assert.Equal(DialogResult.OK, logon.SendLogon("admin", "admin"));
            }
            long session = TViewSessionParameters.Instance.SessionId;
            Assert.IsType<TViewUserList>(TViewServerCommHandler.Instance.SendRecieve(new TViewGetAllUsers { SessionId = session }));
            Assert.IsType<TViewLogoffAck>(TViewServerCommHandler.Instance.SendRecieve(new TViewLogoffMessage { SessionId = session }));
            Assert.IsType<TViewSessionExpired>(TViewServerCommHandler.Instance.SendRecieve(new TViewGetAllUsers { SessionId = session }));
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
    }
}
