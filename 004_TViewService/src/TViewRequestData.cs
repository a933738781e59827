using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TViewService
{
    [Serializable]
    public class TViewRequestData : TViewClientRequest
    {
        public string deviceSerial;
        public string sensorSerial;
        public DateTime startTime = new DateTime();
        public DateTime endTime = new DateTime();

        public TViewRequestData()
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
            string downloadsPath = TViewServerConfigurationSys.Instance.dataPath + "\\Downloads\\";
            // Data is kept in one file per month under Sensor<serial>. File names are MMM-yyyy
            // plus " log.txt", and the month names follow the current culture.
            string filePath = downloadsPath + "TV2" + deviceSerial +"\\Sensor"+sensorSerial;

            // Both serials come from the client; a path that resolves outside Downloads gets an
            // empty response.
            if (!IsInsideFolder(downloadsPath, filePath))
            {
                return new TViewRequestDataResponse();
            }

            // the first month file of the range that exists
            DateTime month = startTime;
            string targetFile = filePath + "/" + month.ToString("MMM-yyyy") + " log.txt";

            // This moves forward one month at a time to the first existing file. Once a month's
            // first day is after endTime, the reply is empty.
            while (!System.IO.File.Exists(targetFile))
            {
                month = month.AddMonths(1);
                if (new DateTime(month.Year, month.Month, 1) > endTime)
                {
                    return new TViewRequestDataResponse();
                }
                targetFile = filePath + "/" + month.ToString("MMM-yyyy") + " log.txt";
            }

            string[] lines = ReadMonthFile(targetFile);
            TViewSample tempSample = new TViewSample();
            // Seeded with startTime so that, if the first file yields no parsable line, the loop
            // still moves on to the next month.
            tempSample.TViewTimeStamp = startTime;
            List<TViewSample> outList = new List<TViewSample>();
            try
            {
                do
                {

                    foreach (string line in lines)
                    {
                        try
                        {
                            // A line that fails to parse is skipped by the empty catch, and
                            // tempSample keeps the last good sample.
                            tempSample = TViewSample.FromString(line);
                            // Ignore samples at old file, since this can get the
                            // last sample from the last time
                            if (tempSample.TViewTimeStamp > startTime)
                                outList.Add(tempSample);
                            // This will get the time outside the scope of the sensor
                            // info. This helps graphing by making sure we have samples
                            // to match our time elements.
                            if (tempSample.TViewTimeStamp > endTime)
                                break;
                        }
                        catch(Exception)
                        {

                        }
                    }
                    // Get the next file
                    if (tempSample.TViewTimeStamp >= endTime)
                        break;
                    else
                    {
                        // the month after the file just read, even when that file held no sample
                        month = month.AddMonths(1);
                        targetFile = filePath + "/" + month.ToString("MMM-yyyy") + " log.txt";
                        // A missing month file ends the whole read, even if later months have
                        // files.
                        try
                        {
                            lines = ReadMonthFile(targetFile);
                        }
                        catch(Exception)
                        {
                            // if we land here, then the file doesn't exist.
                            break;
                        }
                    }
                } while (tempSample.TViewTimeStamp < endTime);
            } catch (Exception)
            {

            }
            // Samples gathered before a stop or an exception are still returned.
            TViewRequestDataResponse actualResponse = new TViewRequestDataResponse();
            actualResponse.samples = outList;
            return actualResponse;
        }

        // the download appends to the month file meanwhile: read it without refusing that writer
        private static string[] ReadMonthFile(string file)
        {
            // Splitting on both CR and LF with empty entries removed turns CRLF endings into
            // single lines and drops blank lines.
            using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Same check as in TViewDeleteTV2: path errors count as outside.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            try
            {
                string root = System.IO.Path.GetFullPath(baseFolder).TrimEnd(
                    System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                    + System.IO.Path.DirectorySeparatorChar;
                return System.IO.Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
