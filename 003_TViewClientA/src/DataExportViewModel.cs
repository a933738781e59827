using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TViewClient_A.Utilities;
using TViewService;

namespace TViewClient_A
{
    /// <summary>
    /// This view model holds the selected device, its four port slots and the chosen date range. It
    /// fetches samples and alarms from the server and writes them to a workbook or opens them as
    /// charts.
    /// </summary>
    internal class DataExportViewModel : INotifyPropertyChanged, IDynamicPropertyStateProvider
    {

        public List<SensorExportItem> sampleList;
        public Dictionary<string, TViewDBDeviceInfo> _deviceDictionary;
        public MainWindow mainWind;
        private ObservableCollection<SensorDownloadViewModel> sensorList;
        private DateChangeType dateChange = DateChangeType.LastMonth;

        private SensorDownloadViewModel port1 = new SensorDownloadViewModel();
        private SensorDownloadViewModel port2 = new SensorDownloadViewModel();
        private SensorDownloadViewModel port3 = new SensorDownloadViewModel();
        private SensorDownloadViewModel port4 = new SensorDownloadViewModel();
        private bool _convertToF = false;
        public string currentDevice { get; set; }
        public string deviceName { get; set; }
        public List<SensorExportItem> items;

        public Dictionary<string, TViewDBDeviceInfo> DeviceDictionary 
        {
            get { return _deviceDictionary; }
            set { _deviceDictionary = value; } 
        }
        public DataExportViewModel()
        {
            DeviceDictionary = new Dictionary<string, TViewDBDeviceInfo>();
            sensorList = new ObservableCollection<SensorDownloadViewModel>();
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public SensorDownloadViewModel Port1
        {
            get { return port1; }
            set { 
                port1 = value; 
                NotifyPropertyChanged("Port1");
                // Called with no name, this raises PropertyChanged with a null name, which WPF
                // treats as "all properties changed". Each setter therefore raises one named event
                // and one global event.
                OnPropertyChanged(); 
            }
        }

        public SensorDownloadViewModel Port2
        {
            get { return port2; }
            set {
                port2 = value;
                NotifyPropertyChanged("Port2");
                OnPropertyChanged();
            }
        }

        public SensorDownloadViewModel Port3
        {
            get { return port3; }
            set {
                port3 = value;
                NotifyPropertyChanged("Port3");
                OnPropertyChanged();
            }
        }

        public SensorDownloadViewModel Port4
        {
            get { return port4; }
            set {
                port4 = value;
                NotifyPropertyChanged("Port4");
                OnPropertyChanged();
            }
        }

        public bool convertToF
        {
            get { return _convertToF; }
            set
            {
                _convertToF = value;
                NotifyPropertyChanged("convertToF");
                OnPropertyChanged();
            }
        }

        public bool[] SetupSensors()
        {
            TViewDBDeviceInfo selectedDevice;
            // currentDevice must be a key in DeviceDictionary. Otherwise selectedDevice is null
            // and reading Sensors throws.
            DeviceDictionary.TryGetValue(currentDevice, out selectedDevice);
            bool[] selection = new bool[4];
            // The previous device's ports are hidden first. A port the new device lacks keeps its
            // old view model hidden, and its selection flag stays false.
            foreach (var port in sensorList)
            {
                port.IsVis = false;
            }

            sensorList.Clear();
            foreach (var sensor in selectedDevice.Sensors)
            {
                SensorDownloadViewModel temp = new SensorDownloadViewModel
                {
                    StartTime = sensor.FirstStored,
                    FirstAvailable = sensor.FirstStored,
                    EndTime = sensor.LastStored.AddSeconds(-sensor.StorePeriod),
                    LastAvailable = sensor.LastStored.AddSeconds(-sensor.StorePeriod),
                    SampleRate = sensor.StorePeriod,
                    SensorName = sensor.SensorName,
                    SerialNum = sensor.SerialNumber,
                    PortNum = sensor.PortNumber,
                    IsVis = true
                };

                foreach (var channel in sensor.Channels)
                {
                    temp.DeviceChannels.Add(channel.ChannelType);
                }
                sensorList.Add(temp);
                // Port numbers outside 1–4 are listed in sensorList but bound to no port slot.
                switch (sensor.PortNumber)
                {
                    case 1:
                        Port1 = temp;
                        selection[0] = true;
                        break;
                    case 2:
                        Port2 = temp;
                        selection[1] = true;
                        break;
                    case 3:
                        Port3 = temp;
                        selection[2] = true;
                        break;
                    case 4:
                        Port4 = temp;
                        selection[3] = true;
                        break;
                }
            }
            // This reapplies the last chosen range (LastMonth until changed) to the newly built
            // ports.
            ChangeTime(dateChange);

            return selection;
        }

        public void ChangeTime(DateChangeType type)
        {
            TViewDBDeviceInfo selectedDevice = DeviceDictionary.GetValueOrDefault(currentDevice);
            DateTime tempTime = selectedDevice.LastConnection;
            DateTime endTime = selectedDevice.LastConnection;
            dateChange = type;
            switch (type)
            {
                case DateChangeType.LastDay:
                    tempTime = selectedDevice.LastConnection.AddDays(-1);
                    break;
                case DateChangeType.LastCalendarWeek:
                    // diff is the number of days since Sunday. A Wednesday gives diff 3, so the
                    // range starts at midnight on the Sunday ten days earlier and ends seven days
                    // later, at the Sunday that opened the current week.
                    int diff = (7 + (tempTime.DayOfWeek - DayOfWeek.Sunday)) % 7;
                    DateTime thisDay = tempTime.AddDays(-1 * diff - 7).Date;
                    tempTime = new DateTime(thisDay.Year, thisDay.Month, thisDay.Day, 0, 0, 0);
                    endTime = tempTime.AddDays(7);
                    break;
                case DateChangeType.LastWeek:
                    tempTime = selectedDevice.LastConnection.AddDays(-7);
                    break;
                case DateChangeType.LastMonth:
                    tempTime = selectedDevice.LastConnection.AddMonths(-1);
                    break;
                case DateChangeType.LastCalendarMonth:
                    // This steps back to the previous calendar month. March gives February 1 00:00
                    // up to March 1 00:00. January rolls over to December, and only that case
                    // reaches the year decrement below.
                    int thisM = tempTime.Month;
                    if(thisM == 1)
                    {
                        thisM = 12;
                    }
                    else
                    {
                        thisM--;
                    }
                    int thisY = tempTime.Year;
                    if (thisM == 12)
                    {
                        thisY--;
                    }
                    tempTime = new DateTime(thisY, thisM, 1, 0, 0, 0);
                    endTime = tempTime.AddMonths(1);
                    break;
            }

            foreach (var sensor in selectedDevice.Sensors)
            {
                switch (sensor.PortNumber)
                {
                    case 1:
                        // The start is clamped so it is never earlier than the sensor's first
                        // stored sample. The end is clamped so it is never later than the sensor's
                        // last download.
                        if(sensor.FirstStored < tempTime){
                            Port1.StartTime = tempTime;
                        }
                        else
                        {
                            Port1.StartTime = sensor.FirstStored;
                        }

                        if (sensor.LastDownload > endTime)
                        {
                            Port1.EndTime = endTime;
                        }
                        else
                        {
                            Port1.EndTime = sensor.LastDownload;
                        }
                        break;
                    case 2:
                        if (sensor.FirstStored < tempTime)
                        {
                            Port2.StartTime = tempTime;
                        }
                        else
                        {
                            Port2.StartTime = sensor.FirstStored;
                        }

                        if (sensor.LastDownload > endTime)
                        {
                            Port2.EndTime = endTime;
                        }
                        else
                        {
                            Port2.EndTime = sensor.LastDownload;
                        }
                        break;
                    case 3:
                        if (sensor.FirstStored < tempTime)
                        {
                            port3.StartTime = tempTime;
                        }
                        else
                        {
                            port3.StartTime = sensor.FirstStored;
                        }

                        if (sensor.LastDownload > endTime)
                        {
                            port3.EndTime = endTime;
                        }
                        else
                        {
                            port3.EndTime = sensor.LastDownload;
                        }
                        break;
                    case 4:
                        if (sensor.FirstStored < tempTime)
                        {
                            Port4.StartTime = tempTime;
                        }
                        else
                        {
                            Port4.StartTime = sensor.FirstStored;
                        }

                        if (sensor.LastDownload > endTime)
                        {
                            Port4.EndTime = endTime;
                        }
                        else
                        {
                            Port4.EndTime = sensor.LastDownload;
                        }
                        break;

                }
            }
        }

        public void ExportToFile(bool[] sensorSelection, bool[] alarmSelection)
        {
            ExecuteWithMsg.DoExecute(async () =>
            {
                await ExportFromServer(sensorSelection);
            }, null, "Exporting Data...", null);

            // items is filled by ExportFromServer. When nothing was selected, no dialog is shown
            // and no file is written.
            if (items == null || items.Count == 0)
            {
                return;
            }

            TViewDBDeviceAlarmList deviceAlarms = ExportAlarmsFromServer(currentDevice);

            TViewDBDeviceInfo selectedDevice;
            DeviceDictionary.TryGetValue(currentDevice, out selectedDevice);

            String path = "";
            string desktop = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            System.Windows.Forms.SaveFileDialog sFD = new System.Windows.Forms.SaveFileDialog();
            sFD.Title = "Export to Excel";
            sFD.Filter = "Excel (*.xlsx) | *.xlsx";
            sFD.RestoreDirectory = true;
            sFD.InitialDirectory = desktop;
            // The suggested file name uses the first item's range in dd-MM-yy form.
            sFD.FileName = selectedDevice.Location + " Download " + items[0].startTime.ToString("dd-MM-yy") + " to " + items[0].endTime.ToString("dd-MM-yy");
            if (sFD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                path = sFD.FileName;
            }
            else { return; }
            var xlWorkbook = new XLWorkbook();
            foreach (var item in items)
            {

                if (item.samples != null)
                {
                    TViewDBSensorList selectedSensor = deviceAlarms?.sensorList.Where(sensor => sensor.sensorSerial == item.SensorSerial).FirstOrDefault();

                    List<TViewDBSensorAlarmInstance> sensorAlarms = new List<TViewDBSensorAlarmInstance>();
                    List<List<TViewDBChannelAlarmInstance>> chanAlarms = new List<List<TViewDBChannelAlarmInstance>>();
                    List<TViewDBDeviceAlarmInstance> deviceAlarmsLimited = new List<TViewDBDeviceAlarmInstance>();
                    // portNum must be 1–4, because it indexes the four-element selection array.
                    if (alarmSelection[item.portNum - 1])
                    {
                       deviceAlarmsLimited = deviceAlarms?.CurateAlarms(item.startTime, item.endTime);

                        if (selectedSensor != null)
                        {
                            sensorAlarms = selectedSensor.CurateAlarms(item.startTime, item.endTime);
                            foreach (TViewDBChannelList channel in selectedSensor.channelList)
                            {
                                chanAlarms.Add(channel.CurateAlarms(item.startTime, item.endTime));
                            }
                        }
                    }

                    // Only letters, digits, dot and underscore are kept. Worksheet names must be
                    // unique in a workbook, so sensor names need to stay distinct after this
                    // filtering.
                    string sanSheetName = Regex.Replace(item.SensorName, "[^0-9a-zA-Z\\._]", string.Empty);
                    // Rows 1–2 hold the header, row 4 the channel names, row 5 the units, and data
                    // starts on row 6. Column 1 holds the time, column 3 the first channel, column
                    // 4 the second channel and column 5 the alarms.
                    int index = 6;
                    int colStart = 1;
                    // Only a count of exactly 2 writes a second column. typeList[0] below requires
                    // at least one channel.
                    int chanNum = item.typeList.Count;
                    bool convertToFFlag = false;
                    var sheet = xlWorkbook.Worksheets.Add(sanSheetName);
                    sheet.Column(1).Width = 22;
                    sheet.Column(1).Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                    sheet.Column(1).Style.DateFormat.Format = "MM-dd-yyyy HH:mm:ss";
                    sheet.Column(2).Width = 14;
                    sheet.Column(2).Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    sheet.Column(3).Width = 14;
                    sheet.Column(3).Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                    sheet.Column(4).Width = 14;
                    sheet.Column(4).Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;

                    sheet.Cell(1, 1).Value = "Sample Download from:";
                    sheet.Cell(1, 2).Value = item.SensorName;
                    sheet.Cell(1, 2).Style.Font.SetBold();

                    sheet.Cell(2, 1).Value = "Samples in the range of";
                    sheet.Cell(2, 2).Value = item.startTime.ToString();
                    sheet.Cell(2, 3).Value = "to";
                    sheet.Cell(2, 3).Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    sheet.Cell(2, 4).Value = item.endTime.ToString();

                    sheet.Cell(4, 1).Value = "Time";
                    sheet.Cell(4, colStart + 2).Value = item.typeList[0].ToString();
                    sheet.Cell(5, colStart + 2).Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    if (item.typeList[0] == TViewDeviceChannelType.Temperature)
                    {
                        if (convertToF)
                        {
                            sheet.Cell(5, colStart + 2).Value = "F";
                            convertToFFlag = true;
                        }
                        else
                        {
                            sheet.Cell(5, colStart + 2).Value = "C";
                        }
                    }
                    else if (item.typeList[0] == TViewDeviceChannelType.Pressure)
                    {
                        // Pressure is labelled with an inch mark.
                        sheet.Cell(5, colStart + 2).Value = "\"";
                    }
                    if (chanNum == 2)
                    {
                        sheet.Cell(5, colStart + 3).Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                        sheet.Cell(4, colStart + 3).Value = item.typeList[1].ToString();
                        // The second channel is always labelled as a percentage.
                        sheet.Cell(5, colStart + 3).Value = "%";
                    }

                    int chanIndex = 0;
                    // For two-channel sensors the samples alternate first channel, second channel,
                    // and each pair fills one row. chanIndex tracks which half is expected, and
                    // index advances only after the second half.
                    foreach (var sample in item.samples)
                    {
                        if (chanIndex == 0)
                        {
                            sheet.Cell(index, colStart).Value = sample.TViewTimeStamp.ToString("MM-dd-yyyy HH:mm:ss");
                            // Channel -1 marks a sample without a reading.
                            if (sample.Channel != -1)
                            {
                                if (convertToFFlag)
                                {
                                    sheet.Cell(index, colStart + 2).Value = ConvertCurrentReadingToF(sample.Sample);
                                }
                                else
                                {
                                    sheet.Cell(index, colStart + 2).Value = sample.Sample;
                                }
                            }
                            else
                            {
                                sheet.Cell(index, colStart + 2).Value = "No Data";
                            }

                            //Place any device alarms in.
                            if (deviceAlarmsLimited != null && deviceAlarmsLimited.Count > 0)
                            {
                                if (deviceAlarmsLimited[0].alarmTime == sample.TViewTimeStamp)
                                {
                                    sheet.Cell(index, colStart + 4).Value = deviceAlarmsLimited[0].ExportString();
                                    deviceAlarmsLimited.RemoveAt(0);
                                }
                                else if (deviceAlarmsLimited[0].alarmTime < sample.TViewTimeStamp)
                                {
                                    // The alarm is older than this sample, so a blank row is
                                    // opened at index; the sample already written there shifts
                                    // down one row. The alarm goes in the blank row, and index++
                                    // points back at the sample row. For example, with the sample
                                    // on row 10, the alarm ends up on row 10 and the sample on row
                                    // 11.
                                    sheet.Row(index).InsertRowsAbove(1);
                                    sheet.Cell(index, colStart + 4).Value = deviceAlarmsLimited[0].ExportString();
                                    deviceAlarmsLimited.RemoveAt(0);
                                    index++;
                                }
                            }

                            //Place any sensor alarms in.
                            if (sensorAlarms != null && sensorAlarms.Count > 0)
                            {

                                if (sensorAlarms[0].alarmTime == sample.TViewTimeStamp)
                                {
                                    sheet.Cell(index, colStart + 4).Value = sensorAlarms[0].ExportString();
                                    sensorAlarms.RemoveAt(0);
                                }
                                else if (sensorAlarms[0].alarmTime < sample.TViewTimeStamp)
                                {
                                    sheet.Row(index).InsertRowsAbove(1);
                                    sheet.Cell(index, colStart + 4).Value = sensorAlarms[0].ExportString();
                                    sensorAlarms.RemoveAt(0);
                                    index++;
                                }
                            }

                            if (chanAlarms.Count > 0 && chanAlarms[0] != null && chanAlarms[0].Count > 0)
                            {

                                if (chanAlarms[0][0].alarmTime == sample.TViewTimeStamp)
                                {
                                    // When an alarm shares a sample's row, the Fahrenheit flag is
                                    // passed. Alarms on inserted rows pass false.
                                    sheet.Cell(index, colStart + 4).Value = chanAlarms[0][0].ExportString(convertToFFlag);
                                    chanAlarms[0].RemoveAt(0);
                                }
                                else if (chanAlarms[0][0].alarmTime < sample.TViewTimeStamp)
                                {
                                    sheet.Row(index).InsertRowsAbove(1);
                                    sheet.Cell(index, colStart + 4).Value = chanAlarms[0][0].ExportString(false);
                                    chanAlarms[0].RemoveAt(0);
                                    index++;
                                }
                            }

                            if (chanAlarms.Count > 1 && chanAlarms[1] != null && chanAlarms[1].Count > 0)
                            {

                                if (chanAlarms[1][0].alarmTime == sample.TViewTimeStamp)
                                {
                                    sheet.Cell(index, colStart + 4).Value = chanAlarms[1][0].ExportString(convertToFFlag);
                                    chanAlarms[1].RemoveAt(0);
                                }
                                else if (chanAlarms[1][0].alarmTime < sample.TViewTimeStamp)
                                {
                                    sheet.Row(index).InsertRowsAbove(1);
                                    sheet.Cell(index, colStart + 4).Value = chanAlarms[1][0].ExportString(false);
                                    chanAlarms[1].RemoveAt(0);
                                    index++;
                                }
                            }


                            if (chanNum == 2)
                            {
                                chanIndex = 1;

                            }
                            else
                            {
                                index++;
                            }
                            continue;
                        }
                        if (chanIndex == 1)
                        {
                            sheet.Cell(index, colStart + 3).Value = sample.Sample;
                            if (chanAlarms.Count > 1 && chanAlarms[1] != null && chanAlarms[1].Count > 0)
                            {

                                // A second-channel alarm is placed here only when its time equals
                                // this sample's time.
                                if (chanAlarms[1][0].alarmTime == sample.TViewTimeStamp)
                                {
                                    sheet.Cell(index, colStart + 4).Value = chanAlarms[1][0].ExportString(false);
                                    chanAlarms[1].RemoveAt(0);
                                }
                            }
                            chanIndex = 0;
                            index++;
                            continue;
                        }
                    }
                }
            }
            // path is non-empty only after the dialog returned OK.
            if (path != null)
            {
                if (path.Length > 0)
                {
                    xlWorkbook.SaveAs(path);
                }
            }
        }
    // ExportToFile

    public void ExportToCharts(bool[] sensorSelection, bool[] alarmSelection)
    {

        ExecuteWithMsg.DoExecute(async () =>
        {
            await ExportFromServer(sensorSelection);
        }, null, "Exporting Data...", null);

        TViewDBDeviceAlarmList deviceAlarms = ExportAlarmsFromServer(currentDevice);
        TViewDBSensorList selectedSensor = new TViewDBSensorList();
        foreach (var item in sampleList)
        {
            if (item.samples != null)
            {
                if (deviceAlarms != null)
                {
                    selectedSensor = deviceAlarms?.sensorList.Where(sensor => sensor.sensorSerial == item.SensorSerial).FirstOrDefault();
                    if (alarmSelection[item.portNum - 1] && selectedSensor != null)
                    {
                        foreach (TViewDBChannelList channel in selectedSensor.channelList)
                        {
                            // This overwrites each channel's alarmList with only the alarms inside
                            // the item's range, so the chart window receives the trimmed lists.
                            channel.alarmList = channel.CurateAlarms(item.startTime, item.endTime);
                        }
                    }
                }

                    // The sensor alarms are passed only when alarms were fetched and the port's
                    // alarm box is checked. Otherwise the chart gets null.
                    if (deviceAlarms != null && alarmSelection[item.portNum - 1] == true)
                    {
                        mainWind.CreateHistoricalGraphWindow(item, selectedSensor);
                    }
                    else { 
                        mainWind.CreateHistoricalGraphWindow(item, null);
                    }
            }
        }
    }// ExportToCharts

        /// <summary>
        /// Ports are fetched one after another in order 1 to 4. sensorSelection must have at least
        /// four entries.
        /// </summary>
        public async Task ExportFromServer(bool[] sensorSelection)
        {
            sampleList = new List<SensorExportItem>();
            if (sensorSelection[0])
            {
                TViewServerResponse port1Response = await RetrieveSamples(port1);

                // The cast succeeds only if the server answered with a TViewRequestDataResponse.
                // Any other response type throws InvalidCastException.
                SensorExportItem dataItem = new SensorExportItem
                {
                    samples = ((TViewRequestDataResponse)(object)port1Response).samples,
                    SensorName = port1.SensorName,
                    SensorSerial = port1.SerialNum,
                    deviceName = deviceName,
                    portNum = port1.PortNum,
                    typeList = Port1.DeviceChannels,
                    startTime = port1.StartTime,
                    endTime = port1.EndTime
                };

                sampleList.Add(dataItem);
            }

            if (sensorSelection[1])
            {
                TViewServerResponse port2Response = await RetrieveSamples(port2);

                SensorExportItem dataItem = new SensorExportItem
                {
                    samples = ((TViewRequestDataResponse)(object)port2Response).samples,
                    SensorName = port2.SensorName,
                    SensorSerial = port2.SerialNum,
                    deviceName = deviceName,
                    portNum = port2.PortNum,
                    typeList = Port2.DeviceChannels,
                    startTime = port2.StartTime,
                    endTime = port2.EndTime
                };

                sampleList.Add(dataItem);
            }

            if (sensorSelection[2])
            {
                TViewServerResponse port3Response = await RetrieveSamples(port3);

                SensorExportItem dataItem = new SensorExportItem
                {
                    samples = ((TViewRequestDataResponse)(object)port3Response).samples,
                    SensorName = port3.SensorName,
                    SensorSerial = port3.SerialNum,
                    deviceName = deviceName,
                    portNum = port3.PortNum,
                    typeList = Port3.DeviceChannels,
                    startTime = port3.StartTime,
                    endTime = port3.EndTime
                };

                sampleList.Add(dataItem);
            }

            if (sensorSelection[3])
            {
                TViewServerResponse port4Response = await RetrieveSamples(port4);

                SensorExportItem dataItem = new SensorExportItem
                {
                    samples = ((TViewRequestDataResponse)(object)port4Response).samples,
                    SensorName = port4.SensorName,
                    SensorSerial = port4.SerialNum,
                    deviceName = deviceName,
                    portNum = port4.PortNum,
                    typeList = Port4.DeviceChannels,
                    startTime = port4.StartTime,
                    endTime = port4.EndTime
                };

                sampleList.Add(dataItem);
            }
            // items and sampleList refer to the same list.
            items = sampleList;
        } // ExportFromServer

        public TViewDBDeviceAlarmList ExportAlarmsFromServer(string deviceSerial)
        {
            TViewGetDeviceAlarms deviceAlarmsRequest = new TViewGetDeviceAlarms
            {
                SerialNumber = deviceSerial
            };

            TViewServerResponse alarmResponse = TViewServerCommHandler.Instance.SendRecieve(deviceAlarmsRequest);
            // This is an exact type match. Any other response yields null, and callers then skip
            // alarms.
            if(alarmResponse.GetType() == typeof(TViewDeviceAlarms))
            {
            var deviceAlarms = ((TViewDeviceAlarms)alarmResponse).deviceAlarms;
                return deviceAlarms;
            }
            return null;
        }
        public async Task<TViewServerResponse> RetrieveSamples(SensorDownloadViewModel sensor)
        {
            TViewRequestData requestData = new TViewRequestData
            {
                deviceSerial = currentDevice,
                sensorSerial = sensor.SerialNum,
                startTime = sensor.StartTime,
                endTime = sensor.EndTime
            };

            TViewServerResponse response = await TViewServerCommHandler.Instance.AsyncSendRecieve(requestData);
            return response;
        }

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Every property reports no standard values, is editable and is visible.
        /// </summary>
        public bool GetPropertyHasStandardValues(string propertyName)
        {
            return false;
        }

        public bool GetPropertyReadOnly(string propertyName)
        {
            return false;
        }

        public IEnumerable<object?> GetPropertyStandardValues(string propertyName)
        {
            return Enumerable.Empty<object>();
        }

        public bool GetPropertyVisibility(string propertyName)
        {
            return true;
        }

        private double ConvertCurrentReadingToF(double? value)
        {
            if (!value.HasValue)
            {
                return 0;
            }
            // The Celsius reading is converted, then truncated (not rounded) to two decimals:
            // 21.37 C gives 70.466, then 7046, then 70.46. A null reading becomes 0.
            var valueF = ((double)value * 1.8 + 32);
            return (int)(valueF * 100) / 100.0;
        }
    }

    /// <summary>
    /// There is one entry per selected port. typeList is the same list object as that port's
    /// DeviceChannels.
    /// </summary>
    public class SensorExportItem
    {
        public List<TViewSample> samples;
        public List<TViewDeviceChannelType> typeList;
        public string SensorName;
        public string SensorSerial;
        public string deviceName;
        public int portNum;
        public DateTime startTime;
        public DateTime endTime;
    }
}
