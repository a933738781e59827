/*
 * Shows live readings for one device as four sensor rows of up to two channels each, with each
 * value shown as a label and as a line on one chart. The constructor asks the server once for the
 * device layout, names the rows, moves pressure and humidity lines onto overlaid chart areas that
 * carry their own Y axes, and then starts a worker thread. That thread polls for current readings
 * every three seconds and hands each reply to ProcessCurrentReadings, which parses the reading
 * text, converts units and pushes labels and points to the UI thread through the Invoke-based Safe
 * helpers. The display-unit flags are shared by the worker and the chart's double-click handler,
 * which converts points already plotted when the user switches units.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;

using TViewService;

namespace TViewClient
{
    public partial class TViewCurrentReading : Form
    {
        /// <summary>
        /// Background poller started at the end of the constructor and aborted in OnFormClosing;
        /// GetThread hands it to callers.
        /// </summary>
        private Thread formUpdateThread;
        /// <summary>
        /// Stay true until the first temperature or pressure reading arrives, which then picks the
        /// display unit from that reading's own suffix. It overrides any unit chosen in the dialog
        /// before then.
        /// </summary>
        private bool tempDefault = true, pressDefault = true;
        /// <summary>
        /// Display-unit flags, written by the poller on the first reading and by the range dialog
        /// afterwards. At most one of each pair is expected to be true.
        /// </summary>
        private bool tempC = false, tempF = false, pressW = false, pressH = false;

        /// <summary>
        /// Signatures that let each Safe helper re-invoke itself on the UI thread when called from
        /// the poller.
        /// </summary>
        private delegate void SafeTitleUpdate(string value);
        private delegate void SafeLabelUpdate(Label label, string value);
        private delegate void SafeChartUpdate(Series label, DateTime xValue, double yValue);
        private delegate void SafeAxesUpdate(int area, string title);

        public string SerialNumber { get; set; }

        /// <summary>
        /// Every array below is indexed by sensor port minus one, so port 1 maps to index 0.
        /// </summary>
        private Label[] sensorNameLabels = new Label[4];
        private Label[,] sensorReadingLabels = new Label[4, 2];

        /// <summary>
        /// The second index is the channel's position in the sensor's channel list. Both readings
        /// and labels use the same [sensor, channel] indexing.
        /// </summary>
        private Series[,] sensorLine = new Series[4, 2];
        /// <summary>
        /// Only pressure and humidity channels get an entry here, and temperature entries stay
        /// null. Each entry is a transparent twin of the matching line, placed in an axis-only
        /// area.
        /// </summary>
        private Series[,] sensorCopy = new Series[4, 2];

        public TViewCurrentReading(
            string serialNumber
            )
        {
            InitializeComponent();

            sensorNameLabels[0] = sensorName1;
            sensorNameLabels[1] = sensorName2;
            sensorNameLabels[2] = sensorName3;
            sensorNameLabels[3] = sensorName4;

            // Column 0 holds a sensor's first channel and column 1 its second.
            sensorReadingLabels[0, 0] = sensorReading1c1;
            sensorReadingLabels[1, 0] = sensorReading2c1;
            sensorReadingLabels[2, 0] = sensorReading3c1;
            sensorReadingLabels[3, 0] = sensorReading4c1;
            sensorReadingLabels[0, 1] = sensorReading1c2;
            sensorReadingLabels[1, 1] = sensorReading2c2;
            sensorReadingLabels[2, 1] = sensorReading3c2;
            sensorReadingLabels[3, 1] = sensorReading4c2;

            // Looked up by the series names the designer assigns.
            sensorLine[0, 0] = sensorChart.Series["Sensor1c1"];
            sensorLine[1, 0] = sensorChart.Series["Sensor2c1"];
            sensorLine[2, 0] = sensorChart.Series["Sensor3c1"];
            sensorLine[3, 0] = sensorChart.Series["Sensor4c1"];
            sensorLine[0, 1] = sensorChart.Series["Sensor1c2"];
            sensorLine[1, 1] = sensorChart.Series["Sensor2c2"];
            sensorLine[2, 1] = sensorChart.Series["Sensor3c2"];
            sensorLine[3, 1] = sensorChart.Series["Sensor4c2"];

            SerialNumber = serialNumber;
            Thread thread = Thread.CurrentThread;

            TViewGetActiveDevice request = new TViewGetActiveDevice
            {
                SessionId = TViewSessionParameters.Instance.SessionId,
                SerialNumber = SerialNumber
            };

            // The reply is cast directly, so a reply of any other type throws here and the form is
            // never built.
            TViewDBDeviceInfo deviceInfo = ((TViewDeviceInfo)TViewServerCommHandler.Instance.SendRecieve(request)).Info;
            this.Text = "S//N " + deviceInfo.SerialNumber + "(" + deviceInfo.Location + ")";

            foreach (TViewDBSensorInfo sensorInfo in deviceInfo.Sensors)
            {
                // A port number outside 1..4 indexes past the four rows and throws.
                int sensorIndex = Convert.ToInt32(sensorInfo.PortNumber) - 1;
                // A sensor with an empty name is labelled by its serial number instead. The label
                // stays hidden until UpdateLabelSafe shows it on the first poll.
                if(sensorInfo.SensorName == "")
                {
                    sensorNameLabels[sensorIndex].Text = sensorInfo.SerialNumber + ": ";
                }
                else
                {
                    sensorNameLabels[sensorIndex].Text = sensorInfo.SensorName + ": ";
                }

                // Counts channels within this sensor. A sensor with more than two channels would
                // overrun the second array dimension.
                int i = 0;
                foreach (TViewDBChannelInfo channelInfo in sensorInfo.Channels)
                {
                    sensorReadingLabels[sensorIndex, i].Text = "waiting...";

                    if (channelInfo.ChannelType == TViewDeviceChannelType.PRESSURE)
                    {
                        // Chart areas 1 and 3 sit at the same position as area 0, with transparent
                        // backgrounds and hidden labels, so their lines draw over the temperature
                        // plot. Areas 2 and 4 are shifted left and show only a titled Y axis. The
                        // transparent copy series gives each axis area the same data, so that axis
                        // scales alongside the overlaid line.
                        sensorLine[sensorIndex, i].ChartArea = sensorChart.ChartAreas[1].Name;

                        // Each call adds a new series named after the line plus "_copy". Series
                        // names must be unique in the chart, so a duplicate channel entry would
                        // make this throw.
                        sensorCopy[sensorIndex, i] = sensorChart.Series.Add(sensorLine[sensorIndex, i].Name + "_copy");
                        sensorCopy[sensorIndex, i].IsVisibleInLegend = false;
                        sensorCopy[sensorIndex, i].Color = Color.Transparent;
                        sensorCopy[sensorIndex, i].BorderColor = Color.Transparent;
                        sensorCopy[sensorIndex, i].ChartArea = sensorChart.ChartAreas[2].Name;
                    }
                    if (channelInfo.ChannelType == TViewDeviceChannelType.HUMIDITY)
                    {
                        sensorLine[sensorIndex, i].ChartArea = sensorChart.ChartAreas[3].Name;

                        sensorCopy[sensorIndex, i] = sensorChart.Series.Add(sensorLine[sensorIndex, i].Name + "_copy");
                        sensorCopy[sensorIndex, i].IsVisibleInLegend = false;
                        sensorCopy[sensorIndex, i].Color = Color.Transparent;
                        sensorCopy[sensorIndex, i].BorderColor = Color.Transparent;
                        sensorCopy[sensorIndex, i].ChartArea = sensorChart.ChartAreas[4].Name;
                    }

                    i++;
                }
            }

            // Started last because the worker reads the label and series arrays filled above.
            formUpdateThread = new Thread(UpdateReadingsThread);
            formUpdateThread.Start();
        }

        public Thread GetThread()
        {
            return formUpdateThread;
        }

        private void TViewCurrentReading_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs until aborted. A ThreadAbortException from OnFormClosing, or a disposed-form error
        /// raised while invoking onto a closed form, ends the loop quietly.
        /// </summary>
        private void UpdateReadingsThread()
        {
            try
            {
                while (true)
                {
                    TViewGetCurrentReadings request = new TViewGetCurrentReadings
                    {
                        SessionId = TViewSessionParameters.Instance.SessionId,
                        SerialNumber = SerialNumber
                    };

                    // Using "as" makes any other reply type come back as null.
                    TViewCurrentInfo currentInfo = TViewServerCommHandler.Instance.SendRecieve(request) as TViewCurrentInfo;

                    // a failed request or another reply leaves the readings as they are until the next poll
                    if (currentInfo != null)
                        ProcessCurrentReadings(currentInfo);

                    // The three-second wait starts only after processing, which blocks on
                    // UI-thread invokes, so polls are at least three seconds apart.
                    Thread.Sleep(3000);
                }
            }
            catch (ThreadAbortException)
            {

            }
            catch (Exception x) when (x is ObjectDisposedException || x is InvalidOperationException)
            {
                // the form was closed while a reading was being shown on it
            }
        }

        /// <summary>
        /// Each Safe helper follows the same pattern. From the worker it re-calls itself through
        /// Invoke, which blocks until the UI thread has run it, and on the UI thread it applies the
        /// change directly.
        /// </summary>
        private void UpdateTitleSafe(string value)
        {
            if (this.InvokeRequired)
            {
                SafeTitleUpdate sdel = new SafeTitleUpdate(UpdateTitleSafe);
                this.Invoke(sdel, new object[] { value });
            }
            else
            {
                this.Text = value;
            }
        }

        /// <summary>
        /// Labels start hidden in the designer, so this is also what first makes a row appear.
        /// </summary>
        private void UpdateLabelSafe(Label label, string value)
        {
            if (this.InvokeRequired)
            {
                SafeLabelUpdate sdel = new SafeLabelUpdate(UpdateLabelSafe);
                this.Invoke(sdel, new object[] { label, value });
            }
            else
            {
                label.Text = value;
                label.Visible = true;
            }
        }

        /// <summary>
        /// The chart's InvokeRequired is checked but the call is marshalled through the form; both
        /// belong to the same UI thread.
        /// </summary>
        private void UpdateChartSafe(Series line, DateTime xValue, double yValue)
        {
            if (sensorChart.InvokeRequired)
            {
                SafeChartUpdate sdel = new SafeChartUpdate(UpdateChartSafe);
                this.Invoke(sdel, new object[] { line, xValue, yValue });
            }
            else
            {
                // X is the reply's record time, which matches the DateTime X type of the designer
                // series. The tooltip shows the plotted number.
                DataPoint point = new DataPoint();
                point.SetValueXY(xValue, new object[] { yValue });
                point.ToolTip = string.Format("{0}", yValue);
                line.Points.Add(point);
            }
        }

        private void UpdateAxesSafe(int area, string title)
        {
            if (sensorChart.InvokeRequired)
            {
                SafeAxesUpdate sdel = new SafeAxesUpdate(UpdateAxesSafe);
                this.Invoke(sdel, new object[] { area, title });
            }
            else
            {
                sensorChart.ChartAreas[area].AxisY.Title = title;
            }
        }

        private void ProcessCurrentReadings(
            TViewCurrentInfo currentInfo
            )
        {
            TViewDBDeviceInfo deviceInfo = currentInfo.Info;
            // The title shows the location and the record time in the sortable "u" pattern.
            UpdateTitleSafe(deviceInfo.Location + " - " + currentInfo.Readings.RecordTime.ToString("u"));

            foreach (TViewDBSensorInfo sensorInfo in deviceInfo.Sensors)
            {
                int sen = Convert.ToInt32(sensorInfo.PortNumber) - 1;
                if (sensorInfo.SensorName == "")
                {
                    UpdateLabelSafe(sensorNameLabels[sen], sensorInfo.SerialNumber + ": ");
                }
                else
                {
                    UpdateLabelSafe(sensorNameLabels[sen], sensorInfo.SensorName + ": ");
                }

                int chan = 0;
                foreach (TViewDBChannelInfo channelInfo in sensorInfo.Channels)
                {
                    // A sensor or channel that the device info lists but the reading array lacks
                    // would throw here.
                    string retString = currentInfo.Readings.Readings[sen, chan];
                    DateTime xValue = currentInfo.Readings.RecordTime;

                    // Empty text means no value yet. The label shows "waiting..." and nothing is
                    // plotted.
                    if (retString == "")
                    {
                        UpdateLabelSafe(sensorReadingLabels[sen, chan], "waiting...");
                    }
                    else if(retString == "-127.84C")
                    {
                        // Reply text exactly equal to this string is shown as "no reading" and is
                        // not plotted.
                        UpdateLabelSafe(sensorReadingLabels[sen, chan], "no reading");
                    }
                    else
                    {
                        double value = 0.0;
                        string unit = "";

                        // Raw text is shown first and then replaced below by the converted value
                        // and unit.
                        UpdateLabelSafe(sensorReadingLabels[sen, chan], retString);
                        if (channelInfo.ChannelType == TViewDeviceChannelType.PRESSURE)
                        {
                            // A suffix of "hP" marks hectopascals. For example, "10.5hP" with wg
                            // selected becomes 10.5 × 0.40146… = 4.2153…, truncated to 4.215 with
                            // unit " wg".
                            if (retString.Substring(retString.Length - 2) == "hP")
                            {
                                // The first pressure reading fixes the display unit to its own
                                // unit.
                                if (pressDefault)
                                {
                                    pressH = true;
                                    pressW = false;
                                    pressDefault = false;
                                }
                                unit = " hPa";

                                value = Convert.ToDouble(retString.Substring(0, retString.Length - 2));
                                if(pressW)
                                {
                                    value = ConvertHpToWG(value);
                                    unit = "\" wg";
                                }
                            }
                            else if(retString.Substring(retString.Length - 1) == "\"")
                            {
                                if (pressDefault)
                                {
                                    pressW = true;
                                    pressH = false;
                                    pressDefault = false;
                                }
                                unit = "\" wg";

                                value = Convert.ToDouble(retString.Substring(0, retString.Length - 1));
                                if(pressH)
                                {
                                    value = ConvertWGToHp(value);
                                    unit = " hPa";
                                }
                            }
                            else
                            {
                                // An unrecognised suffix plots NaN, leaving a gap in the line.
                                value = Double.NaN;
                            }

                            UpdateLabelSafe(sensorReadingLabels[sen, chan], value.ToString() + unit);
                            // The pressure value goes to the axis-area copy here and to the
                            // overlaid line below.
                            UpdateChartSafe(sensorCopy[sen, chan], xValue, value);
                        }
                        else if (channelInfo.ChannelType == TViewDeviceChannelType.TEMPERATURE)
                        {
                            // Any "^" is removed so the last character is the unit letter. For
                            // example, "23.5^C" becomes "23.5C", giving unit "C" and value 23.5.
                            string temp = retString.Replace("^", "");
                            unit = temp.Substring(temp.Length - 1);

                            // On the first temperature reading, "C" selects Celsius and any other
                            // letter selects Fahrenheit.
                            if(tempDefault)
                            {
                                if (unit == "C")
                                {
                                    tempC = true;
                                    tempF = false;
                                    unit = "C";
                                }
                                else
                                {
                                    tempF = true;
                                    tempC = false;
                                    unit = "F";
                                }

                                tempDefault = false;
                            }

                            // For example, "72.5F" with Celsius chosen gives (72.5 − 32) × 5/9 =
                            // 22.5, displayed as "22.5°C".
                            value = Convert.ToDouble(temp.Substring(0, temp.Length - 1));
                            if (unit == "C" && tempF)
                            {
                                value = ConvertCToF(value);
                                unit = "F";
                            }
                            else if(unit == "F" && tempC)
                            {
                                value = ConvertFToC(value);
                                unit = "C";
                            }
                            unit = "°" + unit;
                        }
                        else if(channelInfo.ChannelType == TViewDeviceChannelType.HUMIDITY && retString.Substring(retString.Length - 1) == "%")
                        {
                            // Humidity is parsed only when the text ends in "%", and it needs no
                            // conversion. It is also written to the copy series so the humidity
                            // axis scales.
                            value = Convert.ToDouble(retString.Substring(0, retString.Length - 1));
                            UpdateChartSafe(sensorCopy[sen, chan], xValue, value);

                            unit = "%";
                        }

                        UpdateLabelSafe(sensorReadingLabels[sen, chan], value.ToString() + unit);
                        // Updates the label a second time with the converted value and adds the
                        // point to the line for this sensor and channel.
                        UpdateChartSafe(sensorLine[sen, chan], xValue, value);
                    }

                    chan++;
                }
            }
        }

        /// <summary>
        /// Every converter truncates toward zero through the int cast rather than rounding.
        /// Applying them again to plotted points truncates again, so 21.37 °C goes to 70.46 °F, and
        /// converting back gives 21.36 °C.
        /// </summary>
        private double ConvertFToC(double value)
        {
            return ((int)((value - 32) * 0.5555555555555556 * 100)) / 100.0;
        }

        private double ConvertCToF(double value)
        {
            // Two decimals are kept. For example, 21.37 × 1.8 + 32 = 70.466, which becomes 7046
            // hundredths, or 70.46.
            return ((int)((value * 1.8 + 32.0) * 100)) / 100.0;
        }

        private double ConvertWGToHp(double value)
        {
            // For example, 1 inch wg × 2.49088… = 249.08 hundredths, which truncates to 2.49 hPa.
            return ((int)(value * 2.490889083333348 * 100)) / 100.0;
        }

        private double ConvertHpToWG(double value)
        {
            // Three decimals are kept here, so wg values keep finer detail than the hPa results.
            return ((int)(value * 0.40146307866177 * 1000)) / 1000.0;
        }

        /// <summary>
        /// Aborting raises ThreadAbortException inside the poller, which its own catch absorbs.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (formUpdateThread != null)
            {
                formUpdateThread.Abort();
            }
        }

        private void SensorChart_DoubleClick(object sender, EventArgs e)
        {
            // The dialog's unit boxes are seeded from the current flags, so a change shows up as a
            // mismatch after OK.
            TViewChartRangeForm dialog = new TViewChartRangeForm();
            dialog.centigrade.Checked = tempC;
            dialog.fahrenheit.Checked = tempF;
            dialog.waterGauge.Checked = pressW;
            dialog.hectopascals.Checked = pressH;

            // Nothing changes on cancel. On OK, units are converted first and then each range box
            // is applied only if its text is non-empty and parses as a double, leaving that axis
            // limit untouched otherwise.
            if(dialog.ShowDialog() == DialogResult.OK)
            {
                // Comparing only the Celsius box detects a switch. Every point in area 0 is then
                // assumed to be in the old unit and is converted to the new one.
                if (tempC != dialog.centigrade.Checked)
                {
                    tempC = dialog.centigrade.Checked;
                    tempF = dialog.fahrenheit.Checked;

                    string axisTitle = tempC ? "Temperature(C)" : "Temperature(F)";
                    UpdateAxesSafe(0, axisTitle);
                    string currentChart = sensorChart.ChartAreas[0].Name;
                    
                    // Temperature lines are the only series left in area 0, because the
                    // constructor moved pressure and humidity lines out of it.
                    foreach (Series series in (sensorChart.Series.Where(series => series.ChartArea == currentChart)))
                    {
                        foreach (DataPoint point in series.Points)
                        {
                            if (tempC)
                            {
                                point.SetValueY(new object[] { ConvertFToC(point.YValues[0]) });
                            }
                            else
                            {
                                point.SetValueY(new object[] { ConvertCToF(point.YValues[0]) });
                            }
                        }
                    }
                }

                // The title goes on area 2, whose Y axis is the visible pressure axis. Points in
                // both area 1 (the lines) and area 2 (their copies) are converted so the two stay
                // aligned.
                if (pressW != dialog.waterGauge.Checked)
                {
                    pressW = dialog.waterGauge.Checked; pressH = dialog.hectopascals.Checked;

                    string axisTitle = pressW ? "Pressure(wg)" : "Pressure(hPa)";
                    UpdateAxesSafe(2, axisTitle);

                    string currentChart1 = sensorChart.ChartAreas[1].Name;
                    string currentChart2 = sensorChart.ChartAreas[2].Name;

                    foreach (Series series in (sensorChart.Series.Where(series => series.ChartArea == currentChart1 || series.ChartArea == currentChart2)))
                    {
                        foreach (DataPoint point in series.Points)
                        {
                            if (pressH)
                            {
                                point.SetValueY(new object[] { ConvertWGToHp(point.YValues[0]) });
                            }
                            else
                            {
                                point.SetValueY(new object[] { ConvertHpToWG(point.YValues[0]) });
                            }
                        }
                    }
                }

            { double minTemp; if (dialog.tempMinBox.Text != "" && double.TryParse(dialog.tempMinBox.Text, out minTemp)) sensorChart.ChartAreas[0].AxisY.Minimum = minTemp;}
            { double maxTemp; if (dialog.tempMaxBox.Text != "" && double.TryParse(dialog.tempMaxBox.Text, out maxTemp)) sensorChart.ChartAreas[0].AxisY.Maximum = maxTemp; }
            // the pressure and humidity lines and their axis areas take the same range
            { double minPress; if (dialog.pressMinBox.Text != "" && double.TryParse(dialog.pressMinBox.Text, out minPress)) sensorChart.ChartAreas[1].AxisY.Minimum = sensorChart.ChartAreas[2].AxisY.Minimum = minPress; }
            { double maxPress; if (dialog.pressMaxBox.Text != "" && double.TryParse(dialog.pressMaxBox.Text, out maxPress)) sensorChart.ChartAreas[1].AxisY.Maximum = sensorChart.ChartAreas[2].AxisY.Maximum = maxPress; }
            { double minHum; if (dialog.humMinBox.Text != "" && double.TryParse(dialog.humMinBox.Text, out minHum)) sensorChart.ChartAreas[3].AxisY.Minimum = sensorChart.ChartAreas[4].AxisY.Minimum = minHum; }
            { double maxHum; if (dialog.humMaxBox.Text != "" && double.TryParse(dialog.humMaxBox.Text, out maxHum)) sensorChart.ChartAreas[3].AxisY.Maximum = sensorChart.ChartAreas[4].AxisY.Maximum = maxHum; }
            }
        }
    }
}
