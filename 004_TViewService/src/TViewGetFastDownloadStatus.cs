using System;
using System.Linq;

namespace TViewService
{
    [Serializable]
    public class TViewGetFastDownloadStatus : TViewClientRequest
    {
        public string SerialNumber { get; set; }

        public TViewGetFastDownloadStatus()
        {
        }

        /// <summary>
        /// The entry point into this class, when the message is given
        /// to the TViewServer by the client (through TViewAccessor).
        /// Therfore, this is the only code that is called when the server 
        /// handles this request
        /// </summary>
        /// <returns>The TViewServerResponse object that has serialized information</returns>
        internal override TViewServerResponse Process()
        {
            // Check if we've already done a download from the server
            // sensor download status
            // Determine the number of samples that we need to download for all sensors
            int totalSampleCount = 0;
            int downloadProgress = 0;

            TViewDBDeviceInfo foundDevice = TViewDeviceDatabase.Instance.GetActiveDevice(
                this.SerialNumber.ToString());

            // Sensors with StorePeriod 0 or less are skipped, which also keeps the divisions below
            // from dividing by zero.
            foreach (TViewDBSensorInfo sensor in foundDevice.Sensors.Where(s => s.StorePeriod > 0))
            {

                TimeSpan totalTime = sensor.LastStored.Subtract(sensor.FirstStored);
                TimeSpan totalDownloadTime = sensor.LastDownload.Subtract(sensor.FirstStored);

                // Example: 86400 seconds stored at a 60-second period adds 1440. Integer division
                // drops any partial period.
                totalSampleCount +=
                    (int)totalTime.TotalSeconds
                    / sensor.StorePeriod;

                downloadProgress +=
                    (int)totalDownloadTime.TotalSeconds
                    / sensor.StorePeriod;
            }

            // The difference should be smaller than 500 samples. Otherwise, we'll
            // need to download more samples.
            int diff = totalSampleCount - downloadProgress;
            // Fewer than 500 outstanding samples, including none at all, counts as already
            // downloaded, so no progress figures are sent.
            if (diff < 500)
            {
                // Go directly to map, because the data is already down
                return new TViewIPRegistered();
            }
            else
            {
                TViewFastDownloadStatus response = new TViewFastDownloadStatus();
                response.samplesToDownload = totalSampleCount;
                response.currentSamples = downloadProgress;
                return response;
            }
        }
    }
}
