/*
 * Keeps the registered device records in memory, loaded from the device XML file when the
 * singleton is created and rewritten in full after each change. Each device serial maps to the
 * background threads working for it. StartThread records a thread before starting it, and
 * StopThreads aborts and forgets every thread of a serial. Registering a device stops its threads,
 * replaces its record and starts a bulk download that then turns into the regular download loop. A
 * refresh adds a separate redownload thread. lastUpdate moves when devices are added or removed,
 * or when a device's configuration changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;

namespace TViewService
{
    /// <summary>
    /// The registered TV2 devices (Devices.xml) and the download threads that keep their records.
    /// </summary>
    public class TViewDeviceDatabase
    {
        /// <summary>
        /// Guards the singleton, the device list, the thread map and lastUpdate. Save takes it
        /// again while it is already held, which works because Monitor locks are reentrant.
        /// </summary>
        private static readonly object _Locker = new object();
        private static TViewDeviceDatabase _instance;
        public static TViewDeviceDatabase Instance
        {
            get
            {
                lock (_Locker)
                {
                    if (_instance == null)
                        _instance = new TViewDeviceDatabase();
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Replaced in the constructor by the list read from the file; stays empty when the file is
        /// missing or cannot be read.
        /// </summary>
        private readonly List<TViewDBDeviceInfo> devices = new List<TViewDBDeviceInfo>();
        private readonly Dictionary<string, List<Thread>> threads = new Dictionary<string, List<Thread>>();
        /// <summary>
        /// Starts at the time the singleton is created.
        /// </summary>
        private DateTime lastUpdate = DateTime.Now;
        private string FilePath { get { return TViewDatabaseFile.PathOf(TViewServerConfigurationSys.Instance.Data.deviceDBName); } }

        private TViewDeviceDatabase()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    using (FileStream fs = File.OpenRead(FilePath))
                        devices = (List<TViewDBDeviceInfo>)new XmlSerializer(typeof(List<TViewDBDeviceInfo>)).Deserialize(fs);
                }
            }
            catch (Exception ex)
            {
                LogService.Instance.LogEvent(0, "Devices.xml not read: {0}", ex.Message);
            }
        }

        private void Save()
        {
            lock (_Locker)
            {
                using (FileStream fs = File.Create(FilePath))
                    new XmlSerializer(typeof(List<TViewDBDeviceInfo>)).Serialize(fs, devices);
            }
        }

        private void StartThread(string serial, ThreadStart work)
        {
            // Background threads do not keep the process alive when it ends.
            Thread thread = new Thread(work) { IsBackground = true, Name = "TV2 " + serial };
            lock (_Locker)
            {
                if (!threads.ContainsKey(serial))
                    threads[serial] = new List<Thread>();
                threads[serial].Add(thread);
            }
            thread.Start();
        }

        private void StopThreads(string serial)
        {
            List<Thread> running;
            lock (_Locker)
            {
                if (!threads.TryGetValue(serial, out running))
                    return;
                // The entry is removed under the lock, but the threads are aborted after the lock
                // is released, so other callers are not held up by the aborts.
                threads.Remove(serial);
            }
            running.ForEach(t => t.Abort());
        }

        /// <summary>One ProcessDownloadLoop thread per registered device; a bulk download cut off by a stop is not resumed.</summary>
        public void StartDownloads()
        {
            foreach (TViewDBDeviceInfo device in GetRegisteredTV2sFullInfo())
            {
                // Clears a bulk-download flag left by an earlier run, because only the regular
                // loop is started here.
                device.ActiveDownload = false;
                TViewDownloadThread download = new TViewDownloadThread(device);
                StartThread(device.SerialNumber, download.ProcessDownloadLoop);
            }
        }

        public void StopDownloads()
        {
            List<string> serials;
            lock (_Locker)
                serials = threads.Keys.ToList();
            // Works from a copy of the keys because StopThreads removes entries from the map.
            serials.ForEach(StopThreads);
        }

        public bool AlreadyRegistered(string ip, int port)
        {
            return RetreiveDeviceInfoByIP(ip, port) != null;
        }

        public TViewDBDeviceInfo RetreiveDeviceInfoByIP(string ip, int port)
        {
            lock (_Locker)
                return devices.FirstOrDefault(d => d.IPAddress == ip && d.IPPort == port);
        }

        /// <summary>
        /// Stores the device (replacing one with its serial), then downloads its stored samples in bulk
        /// and goes on with the regular download loop.
        /// </summary>
        public void RegisterDeviceWithFastDownload(TViewDBDeviceInfo device)
        {
            // The device's running threads are stopped before its record is replaced and a new
            // thread is started.
            StopThreads(device.SerialNumber);
            lock (_Locker)
            {
                // Re-registering a serial replaces its record; a record with the same address but
                // another serial is kept.
                devices.RemoveAll(d => d.SerialNumber == device.SerialNumber);
                device.ActiveDownload = true;
                devices.Add(device);
                lastUpdate = DateTime.Now;
                Save();
            }
            TViewDownloadThread download = new TViewDownloadThread(device);
            // Runs the bulk download, then clears ActiveDownload and stays in the regular loop. A
            // bulk failure is logged and still falls through to the regular loop, while an abort
            // is rethrown so the thread ends.
            StartThread(device.SerialNumber, () =>
            {
                try
                {
                    download.FastProcessDownloadLoop();
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    LogService.Instance.LogEvent(0, "Fast download of {0} stopped: {1}", device.SerialNumber, ex.Message);
                }
                device.ActiveDownload = false;
                download.ProcessDownloadLoop();
            });
        }

        /// <summary>Entries "TV2-{serial}-{location}".</summary>
        public List<string> GetRegisteredTV2s()
        {
            lock (_Locker)
                return devices.Select(d => "TV2-" + d.SerialNumber + "-" + d.Location).ToList();
        }

        public List<TViewDBDeviceInfo> GetRegisteredTV2sFullInfo()
        {
            lock (_Locker)
                return devices.ToList();
        }

        public DateTime GetLastUpdate()
        {
            return lastUpdate;
        }

        public TViewDBDeviceInfo GetActiveDevice(string serial)
        {
            lock (_Locker)
                return devices.FirstOrDefault(d => d.SerialNumber == serial);
        }

        /// <summary>Downloads the refresh item's time range of the device again.</summary>
        public void ActivateDataRefresh(TViewDBRefreshItem refresh)
        {
            // The record is looked up again by serial, so the refresh works on the stored object.
            // The new thread runs beside any loop already running for the device.
            TViewDBDeviceInfo device = GetActiveDevice(refresh.device.SerialNumber);
            TViewDownloadThread download = new TViewDownloadThread(device);
            StartThread(device.SerialNumber, () =>
            {
                try
                {
                    download.RedownloadDownloadLoop(refresh.startTime, refresh.endTime);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Only the failure path clears ActiveDownload here.
                    device.ActiveDownload = false;
                    LogService.Instance.LogEvent(0, "Refresh of {0} stopped: {1}", device.SerialNumber, ex.Message);
                }
            });
        }

        public void RemoveDevice(string serial)
        {
            // Threads are stopped before the record is removed, so no loop keeps working on a
            // device that is gone.
            StopThreads(serial);
            lock (_Locker)
            {
                devices.RemoveAll(d => d.SerialNumber == serial);
                lastUpdate = DateTime.Now;
                Save();
            }
        }

        /// <summary>Saves the device records; a config change also moves the last update time.</summary>
        public void UpdateDevice(string serial, bool configChanged)
        {
            lock (_Locker)
            {
                // Without a config change only the records are rewritten, and GetLastUpdate keeps
                // returning the earlier time.
                if (configChanged)
                    lastUpdate = DateTime.Now;
                Save();
            }
        }
    }
}
