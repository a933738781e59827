/*
 * Checks how the service talks to simulated TV2 devices and stores their data. It covers adding a
 * device by address, registering, and the download thread that writes per-sensor month files. It
 * also covers data requests that read those files back, fast downloads and deletion. Devices come
 * from the ServiceFixture, whose data folder holds a Downloads tree that the tests read directly.
 * Downloads run on the service's own threads, so tests wait with ServiceFixture.WaitFor and then
 * check that no sample line was written twice.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using TViewService;
using Xunit;

namespace TViewService.Tests
{
    [Collection("service")]
    public class DeviceTests
    {
        private readonly ServiceFixture service;

        public DeviceTests(ServiceFixture service)
        {
            this.service = service;
        }

        private string SensorFolder(string sensorSerial)
        {
            // Month files sit under Downloads, then TV2 joined with the device serial, then Sensor
            // joined with the sensor serial. Here the device is the fixture's own.
            return Path.Combine(service.DataFolder, "Downloads", "TV2" + service.Device.Serial, "Sensor" + sensorSerial);
        }

        /// <summary>A month file's lines, read while the service may append to it.</summary>
        private static string[] MonthLines(string file)
        {
            // FileShare.ReadWrite lets the file open while the service still holds it for writing.
            // Splitting on '\n' with empty entries removed means a trailing newline adds no line.
            using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        [Fact]
        public void NewAddressAnswersTheDeviceInfo()
        {
            long session = service.Logon();
            int port = ServiceFixture.FreePort();
            // A separate device on a free port, stopped once its info has been read.
            TV2Device.TV2Device device = new TV2Device.TV2Device(port) { Serial = "TV2000555" };
            device.Start();
            // a sensor may be named "Default", which is not the default name
            TViewTV2CommHandler.Instance.SendRecieve("127.0.0.1:" + port, TViewTV2CommHandler.Instance.BuildHTTPRequest(TViewTV2CommHandler.Instance.BuildRenameSensorRequest(2, "Default")));
            // Adding by address answers with the full info the service read from the device.
            TViewDBDeviceInfo info = Assert.IsType<TViewDeviceInfo>(service.Send(new TViewAddNewTV2IP(session, "127.0.0.1", (uint)port))).Info;
            device.Stop();
            Assert.Equal("TV2000555", info.SerialNumber);
            Assert.Equal("10.1d.07d", info.Firmware);
            // Two sensors: the first with two channels, temperature first, and the second with a
            // single pressure channel.
            Assert.Equal(new[] { 2, 1 }, info.Sensors.Select(s => s.Channels.Count));
            TViewDBChannelInfo temperature = info.Sensors[0].Channels[0];
            Assert.Equal(TViewDeviceChannelType.TEMPERATURE, temperature.ChannelType);
            Assert.Equal(TViewDeviceChannelType.PRESSURE, info.Sensors[1].Channels[0].ChannelType);
            Assert.Equal("Default", info.Sensors[1].SensorName);
            Assert.InRange(temperature.LastReading, 18, 24);
            Assert.Equal(60, temperature.MaxAlarm);
            Assert.Equal(327.67, temperature.RangeMax);
            Assert.Equal(32767, temperature.MaxCode);
            Assert.Equal('C', info.AC);
        }

        [Fact]
        public void OfflineDeviceIsNotRegistered()
        {
            long session = service.Logon();
            int nowhere = ServiceFixture.FreePort();
            // Nothing listens on the free port, so adding by address answers TViewDeviceOffline.
            Assert.IsType<TViewDeviceOffline>(service.Send(new TViewAddNewTV2IP(session, "127.0.0.1", (uint)nowhere)));
            TViewDBDeviceInfo offline = new TViewDBDeviceInfo { SerialNumber = "OFFLINE1", IPAddress = "127.0.0.1", IPPort = nowhere,
                Sensors = new System.Collections.Generic.List<TViewDBSensorInfo> { new TViewDBSensorInfo { PortNumber = 1, SensorName = "x" } } };
            // Registering a complete record is refused the same way when the device cannot be
            // reached. Afterwards the service holds no record for that serial, so Info is null.
            Assert.IsType<TViewDeviceOffline>(service.Send(new TViewRegisterTV2 { SessionId = session, Device = offline }));
            Assert.Null(((TViewDeviceInfo)service.Send(new TViewGetActiveDevice { SessionId = session, SerialNumber = "OFFLINE1" })).Info);
        }

        [Fact]
        public void RegisteredDeviceIsListedRenamedAndDownloaded()
        {
            long session = service.RegisterDevice();
            // Adding the address of a device that is already registered answers TViewIPRegistered
            // instead of device info.
            Assert.IsType<TViewIPRegistered>(service.Send(new TViewAddNewTV2IP(session, "127.0.0.1", (uint)service.DevicePort)));
            // Registered devices are listed as TV2-, the serial, then - and the location.
            Assert.Contains("TV2-" + service.Device.Serial + "-Lab", ((TViewRegisteredTV2s)service.Send(new TViewGetRegisteredTV2s { SessionId = session })).TV2s);
            Assert.Contains(((TViewRegisteredTV2sFullInfo)service.Send(new TViewGetRegisteredTV2sFullInfo { SessionId = session })).deviceList,
                d => d.SerialNumber == service.Device.Serial);
            // Registration is saved to Devices.xml in the data folder.
            Assert.True(File.Exists(Path.Combine(service.DataFolder, "Devices.xml")));

            // the download thread refreshes the record from the device, which now holds the new name
            ServiceFixture.WaitFor(() => ((TViewDeviceInfo)service.Send(new TViewGetActiveDevice { SessionId = session, SerialNumber = service.Device.Serial }))
                .Info.Sensors[0].SensorName == "Lab Freezer");

            // the hour stored on the device reaches the month files, and TViewRequestData reads it back
            DateTime now = DateTime.Now;
            TViewRequestDataResponse data = null;
            ServiceFixture.WaitFor(() => (data = (TViewRequestDataResponse)service.Send(new TViewRequestData { SessionId = session,
                deviceSerial = service.Device.Serial, sensorSerial = "00A1234", startTime = now.AddMinutes(-50), endTime = now.AddMinutes(-10) }))
                .samples?.Any(s => s.TViewTimeStamp > now.AddMinutes(-10)) == true);
            // About forty minutes at two channels and 12 samples a minute gives 2 * 40 * 12 = 960
            // samples, with 4 either way for the ends of the range.
            Assert.InRange(data.samples.Count, 2 * 40 * 12 - 4, 2 * 40 * 12 + 4);
            Assert.All(data.samples.Where(s => s.Channel == 0), s => Assert.InRange(s.Sample, 18.9, 23.1));
            Assert.All(data.samples.Where(s => s.Channel == 1), s => Assert.InRange(s.Sample, 39.9, 50.1));
            // Month files are named by the MMM-yyyy pattern plus " log.txt", and the second sensor
            // gets its own folder.
            Assert.True(File.Exists(Path.Combine(SensorFolder("00B5678"), now.ToString("MMM-yyyy") + " log.txt")));

            TViewCurrentInfo current = Assert.IsType<TViewCurrentInfo>(service.Send(new TViewGetCurrentReadings { SessionId = session, SerialNumber = service.Device.Serial }));
            // Readings is indexed by sensor, then channel. A slot with no sensor holds an empty
            // string.
            Assert.EndsWith("C", current.Readings.Readings[0, 0]);
            Assert.EndsWith("\"", current.Readings.Readings[1, 0]);
            Assert.Equal("", current.Readings.Readings[2, 0]);
            Assert.IsType<TViewCurrentInfo>(service.Send(new TViewGetMainStatusDisplay { SessionId = session, SerialNumber = service.Device.Serial }));
        }

        [Fact]
        public void ACommaDecimalCultureReadsTheDevicesDecimalPoints()
        {
            long session = service.Logon();
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Setting DefaultThreadCurrentCulture as well reaches threads created afterwards, such
            // as the new device's download thread. The finally block undoes both settings.
            Thread.CurrentThread.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            try
            {
                // the download thread of a device registered now runs under that culture too
                service.RegisterNewDevice(session, "TV2000321");
                double reading = 0;
                // A non-zero reading shows that the download parsed the device's decimal points
                // under a comma culture.
                ServiceFixture.WaitFor(() => (reading = ((TViewDeviceInfo)service.Send(new TViewGetActiveDevice { SessionId = session, SerialNumber = "TV2000321" }))
                    .Info.Sensors[0].Channels[0].LastReading) != 0);
                Assert.InRange(reading, 18, 24);
                // The same parsing is checked directly on a sensor info reply. A sample must also
                // survive a round trip through its own string form.
                TViewTV2DeviceDetail detail = new TViewTV2DeviceDetail(new TViewTV2Tokenizer(TViewTV2CommHandler.Instance.SendRecieve("127.0.0.1:" + service.DevicePort,
                    TViewTV2CommHandler.Instance.BuildHTTPRequest(TViewTV2CommHandler.Instance.BuildSensorInfoRequest()))).Lines);
                Assert.Equal(327.67, detail.Sensors.First().ChannelInfo[0].MaxRange);
                Assert.Equal(21.5, TViewSample.FromString(new TViewSample { TViewTimeStamp = DateTime.Now, Sample = 21.5 }.ToString()).Sample);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }

        [Fact]
        public void DataRequestsGoOnPastAMonthFileWithNoSample()
        {
            long session = service.Logon();
            DateTime thisMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            string folder = Path.Combine(service.DataFolder, "Downloads", "TV2TV2000404", "Sensor00C0404");
            Directory.CreateDirectory(folder);
            Func<DateTime, string> file = month => Path.Combine(folder, month.ToString("MMM-yyyy") + " log.txt");
            // Three consecutive month files: one sample in the first, one in the third, and an
            // empty file between them.
            File.WriteAllText(file(thisMonth), new TViewSample { TViewTimeStamp = thisMonth.AddDays(1), Sample = 20.5 } + "\n");
            File.WriteAllText(file(thisMonth.AddMonths(1)), "");
            File.WriteAllText(file(thisMonth.AddMonths(2)), new TViewSample { TViewTimeStamp = thisMonth.AddMonths(2).AddDays(1), Sample = 21.5 } + "\n");
            // The request runs on a task with a 20 s limit, so a request stuck on the empty month
            // fails the test instead of hanging it.
            var request = System.Threading.Tasks.Task.Run(() => service.Send(new TViewRequestData { SessionId = session, deviceSerial = "TV2000404",
                sensorSerial = "00C0404", startTime = thisMonth, endTime = thisMonth.AddMonths(3) }));
            Assert.True(request.Wait(20000), "no reply");
            Assert.Equal(new[] { 20.5, 21.5 }, ((TViewRequestDataResponse)request.Result).samples.Select(s => s.Sample));
        }

        [Fact]
        public void FastDownloadStatusOfKnownAndUnknownSerial()
        {
            long session = service.Logon();
            service.RegisterNewDevice(session, "TV2000666", 5, 2 * 24 * 60);
            // two days of samples are far more than one fast-download block, until the download catches up
            TViewFastDownloadStatus status = Assert.IsType<TViewFastDownloadStatus>(service.Send(new TViewGetFastDownloadStatus { SessionId = session, SerialNumber = "TV2000666" }));
            // Right after registration, the status shows far fewer current samples than samples to
            // download.
            Assert.True(status.currentSamples < status.samplesToDownload - 500);
            // Once the download catches up, the status request answers TViewIPRegistered instead
            // of a status.
            ServiceFixture.WaitFor(() => service.Send(new TViewGetFastDownloadStatus { SessionId = session, SerialNumber = "TV2000666" }) is TViewIPRegistered);
            // A serial that is not registered answers TViewServerError.
            Assert.IsType<TViewServerError>(service.Send(new TViewGetFastDownloadStatus { SessionId = session, SerialNumber = "UNKNOWN" }));
        }

        [Fact]
        public void RefreshOfAPastMonthLeavesEachSampleOnce()
        {
            long session = service.Logon();
            DateTime thisMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1), lastMonth = thisMonth.AddMonths(-1);
            // a sample every 10 minutes, stored since two days before this month
            service.RegisterNewDevice(session, "TV2000888", 600, (int)(DateTime.Now - thisMonth.AddDays(-2)).TotalMinutes);
            Func<DateTime, string> file = month => Path.Combine(service.DataFolder, "Downloads", "TV2TV2000888", "Sensor00B5678", month.ToString("MMM-yyyy") + " log.txt");
            // A month file that does not exist yet, or cannot be opened, counts as having no
            // lines.
            Func<DateTime, string[]> lines = month => { try { return MonthLines(file(month)); } catch (IOException) { return new string[0]; } };
            Func<TViewDBDeviceInfo> device = () => ((TViewDeviceInfo)service.Send(new TViewGetActiveDevice { SessionId = session, SerialNumber = "TV2000888" })).Info;
            // Waits until this month's file has nearly caught up: one line per ten minutes since
            // the first of the month, less 4.
            ServiceFixture.WaitFor(() => lines(thisMonth).Length >= (DateTime.Now - thisMonth).TotalMinutes / 10 - 4);

            // the whole month, as the client asks, and a start off the sensor's sample grid
            foreach (DateTime start in new[] { lastMonth, lastMonth.AddSeconds(30) })
            {
                DateTime sent = DateTime.Now;
                // The 1.1 s sleep puts the next write to the file after sent, even where the last
                // write time is kept to the second.
                Thread.Sleep(1100);
                Assert.IsType<TViewFastDownload>(service.Send(new TViewRefreshData { SessionId = session, device = device(), startTime = start, endTime = thisMonth }));
                // The refresh is over once last month's file has been written after sent and the
                // device no longer shows ActiveDownload.
                ServiceFixture.WaitFor(() => File.GetLastWriteTime(file(lastMonth)) > sent && !device().ActiveDownload);
                // the regular download goes on meanwhile (a pass every 3 s)
                Thread.Sleep(7000);
                // Last month holds only the two days before this month: 2 * 144 lines, since
                // ten-minute samples give 144 a day, with one either way.
                Assert.InRange(lines(lastMonth).Length, 2 * 144 - 1, 2 * 144 + 1);
                // Neither month file may hold a line twice, even though the regular download keeps
                // writing during the refresh.
                foreach (string[] monthLines in new[] { lastMonth, thisMonth }.Select(lines))
                    Assert.Equal(monthLines.Length, monthLines.Distinct().Count());
            }
        }

        [Fact]
        public void DataRequestsDuringAFastDownloadLeaveEachSampleOnce()
        {
            long session = service.Logon();
            DateTime thisMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            service.RegisterNewDevice(session, "TV2000099", 60, 30000);
            // a client's charts ask for this month's readings twice a second until the fast download ends
            ServiceFixture.WaitFor(() =>
            {
                // Each request reads this month's file while the fast download may be writing it.
                service.Send(new TViewRequestData { SessionId = session, deviceSerial = "TV2000099", sensorSerial = "00A1234", startTime = thisMonth, endTime = DateTime.Now });
                return service.Send(new TViewGetFastDownloadStatus { SessionId = session, SerialNumber = "TV2000099" }) is TViewIPRegistered;
            });
            // Every month file under the device's folder, for any sensor, is checked for repeated
            // lines.
            foreach (string file in Directory.GetFiles(Path.Combine(service.DataFolder, "Downloads", "TV2TV2000099"), "*.txt", SearchOption.AllDirectories))
            {
                string[] lines = MonthLines(file);
                Assert.Equal(lines.Length, lines.Distinct().Count());
            }
        }

        [Fact]
        public void DeletedDeviceAndItsDataGo()
        {
            long session = service.Logon();
            service.RegisterNewDevice(session, "TV2000777");
            string folder = Path.Combine(service.DataFolder, "Downloads", "TV2TV2000777");
            // The device's folder appears once its download thread writes data.
            ServiceFixture.WaitFor(() => Directory.Exists(folder));

            // removeData asks for the download folder to be removed too, which the following
            // assertions check.
            TViewDeviceRemoved removed = Assert.IsType<TViewDeviceRemoved>(service.Send(new TViewDeleteTV2 { SessionId = session, deviceSerial = "TV2000777", removeData = true }));
            Assert.True(removed.success);
            Assert.False(Directory.Exists(folder));
            Assert.DoesNotContain(((TViewRegisteredTV2s)service.Send(new TViewGetRegisteredTV2s { SessionId = session })).TV2s, s => s.Contains("TV2000777"));
        }
    }
}
