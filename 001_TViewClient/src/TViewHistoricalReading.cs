/*
 * Charts the downloaded samples in one window. It makes one chart area for each distinct channel
 * type among the device's sensors and stacks the areas top to bottom. Each sensor channel then
 * gets a line series in the area named after that channel's type. Samples whose channel index
 * falls outside the sensor's channel list are left out. Series colours cycle through six colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using TViewService;

namespace TViewClient
{
    /// <summary>
    /// The downloaded samples of a device for a time range, one chart area per channel type.
    /// </summary>
    public class TViewHistoricalReading : Form
    {
        public TViewHistoricalReading(TViewSampleExport history, DateTime start, DateTime end)
        {
            Text = "S//N " + history.Device.SerialNumber + "(" + history.Device.Location + ") " + start.ToString("g") + " - " + end.ToString("g");
            ClientSize = new Size(800, 560);
            Chart chart = new Chart { Dock = DockStyle.Fill };
            Color[] colors = { Color.Purple, Color.Green, Color.Blue, Color.Brown, Color.HotPink, Color.DodgerBlue };
            // Distinct keeps each type once, so IndexOf below gives every area its own slot.
            List<TViewDeviceChannelType> types = history.Device.Sensors.SelectMany(s => s.Channels).Select(c => c.ChannelType).Distinct().ToList();
            foreach (TViewDeviceChannelType type in types)
            {
                ChartArea area = new ChartArea { Name = type.ToString() };
                area.AxisY.Title = type.ToString();
                area.AxisX.LabelStyle.Format = "MM/dd/yy HH:mm";
                // Automatic positioning is off, so the percentages below hold. With 3 types the
                // areas start at Y 0, 33.3 and 66.7 percent, each 31.3 percent high, which leaves
                // a 2 percent gap below each.
                area.Position.Auto = false;
                area.Position.X = 0;
                area.Position.Width = 100;
                area.Position.Y = 100f * types.IndexOf(type) / types.Count;
                area.Position.Height = 100f / types.Count - 2;
                // Every area gets the same fixed inner plot (X 12, width 85), so the plots line up
                // vertically across the areas.
                area.InnerPlotPosition.Auto = false;
                area.InnerPlotPosition.X = 12;
                area.InnerPlotPosition.Width = 85;
                area.InnerPlotPosition.Y = 5;
                area.InnerPlotPosition.Height = 80;
                chart.ChartAreas.Add(area);
            }
            foreach (KeyValuePair<TViewDBSensorInfo, List<TViewSample>> sensor in history.Samples)
            {
                // The range filter protects the Channels[channel.Key] index used below. It also
                // drops samples with a negative channel, which the export treats as missing.
                foreach (IGrouping<int, TViewSample> channel in sensor.Value.Where(s => s.Channel >= 0 && s.Channel < sensor.Key.Channels.Count).GroupBy(s => s.Channel))
                {
                    Series series = chart.Series.Add(TViewSampleExport.ChannelName(sensor.Key, channel.First()));
                    series.ChartType = SeriesChartType.Line;
                    series.XValueType = ChartValueType.DateTime;
                    // The area name is the channel type's ToString, the same name given to the
                    // areas above. When the samples come from TViewSampleExport.Request, their
                    // sensors are the device's sensors, so the area exists.
                    series.ChartArea = sensor.Key.Channels[channel.Key].ChannelType.ToString();
                    // Colours repeat every six series: the seventh series takes index (7 − 1) % 6
                    // = 0, which is purple again.
                    series.Color = colors[(chart.Series.Count - 1) % colors.Length];
                    foreach (TViewSample sample in channel)
                    {
                        DataPoint point = new DataPoint();
                        // X is the sample's timestamp and the single Y value is its reading.
                        point.SetValueXY(sample.TViewTimeStamp, new object[] { sample.Sample });
                        series.Points.Add(point);
                    }
                }
            }
            Controls.Add(chart);
        }
    }
}
