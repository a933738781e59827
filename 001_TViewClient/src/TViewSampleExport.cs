/*
 * Downloads a device's samples sensor by sensor and writes them to CSV or Excel. Request first
 * asks for the active device's info, then sends one data request per sensor for the same time
 * range and keys the results by sensor in Samples. A single unanswered request makes the whole
 * result null. ChannelName labels a sample's channel for both writers and for the chart window. A
 * sample whose channel is negative is written as missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using TViewService;

namespace TViewClient
{
    /// <summary>
    /// The downloaded samples of a device's sensors for a time range (TViewRequestData), and their export.
    /// </summary>
    public class TViewSampleExport
    {
        public TViewDBDeviceInfo Device { get; private set; }
        public Dictionary<TViewDBSensorInfo, List<TViewSample>> Samples { get; private set; }

        /// <summary>Asks the service; answers null when it cannot be reached.</summary>
        public static TViewSampleExport Request(string serial, DateTime start, DateTime end)
        {
            // The session is read once, so every request of one export carries the same session
            // ID.
            long session = TViewSessionParameters.Instance.SessionId;
            TViewDeviceInfo device = TViewServerCommHandler.Instance.SendRecieve(new TViewGetActiveDevice { SessionId = session, SerialNumber = serial }) as TViewDeviceInfo;
            if (device == null || device.Info == null)
            {
                return null;
            }
            TViewSampleExport export = new TViewSampleExport { Device = device.Info, Samples = new Dictionary<TViewDBSensorInfo, List<TViewSample>>() };
            foreach (TViewDBSensorInfo sensor in device.Info.Sensors)
            {
                TViewRequestDataResponse data = TViewServerCommHandler.Instance.SendRecieve(new TViewRequestData { SessionId = session,
                    deviceSerial = serial, sensorSerial = sensor.SerialNumber, startTime = start, endTime = end }) as TViewRequestDataResponse;
                // A failed sensor request throws away the samples already gathered for the other
                // sensors.
                if (data == null)
                {
                    return null;
                }
                // A null sample list becomes an empty one. Samples stamped after end are dropped;
                // earlier ones are kept as the service sent them.
                export.Samples[sensor] = (data.samples ?? new List<TViewSample>()).Where(s => s.TViewTimeStamp <= end).ToList();
            }
            return export;
        }

        /// <summary>The column title of a sample's channel, such as "Lab Freezer TEMPERATURE".</summary>
        public static string ChannelName(TViewDBSensorInfo sensor, TViewSample sample)
        {
            // For a sensor with 2 channels, Channel 1 gives that channel's type, while Channel 2
            // or −1 gives "Missing". A sensor whose name is "" is labelled by its serial number
            // instead.
            string type = sample.Channel >= 0 && sample.Channel < sensor.Channels.Count ? sensor.Channels[sample.Channel].ChannelType.ToString() : "Missing";
            return (sensor.SensorName == "" ? sensor.SerialNumber : sensor.SensorName) + " " + type;
        }

        public void SaveFile(string path)
        {
            using (StreamWriter file = new StreamWriter(path))
            {
                file.WriteLine("Sensor,Channel,Time,Value");
                foreach (KeyValuePair<TViewDBSensorInfo, List<TViewSample>> sensor in Samples)
                {
                    foreach (TViewSample sample in sensor.Value)
                    {
                        // Values use the invariant culture, so the decimal separator is always "."
                        // and never clashes with the comma between fields. A sample with a
                        // negative channel gets the text "Missing Sample" instead of a value.
                        file.WriteLine("{0},{1},{2:yyyy-MM-dd HH:mm:ss},{3}", sensor.Key.SerialNumber, ChannelName(sensor.Key, sample), sample.TViewTimeStamp,
                            sample.Channel < 0 ? "Missing Sample" : sample.Sample.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        /// <summary>One worksheet per sensor: time, channel and value of each sample.</summary>
        public void SaveXLS(string path)
        {
            using (XLWorkbook workbook = new XLWorkbook())
            {
                foreach (KeyValuePair<TViewDBSensorInfo, List<TViewSample>> sensor in Samples)
                {
                    // Each sensor gets its own sheet, named "Sensor " plus its serial.
                    IXLWorksheet sheet = workbook.Worksheets.Add("Sensor " + sensor.Key.SerialNumber);
                    sheet.Cell(1, 1).Value = "Time";
                    sheet.Cell(1, 2).Value = "Channel";
                    sheet.Cell(1, 3).Value = "Value";
                    // Row 1 holds the headers, so data starts at row 2.
                    int row = 2;
                    foreach (TViewSample sample in sensor.Value)
                    {
                        sheet.Cell(row, 1).Value = sample.TViewTimeStamp;
                        sheet.Cell(row, 2).Value = ChannelName(sensor.Key, sample);
                        // A missing sample keeps its time and channel label but leaves the Value
                        // cell empty.
                        if (sample.Channel >= 0)
                        {
                            sheet.Cell(row, 3).Value = sample.Sample;
                        }
                        row++;
                    }
                    // Without this format the Time column would show date serial numbers rather
                    // than readable times.
                    sheet.Column(1).Style.DateFormat.Format = "yyyy-MM-dd HH:mm:ss";
                }
                workbook.SaveAs(path);
            }
        }
    }
}
