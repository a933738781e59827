/*
 * Exports a device's stored sensor samples and alarms, either to an Excel workbook with one sheet
 * per sensor or to historical graph windows opened through mainWind. The caller fills
 * DeviceDictionary and sets currentDevice, then calls SetupSensors, which builds one
 * SensorDownloadViewModel per port and reapplies the remembered period through ChangeTime.
 * ExportToFile and ExportToCharts both go through ExportFromServer, which makes one
 * RetrieveSamples request per selected port from that port's start and end times, and through
 * ExportAlarmsFromServer for the whole device. The port fields, currentDevice, dateChange and
 * convertToF are the state these calls share, so SetupSensors must run before any export or the
 * ports still hold their default view models.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TViewService;
using ClosedXML.Excel;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;

namespace TViewClient_A
{
	/// <summary>
	/// Raises PropertyChanged for UI binding; the IDynamicPropertyStateProvider members below
	/// return fixed answers.
	/// </summary>
	class DataExportViewModel : INotifyPropertyChanged, IDynamicPropertyStateProvider
	{
		#region Control Variables

		public string currentDevice { get; set; }

		/// <summary>
		/// Replaced by each ExportFromServer call, so it holds the items of the most recent export
		/// only.
		/// </summary>
		public List<SensorExportItem> sampleList;

		/// <summary>
		/// Public as well as wrapped by DeviceDictionary, whose accessors add no logic, so both
		/// names reach the same dictionary.
		/// </summary>
		public Dictionary<string, TViewDBDeviceInfo> _deviceDictionary;
		public Dictionary<string, TViewDBDeviceInfo> DeviceDictionary
		{
			get { 
				return _deviceDictionary; 
			}
			set {
				_deviceDictionary = value;
			}
		}

		/// <summary>
		/// Remembers the last period passed to ChangeTime so SetupSensors can reapply it after the
		/// ports are rebuilt; starts as LastMonth.
		/// </summary>
		private DateChangeType dateChange = DateChangeType.LastMonth;

		/// <summary>
		/// Must be set before ExportToCharts, which opens one graph window per exported sensor
		/// through it.
		/// </summary>
		public MainWindow mainWind;
		public string deviceName { get; set; }

		//UI variables
		private SensorDownloadViewModel port1 = new SensorDownloadViewModel();
		/// <summary>
		/// One view model per physical port 1 to 4; ExportFromServer reads these fields directly by
		/// port index.
		/// </summary>
		private SensorDownloadViewModel port2 = new SensorDownloadViewModel();
		private SensorDownloadViewModel port3 = new SensorDownloadViewModel();
		private SensorDownloadViewModel port4 = new SensorDownloadViewModel();

		/// <summary>
		/// Holds only the view models made by the last SetupSensors call, so the next call can hide
		/// them before rebuilding.
		/// </summary>
		private ObservableCollection<SensorDownloadViewModel> sensorList;

		private bool _convertToF;

		#endregion

		// Constructor for the view model
		public DataExportViewModel()
		{
			DeviceDictionary = new Dictionary<string, TViewDBDeviceInfo>();
			sensorList = new ObservableCollection<SensorDownloadViewModel>();
		}

		#region Data Handling Functions

		/// <summary>
		/// Sets up the fields specific to a sensor port, clears them if a port is not filled
		/// </summary>
		/// <returns> list of bools representing which ports are filled </returns>
		public bool[] SetupSensors()
		{

			TViewDBDeviceInfo myDevice;
			// currentDevice must be a key in the dictionary; otherwise myDevice stays null and the
			// sensor loop below throws.
			DeviceDictionary.TryGetValue(currentDevice, out myDevice);
			// Index i is set when a sensor reports port i + 1.
			bool[] activePorts = new bool[] { false, false, false, false };

			//remove all sensors so it can be redone
			foreach (var sensor in sensorList) {
				sensor.IsVis = false;
			}
			sensorList.Clear();
			
			// Each view model starts with the full stored range, ending one store period before
			// LastStored: with LastStored at 12:00:00 and StorePeriod 60, EndTime is 11:59:00.
			foreach (var sensor in myDevice.Sensors)
			{
				//add UI fields related to each sensor
				SensorDownloadViewModel dataInfo = new SensorDownloadViewModel()
				{

					StartTime = sensor.FirstStored,
					FirstAvailable = sensor.FirstStored,
					EndTime = sensor.LastStored.AddSeconds(-1.0 * sensor.StorePeriod),
					LastAvailable = sensor.LastStored.AddSeconds(-1.0 * sensor.StorePeriod),
					SampleRate = sensor.StorePeriod,
					SensorName = sensor.SensorName,
					SerialNum = sensor.SerialNumber,
					PortNum = sensor.PortNumber,
					IsVis = true

				};
				// Channel types keep the sensor's channel order; ExportToFile treats typeList[0]
				// as column 3 and typeList[1] as column 4.
				foreach (var channel in sensor.Channels)
				{
					dataInfo.DeviceChannels.Add(channel.ChannelType);
				}
				sensorList.Add(dataInfo);

				//saves it in the proper port location
				switch (sensor.PortNumber)
				{
					// A port number outside 1 to 4 gets a view model in sensorList but no port
					// slot and no activePorts flag; if two sensors report the same port, the later
					// one wins.
					case 1:
						Port1 = dataInfo;
						activePorts[0] = true;
						break;
					case 2:
						Port2 = dataInfo;
						activePorts[1] = true;
						break;
					case 3:
						Port3 = dataInfo;
						activePorts[2] = true;
						break;
					case 4:
						Port4 = dataInfo;
						activePorts[3] = true;
						break;
				}
			}

			//refresh the times if user had already selected a time
			ChangeTime(dateChange);

			return activePorts;
		}

		/// <summary>
		/// Sets the sample start and end time to the last day/week/month
		/// </summary>
		/// <param name="type"> type of period the times will be set for </param>
		public void ChangeTime(DateChangeType type)
		{
			// Unlike SetupSensors this uses GetValueOrDefault, but a missing key still leaves null
			// and the sensor loop throws.
			TViewDBDeviceInfo myDevice = DeviceDictionary.GetValueOrDefault(currentDevice);
			// Both bounds start at now; the rolling cases only move the start back, and only the
			// calendar cases replace the end.
			DateTime endTime = DateTime.Now;
			DateTime startTime = DateTime.Now;

			dateChange = type;

			switch (type)
			{
				case DateChangeType.LastDay:
					startTime = startTime.AddDays(-1);
					break;

				case DateChangeType.LastWeek:
					startTime = startTime.AddDays(-7);
					break;

				case DateChangeType.LastCalendarWeek:
					// Gives days since Sunday, 0 to 6; the + 7 and % 7 keep it non-negative.
					int dayOfWeek = ((int)DateTime.Now.DayOfWeek - (int)DayOfWeek.Sunday + 7) % 7;
					// Going back dayOfWeek + 7 days lands on the previous week's Sunday: on a
					// Wednesday the 17th, 3 + 7 = 10 days back is Sunday the 7th, and the range
					// runs 7th 00:00 to 14th 00:00.
					DateTime dt = startTime.AddDays(-1.0 * dayOfWeek - 7).Date;
					startTime = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
					endTime = startTime.AddDays(7);
					break;

				case DateChangeType.LastMonth:
					startTime = startTime.AddMonths(-1);
					break;

				case DateChangeType.LastCalendarMonth:
					// Steps back one month, wrapping January to December.
					int month = startTime.Month;
					if (month == 1) {
						month = 12;
					} else {
						month--;
					}
					int year = startTime.Year;
					// Month can only be 12 here after wrapping from January, so the year drops
					// only then; in March the range is 1 February 00:00 to 1 March 00:00.
					if (month == 12) {
						year--;
					}
					startTime = new DateTime(year, month, 1, 0, 0, 0);
					endTime = startTime.AddMonths(1);
					break;

			}

			//update the UI portions to reflect the changes
			foreach (var sensor in myDevice.Sensors) {
				// Each port gets the overlap of the period and the sensor's data: the later of
				// FirstStored and the period start, and the earlier of LastDownload and the period
				// end. For example, with the period starting 7 days ago and FirstStored 3 days
				// ago, StartTime is FirstStored. The end is clamped to LastDownload here, not to
				// the LastStored-based end that SetupSensors used.
				switch (sensor.PortNumber) {
					case 1:
						if (sensor.FirstStored < startTime) {
							Port1.StartTime = startTime;
						} else {
							Port1.StartTime = sensor.FirstStored;
						}
						if (sensor.LastDownload > endTime) {
							Port1.EndTime = endTime;
						} else {
							Port1.EndTime = sensor.LastDownload;
						}
						break;
					case 2:
						if (sensor.FirstStored < startTime) {
							Port2.StartTime = startTime;
						} else {
							Port2.StartTime = sensor.FirstStored;
						}
						if (sensor.LastDownload > endTime) {
							Port2.EndTime = endTime;
						} else {
							Port2.EndTime = sensor.LastDownload;
						}
						break;
					case 3:
						if (sensor.FirstStored < startTime) {
							port3.StartTime = startTime;
						} else {
							port3.StartTime = sensor.FirstStored;
						}
						if (sensor.LastDownload > endTime) {
							port3.EndTime = endTime;
						} else {
							port3.EndTime = sensor.LastDownload;
						}
						break;
					case 4:
						if (sensor.FirstStored < startTime) {
							Port4.StartTime = startTime;
						} else {
							Port4.StartTime = sensor.FirstStored;
						}
						if (sensor.LastDownload > endTime) {
							Port4.EndTime = endTime;
						} else {
							Port4.EndTime = sensor.LastDownload;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Exports all selected sensors to an excel file
		/// </summary>
		/// <param name="sensorSelection"> list of bools representing what ports to export from </param>
		/// <param name="alarmSelection"> list of bools representing what ports to include alarms for </param>
		/// <returns></returns>
		public bool ExportToFile(bool[] sensorSelection, bool[] alarmSelection)
		{
            // Every selected port adds an item even when its samples are null, so the list is
            // empty only when no port is selected.
            List<SensorExportItem> samplesList = ExportFromServer(sensorSelection);

            if (samplesList.Count == 0)
            {//user tried to export nothing
                return false;
            }        

            // Fetched once for the whole device and may be null, in which case no alarms are
            // written on any sheet.
            TViewDBDeviceAlarmList deviceAlarms = ExportAlarmsFromServer(currentDevice);

            TViewDBDeviceInfo myDevice;
            // Only used for Location in the suggested file name.
            DeviceDictionary.TryGetValue(currentDevice, out myDevice);
            string filename = "";

            //create file save dialog to get filename and location
            string defaultPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var file = new SaveFileDialog();
            file.Title = "Export to Excel";
            file.Filter = "Excel (*.xlsx) | *.xlsx";
            file.RestoreDirectory = true;
            file.InitialDirectory = defaultPath;
            // The suggested name uses the first item's range in dd-MM-yy form, while the sheet
            // cells use MM-dd-yyyy.
            file.FileName = myDevice.Location + " Download " + samplesList[0].startTime.ToString("dd-MM-yy") + " to " + samplesList[0].endTime.ToString("dd-MM-yy");
            // On cancel, filename stays empty; the workbook is still built but the save check at
            // the end returns false.
            if (file.ShowDialog() == DialogResult.OK)
            {
                filename = file.FileName;
            }

            IXLWorkbook excelWorkbook;

            excelWorkbook = new XLWorkbook();
            foreach (var item in samplesList)
            {
                // Items whose retrieval failed get no sheet.
                if (item.samples != null)
                {
                    // Sensor alarms are matched to the item by serial number; the null-conditional
                    // gives null when the device alarms were not fetched.
                    TViewDBSensorList thisSensorAlarms = deviceAlarms?.sensorList.Where(sensor => sensor.sensorSerial == item.SensorSerial).FirstOrDefault();
                    List<TViewDBSensorAlarmInstance> sensorAlarms = new List<TViewDBSensorAlarmInstance>();
                    List<List<TViewDBChannelAlarmInstance>> channelAlarms = new List<List<TViewDBChannelAlarmInstance>>();
                    List<TViewDBDeviceAlarmInstance> deviceAlarmsList = new List<TViewDBDeviceAlarmInstance>();
                    // alarmSelection is indexed by portNum - 1, so portNum must be 1 to 4. Without
                    // the selection all three lists stay empty. The merge below only looks at the
                    // head of each list, so each list is expected in time order.
                    if (alarmSelection[item.portNum - 1] && deviceAlarms != null)
                    {
                        deviceAlarmsList = deviceAlarms.CurateAlarms(item.startTime, item.endTime);

                        if (thisSensorAlarms != null)
                        {
                            sensorAlarms = thisSensorAlarms.CurateAlarms(item.startTime, item.endTime);
                            foreach (var channel in thisSensorAlarms.channelList)
                            {
                                channelAlarms.Add(channel.CurateAlarms(item.startTime, item.endTime));
                            }
                        }
                    }
                    // Only letters, digits, '.' and '_' are kept in the sheet name, at most 28 of
                    // them. Sheet names must be unique within a workbook, so an empty name, or one
                    // that another sensor's reduces to, gets the port number added.
                    string sheetName = Regex.Replace(item.SensorName, "[^0-9a-zA-Z\\._]", string.Empty);
                    // 28 characters plus a "P" and one port digit stays within Excel's
                    // 31-character sheet-name limit.
                    sheetName = sheetName.Substring(0, Math.Min(sheetName.Length, 28));
                    if (sheetName.Length == 0 || excelWorkbook.Worksheets.Contains(sheetName))
                        sheetName += "P" + item.portNum;

                    // Rows 1 and 2 hold the sensor name and range, rows 4 and 5 the column names
                    // and units, and data starts at row 6. Column 1 is time, 3 the first channel,
                    // 4 the second, and 5 alarms.
                    int insertRow = 6;
                    int insertColumn = 1;
                    // With 2 channel types the samples are read as pairs, one per channel at each
                    // time.
                    int excelOffset = item.typeList.Count;
                    // Set only when the first channel is temperature and convertToF is on, and
                    // then also passed to first-channel alarm text.
                    bool convertToFahrenheit = false;

                    //create a new worksheet with the sensor name and setup the columns/formats appropriately for dates and temperatures
                    var worksheet = excelWorkbook.Worksheets.Add(sheetName);
                    // alarms at one sample's time share its alarm cell
                    Action<string> addAlarm = text =>
                    {
                        // The lambda reads insertRow when it runs, not when it is made, so it
                        // always writes to the row in progress. An existing "High" plus new text
                        // "Low" becomes "High; Low".
                        IXLCell alarmCell = worksheet.Cell(insertRow, insertColumn + 4);
                        alarmCell.Value = alarmCell.IsEmpty() ? text : alarmCell.GetString() + "; " + text;
                    };
                    worksheet.Column(1).Width = 22;
                    worksheet.Column(1).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Left);
                    worksheet.Column(1).Style.DateFormat.SetFormat("MM-dd-yyyy HH:mm:ss");
                    worksheet.Column(2).Width = 14;
                    worksheet.Column(2).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                    worksheet.Column(3).Width = 14;
                    worksheet.Column(3).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Left);
                    worksheet.Column(4).Width = 14;
                    worksheet.Column(4).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Left);

                    //sensor export labels
                    worksheet.Cell(1, 1).Value = "Sample Download from:";
                    worksheet.Cell(1, 2).Value = item.SensorName;
                    worksheet.Cell(1, 2).Style.Font.SetBold();
                    worksheet.Cell(2, 1).Value = "Samples in the range of";
                    worksheet.Cell(2, 2).Value = item.startTime.ToString();
                    worksheet.Cell(2, 3).Value = "to";
                    worksheet.Cell(2, 3).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                    worksheet.Cell(2, 4).Value = item.endTime.ToString();

                    //table headeds
                    worksheet.Cell(4, 1).Value = "Time";
                    // The header is the channel type's enum name; the unit row is left blank for
                    // types other than temperature and distance.
                    worksheet.Cell(4, insertColumn + 2).Value = item.typeList[0].ToString();
                    worksheet.Cell(5, insertColumn + 2).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                    if (item.typeList[0] == TViewDeviceChannelType.TEMPERATURE)
                    {
                        if (convertToF)
						{
                            worksheet.Cell(5, insertColumn +2 ).Value = "F";
                            convertToFahrenheit = true;
						} else
						{
                            worksheet.Cell(5, insertColumn +2).Value = "C";
						}
                    }
                    else if (item.typeList[0] == TViewDeviceChannelType.Distance)
                    {
                        // Distance readings are labelled with the inch mark.
                        worksheet.Cell(5, insertColumn + 2).Value = "\"";
                    }
                    
                    // The second channel's unit is always labelled as a percentage.
                    if (excelOffset == 2)
                    {
                        worksheet.Cell(5, insertColumn + 3).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                        worksheet.Cell(4, insertColumn + 3).Value = item.typeList[1].ToString();
                        worksheet.Cell(5, insertColumn + 3).Value = "%";
                    }

                    //go through the samples and input them into the table
                    int index = 0;
                    // For two channels, the first sample of a pair writes the time and column 3
                    // and does not advance the row; the next sample fills column 4 of that same
                    // row.
                    foreach (var sample in item.samples)
                    {
                        //pull devicesamples into excel rows
                        if (index == 0)
                        {
                            // Only the first sample of a pair writes a timestamp, so the second is
                            // assumed to share it.
                            worksheet.Cell(insertRow, insertColumn).Value = sample.TViewTimeStamp.ToString("MM-dd-yyyy HH:mm:ss");
                            if (convertToFahrenheit)
                            {
                                worksheet.Cell(insertRow, insertColumn + 2).Value = ConvertCurrentReadingToF(sample.Sample);
                            }
                            else
                            {
                                worksheet.Cell(insertRow, insertColumn + 2).Value = sample.Sample;
                            }
                            //excel sample alarms
                            if (deviceAlarmsList != null && deviceAlarmsList.Count > 0)
                            {
                                if (deviceAlarmsList[0].alarmTime == sample.TViewTimeStamp)
                                {
                                    addAlarm(deviceAlarmsList[0].ExportString());
                                    deviceAlarmsList.RemoveAt(0);
                                }
                                else if (deviceAlarmsList[0].alarmTime < sample.TViewTimeStamp)
                                {
                                    // Inserting above the current row pushes the values just
                                    // written down one row and leaves a blank row for the alarm;
                                    // the increment then follows the moved row. For example, a
                                    // sample written at row 10 moves to row 11 with the alarm in
                                    // row 10, and insertRow becomes 11.
                                    worksheet.Row(insertRow).InsertRowsAbove(1);
                                    worksheet.Cell(insertRow, insertColumn + 4).Value = deviceAlarmsList[0].ExportString();
                                    deviceAlarmsList.RemoveAt(0);
                                    insertRow++;
                                }
                            }
                            if (sensorAlarms != null && sensorAlarms.Count > 0)
                            {
                                if (sensorAlarms[0].alarmTime == sample.TViewTimeStamp)
                                {
                                    addAlarm(sensorAlarms[0].ExportString());
                                    sensorAlarms.RemoveAt(0);
                                }
                                else if (sensorAlarms[0].alarmTime < sample.TViewTimeStamp)
                                {
                                    worksheet.Row(insertRow).InsertRowsAbove(1);
                                    worksheet.Cell(insertRow, insertColumn + 4).Value = sensorAlarms[0].ExportString();
                                    sensorAlarms.RemoveAt(0);
                                    insertRow++;
                                }
                            }
                            // channelAlarms[0] comes from the first entry of the sensor's
                            // channelList and is paired with the first column's unit conversion.
                            if (channelAlarms.Count > 0 && channelAlarms[0] != null && channelAlarms[0].Count > 0)
                            {
                                if (channelAlarms[0][0].alarmTime == sample.TViewTimeStamp)
                                {
                                    addAlarm(channelAlarms[0][0].ExportString(convertToFahrenheit));
                                    channelAlarms[0].RemoveAt(0);
                                }
                                else if (channelAlarms[0][0].alarmTime < sample.TViewTimeStamp)
                                {
                                    worksheet.Row(insertRow).InsertRowsAbove(1);
                                    worksheet.Cell(insertRow, insertColumn + 4).Value = channelAlarms[0][0].ExportString(convertToFahrenheit);
                                    channelAlarms[0].RemoveAt(0);
                                    insertRow++;
                                }
                            }
                            // The second channel's alarms are also checked at the first sample, so
                            // an earlier one gets its own row before the pair's row is finished.
                            if (channelAlarms.Count > 1 && channelAlarms[1] != null && channelAlarms[1].Count > 0)
                            {
                                if (channelAlarms[1][0].alarmTime == sample.TViewTimeStamp)
                                {
                                    // the second channel is never a converted temperature
                                    addAlarm(channelAlarms[1][0].ExportString(false));
                                    channelAlarms[1].RemoveAt(0);
                                }
                                else if (channelAlarms[1][0].alarmTime < sample.TViewTimeStamp)
                                {
                                    worksheet.Row(insertRow).InsertRowsAbove(1);
                                    worksheet.Cell(insertRow, insertColumn + 4).Value = channelAlarms[1][0].ExportString(false);
                                    channelAlarms[1].RemoveAt(0);
                                    insertRow++;
                                }
                            }
                            // With two channels the row advance is left to the second sample of
                            // the pair.
                            if (excelOffset == 2)
                            {
                                index = 1;
                                continue;
                            }
                            insertRow++;
                        }
                        //this is for the second input on devices that have multiple inputs
                        if (index == 1)
                        {
                            // The second channel's value is written as received, with no unit
                            // conversion; only an alarm at its exact time is merged here.
                            worksheet.Cell(insertRow, insertColumn + 3).Value = sample.Sample;
                            if (channelAlarms.Count > 1 && channelAlarms[1] != null && channelAlarms[1].Count > 0)
                            {
                                if (channelAlarms[1][0].alarmTime == sample.TViewTimeStamp)
                                {
                                    addAlarm(channelAlarms[1][0].ExportString(false));
                                    channelAlarms[1].RemoveAt(0);
                                }
                            }
                            index = 0;
                            insertRow++;
                        }
                    }
                }
            }

            //save excel file
            if (filename != null && filename.Length > 0 && excelWorkbook.Worksheets.Count > 0)
            {
                excelWorkbook.SaveAs(filename);
                return true;
            }
            return false;
        }

		/// <summary>
		/// Exports samples for the selected sensors and creates historical graphs for them
		/// </summary>
		/// <param name="sensorSelection"> list of selected ports </param>
		/// <param name="alarmSelection"> list of ports to include alarms for </param>
		public void ExportToCharts(bool[] sensorSelection, bool[] alarmSelection)
		{
            // There is no empty check here; with no selected port the loop simply opens no
            // windows.
            List<SensorExportItem> samplesList = ExportFromServer(sensorSelection);

            TViewDBDeviceAlarmList deviceAlarms = ExportAlarmsFromServer(currentDevice);
            // Reassigned for each item when alarms were fetched, and can become null when no
            // sensor serial matches.
            TViewDBSensorList thisSensorAlarms = new TViewDBSensorList();


            foreach (var item in samplesList)
            {
                if (item.samples != null)
                {
                    //match up the alarms from the server with the proper samples for the sensor ports
                    if (deviceAlarms != null)
					{
                        thisSensorAlarms = deviceAlarms.sensorList.Where(sensor => sensor.sensorSerial == item.SensorSerial).FirstOrDefault();
                        if (alarmSelection[item.portNum - 1] && thisSensorAlarms != null)
                        {
                            foreach (var channel in thisSensorAlarms.channelList)
                            {
                                // Replaces each channel's alarmList in place with the list
                                // CurateAlarms returns for the item's range, before the graph
                                // window receives it.
                                channel.alarmList = channel.CurateAlarms(item.startTime, item.endTime);
                            }
                        }
                    }
                    
                    //create the graph
                    if (deviceAlarms != null && alarmSelection[item.portNum - 1])
                    {
						// The graph gets the matched sensor alarms, which may be null, only when
						// alarms were fetched and selected for this port.
						mainWind.CreateHistoricalGraphWindow(item, thisSensorAlarms);
			        }
                    else
                    {
                        mainWind.CreateHistoricalGraphWindow(item, null);
                    }

                }
            }

        }

		/// <summary>
		/// Retrieves samples from the server based on port activation
		/// </summary>
		/// <param name="sensorSelection"> list of bools representing what ports to export from </param>
		/// <returns> list of sample information for the samples exported </returns>
		public List<SensorExportItem> ExportFromServer(bool[] sensorSelection)
		{
			// Needs at least four selection entries; requests run in port order 1 to 4, one server
			// round trip per selected port.
			sampleList = new List<SensorExportItem>();
			//Port1
			if (sensorSelection[0])
			{

				//retrieve samples
				SensorExportItem item1 = new SensorExportItem() { 
					deviceName = deviceName,
					samples = RetrieveSamples(port1), 
					SensorName = port1.SensorName, 
					SensorSerial = port1.SerialNum, 
					portNum = port1.PortNum, 
					typeList = port1.DeviceChannels, 
					startTime = port1.StartTime, 
					endTime = port1.EndTime
				};

				// Added even when RetrieveSamples returned null, which callers detect through a
				// null samples field.
				sampleList.Add(item1);
			}

			//Port2
			if (sensorSelection[1])
			{

				//retrieve samples
				SensorExportItem item1 = new SensorExportItem()
				{
					deviceName = deviceName,
					samples = RetrieveSamples(port2),
					SensorName = port2.SensorName,
					SensorSerial = port2.SerialNum,
					portNum = port2.PortNum,
					typeList = port2.DeviceChannels,
					startTime = port2.StartTime,
					endTime = port2.EndTime
				};

				sampleList.Add(item1);
			}

			//Port3
			if (sensorSelection[2])
			{

				//retrieve samples
				SensorExportItem item1 = new SensorExportItem()
				{
					deviceName = deviceName,
					samples = RetrieveSamples(port3),
					SensorName = port3.SensorName,
					SensorSerial = port3.SerialNum,
					portNum = port3.PortNum,
					typeList = port3.DeviceChannels,
					startTime = port3.StartTime,
					endTime = port3.EndTime
				};

				sampleList.Add(item1);
			}

			//Port4
			if (sensorSelection[3])
			{

				//retrieve samples
				SensorExportItem item1 = new SensorExportItem()
				{
					deviceName = deviceName,
					samples = RetrieveSamples(port4),
					SensorName = port4.SensorName,
					SensorSerial = port4.SerialNum,
					portNum = port4.PortNum,
					typeList = port4.DeviceChannels,
					startTime = port4.StartTime,
					endTime = port4.EndTime
				};

				sampleList.Add(item1);
			}
			return sampleList;
		}

		/// <summary>
		/// Requests a list of all the alarms that the device+sensors+channels have had
		/// </summary>
		/// <param name="deviceSerial"></param>
		/// <returns></returns>
        public TViewDBDeviceAlarmList ExportAlarmsFromServer(string deviceSerial)
        {
			//create client request
            TViewGetDeviceAlarms requestAlarms = new TViewGetDeviceAlarms();
            // The response is accepted only when its runtime type is exactly TViewDeviceAlarms;
            // any other response gives null.
            requestAlarms.SerialNumber = deviceSerial;
			//get response
            TViewServerResponse alarmsResponse = TViewServerCommHandler.Instance.SendRecieve(requestAlarms);
			if (alarmsResponse.GetType() == (typeof(TViewDeviceAlarms)))
			{
                return ((TViewDeviceAlarms)alarmsResponse).deviceAlarms;
			}
            return null;
        }

        /// <summary>
        /// Asks the server for one sensor's samples between the port's StartTime and EndTime, keyed
        /// by currentDevice and the sensor serial. Returns null when the response is another type
        /// or carries no sample list.
        /// </summary>
        public List<TViewSample> RetrieveSamples(SensorDownloadViewModel sensor)
		{
			List<TViewSample> deviceSamples = null;
			//create client request
			TViewRequestData requestData = new TViewRequestData();
			requestData.deviceSerial = currentDevice;
			requestData.sensorSerial = sensor.SerialNum;
			requestData.startTime = sensor.StartTime;
			requestData.endTime = sensor.EndTime;
			//get response
			TViewServerResponse downloadResponse = TViewServerCommHandler.Instance.SendRecieve(requestData);
			//if the server sent the sample array
			if (downloadResponse.GetType() == (typeof(TViewRequestDataResponse)) && ((TViewRequestDataResponse)downloadResponse).samples != null)
			{
				deviceSamples = ((TViewRequestDataResponse)downloadResponse).samples;
			}
			else
			{
				return null;
			}
			return deviceSamples;
		}

		#endregion

		#region Property Getters

		public SensorDownloadViewModel Port1
		{
			get { return port1; }
			// Each port setter raises PropertyChanged twice, once with the name and once with a
			// null name, which by convention means all properties changed.
			set { port1 = value; NotifyPropertyChanged("Port1"); OnPropertyChanged(); }
		}

		public SensorDownloadViewModel Port2
		{
			get { return port2; }
			set { port2 = value; NotifyPropertyChanged("Port2"); OnPropertyChanged(); }
		}

		public SensorDownloadViewModel Port3
		{
			get { return port3; }
			set { port3 = value; NotifyPropertyChanged("Port3"); OnPropertyChanged(); }
		}

		public SensorDownloadViewModel Port4
		{
			get { return port4; }
			set { port4 = value; NotifyPropertyChanged("Port4"); OnPropertyChanged(); }
		}

		/// <summary>
		/// Gets propert to indicate if the ConvertToF Should Be Visible
		/// </summary>
		public bool convertToF
		{
			get { return _convertToF; }
			set
			{
				// Read by ExportToFile when a temperature column is written.
				_convertToF = value;
				NotifyPropertyChanged("convertToF");
				OnPropertyChanged();
			}
		}

		#endregion

		#region Event Handler API

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Callers pass explicit names, so the caller-name default is not used.
		/// </summary>
		private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
		{

			if (PropertyChanged != null)
			{
				PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Called without an argument, this raises the event with a null property name.
		/// </summary>
		protected virtual void OnPropertyChanged(string propertyName = null)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		//We don't need this, but must define it since we declared that we support IDynamicPropertyStateProvider.
		public bool GetPropertyHasStandardValues(string propertyName)
		{
			return false;
		}

		//We don't need this, but must define it since we declared that we support IDynamicPropertyStateProvider.
		public bool GetPropertyReadOnly(string propertyName)
		{
			return false;
		}

		//We don't need this, but must define it since we declared that we support IDynamicPropertyStateProvider.
		public System.Collections.Generic.IEnumerable<object> GetPropertyStandardValues(string propertyName)
		{
			return Enumerable.Empty<object>();
		}

		/// <summary>
		/// Always reports properties as visible.
		/// </summary>
		public bool GetPropertyVisibility(string propertyName)
		{
			return true;
		}
		#endregion

		/// <summary>
		/// Converts Celsius to Fahrenheit
		/// </summary>
		/// <param name="value"></param>
		/// <returns>value</returns>
		private double ConvertCurrentReadingToF(double? value)
		{
			// A null reading is written as 0.
			if (value == null)
			{
				return 0;
			}

			double val = Convert.ToDouble(value);
			double valF = (val * 1.8) + 32;

			// Casting to int truncates toward zero to two decimals: 21.37 °C gives 70.466, then
			// 7046.6, then 7046, then 70.46; -40.005 °C gives -40.009, then -4000.9, then -4000,
			// then -40.00.
			valF = (int)(valF * 100);
			return valF / 100.0;
		}

	}

	/// <summary>
	/// One item per selected port, carrying that port's samples, channel order and range from
	/// ExportFromServer to the sheet or graph writers; samples is null when retrieval failed.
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
