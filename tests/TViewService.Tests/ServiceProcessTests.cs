/*
 * Runs TViewService.exe as a separate process under mono-service, with its own temporary
 * ProgramData and client port. A TV2Device with serial TV2000321 is registered that stores every 2
 * s and holds 5 minutes of history. The test waits for that device's monthly log file, stops the
 * service and starts it again. It then checks that the device is still registered and that the log
 * keeps growing. Only Send, FreePort and WaitFor are used from the fixture, not its in-process
 * handler.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using TViewService;
using Xunit;

namespace TViewService.Tests
{
    /// <summary>The service as it is started: TViewService.exe under mono-service, stopped and started again.</summary>
    [Collection("service")]
    public class ServiceProcessTests
    {
        private readonly ServiceFixture service;

        public ServiceProcessTests(ServiceFixture service)
        {
            this.service = service;
        }

        private static Process Start(string root, string lockFile)
        {
            // --no-daemon keeps the service in the started process, so the returned Process is the
            // one Stop kills. The -l option names its lock file.
            ProcessStartInfo start = new ProcessStartInfo("mono-service", "--no-daemon -l:" + lockFile + " " +
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TViewService.exe")) { UseShellExecute = false };
            start.EnvironmentVariables["ProgramData"] = root;
            // MONO_IOMAP=all lets Mono resolve Windows-style paths, with backslashes and any
            // letter case, on this file system.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(start);
        }

        private static void Stop(Process process)
        {
            // kill without a signal option sends SIGTERM, and the test fails if the service has
            // not exited within 20 s.
            Process.Start("kill", process.Id.ToString()).WaitForExit();
            Assert.True(process.WaitForExit(20000));
        }

        [Fact]
        public void RestartedServiceKeepsItsDevicesAndGoesOnDownloading()
        {
            string root = Path.Combine(Path.GetTempPath(), "tview-process-" + Guid.NewGuid().ToString("N"));
            string data = Path.Combine(root, "ELVORA");
            Directory.CreateDirectory(data);
            int port = ServiceFixture.FreePort();
            using (FileStream fs = File.Create(Path.Combine(data, "Config.xml")))
                new XmlSerializer(typeof(TViewServerConfigurationSysData)).Serialize(fs, new TViewServerConfigurationSysData { ClientIPPort = port });
            int devicePort = ServiceFixture.FreePort();
            new TV2Device.TV2Device(devicePort, 2, 5) { Serial = "TV2000321" }.Start();

            Process process = Start(root, Path.Combine(root, "service.lock"));
            Func<TViewServerResponse> logon = () => service.Send(new TViewLogonMessage { UserID = "admin", Password = "admin" }, port);
            TViewServerResponse logged = null;
            // Until the service listens, connecting throws a SocketException, which counts as not
            // ready yet. logged keeps the last reply.
            ServiceFixture.WaitFor(() => { try { logged = logon(); return true; } catch (System.Net.Sockets.SocketException) { return false; } });
            long session = Assert.IsType<TViewLogonSuccessful>(logged).SessionId;
            TViewDBDeviceInfo info = ((TViewDeviceInfo)service.Send(new TViewAddNewTV2IP(session, "127.0.0.1", (uint)devicePort), port)).Info;
            Assert.IsType<TViewIPRegistered>(service.Send(new TViewRegisterTV2 { SessionId = session, Device = info }, port));
            // The path is Downloads, then TV2 plus the serial, then the sensor folder, then the
            // current month as "MMM-yyyy" followed by " log.txt".
            string file = Path.Combine(data, "Downloads", "TV2TV2000321", "Sensor00B5678", DateTime.Now.ToString("MMM-yyyy") + " log.txt");
            ServiceFixture.WaitFor(() => File.Exists(file));
            Assert.True(File.Exists(Path.Combine(data, "TViewService.log")));
            Stop(process);

            // The line count before the restart is the baseline. More than ten lines beyond it
            // shows that downloading resumed, which at one sample every 2 s fits well within the
            // 90 s wait.
            int lines = File.ReadAllLines(file).Length;
            process = Start(root, Path.Combine(root, "service2.lock"));
            ServiceFixture.WaitFor(() => { try { logged = logon(); return true; } catch (System.Net.Sockets.SocketException) { return false; } });
            session = logged.SessionId;
            // The device is still listed after the restart, so its registration outlived the first
            // process.
            Assert.Contains("TV2-TV2000321-", ((TViewRegisteredTV2s)service.Send(new TViewGetRegisteredTV2s { SessionId = session }, port)).TV2s);
            ServiceFixture.WaitFor(() => File.ReadAllLines(file).Length > lines + 10, 90);
            Stop(process);
        }
    }
}
