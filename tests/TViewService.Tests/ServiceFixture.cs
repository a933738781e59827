/*
 * Sets up one shared environment for the test classes in the "service" collection. It points
 * ProgramData at a fresh temporary folder and writes a Config.xml there with a free client port.
 * It then runs TViewRequestHandler's request loop on a background thread and starts a TV2Device on
 * a second free port. Tests reach the handler only through Send, which opens a new TCP connection
 * for each request. Logon and RegisterDevice build on Send, and RegisterDevice checks first
 * whether the device is already active, so the tests sharing this fixture register it at most
 * once.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Serialization;
using TViewService;
using Xunit;

namespace TViewService.Tests
{
    /// <summary>
    /// The service's request handler on a free port, with its data folder in a new temporary folder, and a
    /// stand-in TV2 device that stores a sample every 5 s and has an hour of samples stored.
    /// </summary>
    public class ServiceFixture
    {
        public string DataFolder { get; private set; }
        public int Port { get; private set; }
        public int DevicePort { get; private set; }
        public TV2Device.TV2Device Device { get; private set; }

        public ServiceFixture()
        {
            string root = Path.Combine(Path.GetTempPath(), "tview-tests-" + Guid.NewGuid().ToString("N"));
            // This is set before the handler is created, so the Config.xml written below lies
            // under the folder the handler is run with.
            Environment.SetEnvironmentVariable("ProgramData", root);
            DataFolder = Path.Combine(root, "ELVORA");
            Directory.CreateDirectory(DataFolder);
            Port = FreePort();
            using (FileStream fs = File.Create(Path.Combine(DataFolder, "Config.xml")))
                new XmlSerializer(typeof(TViewServerConfigurationSysData)).Serialize(fs, new TViewServerConfigurationSysData { ClientIPPort = Port });
            TViewRequestHandler handler = new TViewRequestHandler();
            // The thread is a background thread, so the endless loop does not keep the test
            // process alive after the tests finish.
            new Thread(handler.ProcessRequestLoop) { IsBackground = true }.Start();
            DevicePort = FreePort();
            // The arguments are the port, the store period in seconds and the minutes of stored
            // history, as the RegisterNewDevice parameters name them.
            Device = new TV2Device.TV2Device(DevicePort, 5, 60);
            Device.Start();
        }

        /// <summary>Registers the stand-in device once, as a client does; answers the session.</summary>
        public long RegisterDevice()
        {
            long session = Logon();
            // The lock makes the check and the registration one step, so two tests calling at once
            // cannot both add the same device.
            lock (this)
            {
                // An active device answers with non-null Info, and then registration is skipped
                // and the existing setup is kept.
                if (Send(new TViewGetActiveDevice { SessionId = session, SerialNumber = Device.Serial }) is TViewDeviceInfo registered && registered.Info != null)
                    return session;
                // AddNewTV2IP answers with the device's info, and the location and first sensor
                // name are filled in before that info is sent back in TViewRegisterTV2.
                TViewDBDeviceInfo info = ((TViewDeviceInfo)Send(new TViewAddNewTV2IP(session, "127.0.0.1", (uint)DevicePort))).Info;
                info.Location = "Lab";
                info.Sensors[0].SensorName = "Lab Freezer";
                Assert.IsType<TViewIPRegistered>(Send(new TViewRegisterTV2 { SessionId = session, Device = info }));
            }
            return session;
        }

        /// <summary>Starts another stand-in device with the serial and registers it; answers its port.</summary>
        public int RegisterNewDevice(long session, string serial, int storePeriod = 5, int historyMinutes = 40)
        {
            int port = FreePort();
            new TV2Device.TV2Device(port, storePeriod, historyMinutes) { Serial = serial }.Start();
            TViewDBDeviceInfo info = ((TViewDeviceInfo)Send(new TViewAddNewTV2IP(session, "127.0.0.1", (uint)port))).Info;
            Assert.IsType<TViewIPRegistered>(Send(new TViewRegisterTV2 { SessionId = session, Device = info }));
            return port;
        }

        /// <summary>
        /// Polls every 500 ms and fails through Assert once the deadline passes, so the default of
        /// 60 s allows about 120 checks. A condition that turns true on the last check still
        /// passes.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(500);
            }
        }

        public static int FreePort()
        {
            // Port 0 lets the OS pick an unused loopback port, which is read back and then
            // released when the listener stops.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A port of 0 means the fixture's own handler. CopyTo returns only when the server closes
        /// the connection, so each connection carries exactly one request and its reply.
        /// </summary>
        public TViewServerResponse Send(TViewClientRequest request, int port = 0)
        {
            using (TcpClient client = new TcpClient("127.0.0.1", port == 0 ? Port : port))
            {
                byte[] data = TViewClientRequest.Serialize(request);
                client.GetStream().Write(data, 0, data.Length);
                MemoryStream reply = new MemoryStream();
                client.GetStream().CopyTo(reply);
                return TViewServerResponse.Deserialize(reply.ToArray());
            }
        }

        public long Logon(string user = "admin", string password = "admin")
        {
            TViewServerResponse response = Send(new TViewLogonMessage { UserID = user, Password = password });
            // Any reply other than TViewLogonSuccessful gives 0, which the tests treat as a
            // refused logon.
            return response is TViewLogonSuccessful ? response.SessionId : 0;
        }
    }

    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }
}
