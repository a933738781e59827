/*
 * Runs as a Windows service. OnStart logs, builds the user, alarm and notification databases,
 * starts the request loop on a background thread, and then starts the device downloads. OnStop
 * stops the downloads first, then aborts the request thread.
 */
using System;
using System.ServiceProcess;
using System.Threading;

namespace TViewService
{
    /// <summary>
    /// The Windows service: serves the clients' requests and downloads every registered device.
    /// </summary>
    public class TViewWindowsService : ServiceBase
    {
        private Thread requestThread;

        public TViewWindowsService()
        {
            ServiceName = "TViewService";
        }

        public static void Main()
        {
            ServiceBase.Run(new TViewWindowsService());
        }

        protected override void OnStart(string[] args)
        {
            LogService.Instance.LogEvent(0, "TView service starting, data folder {0}", TViewServerConfigurationSys.Instance.dataPath);
            // the databases are read now rather than at their first request
            TViewUserDatabase.Instance.IsSessionActive(0);
            TViewAlarmDatabase.Instance.GetDevice("");
            TViewDeviceNotificationDatabase.Instance.GetEntryBySerial("");
            TViewRequestHandler handler = new TViewRequestHandler();
            // Marked as background so this thread cannot keep the process alive after the service
            // stops.
            requestThread = new Thread(handler.ProcessRequestLoop) { IsBackground = true, Name = "Request handler" };
            requestThread.Start();
            TViewDeviceDatabase.Instance.StartDownloads();
        }

        protected override void OnStop()
        {
            TViewDeviceDatabase.Instance.StopDownloads();
            requestThread.Abort();
            LogService.Instance.LogEvent(0, "TView service stopped");
        }
    }
}
