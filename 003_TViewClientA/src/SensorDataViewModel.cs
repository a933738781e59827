/*
 * Holds two channels of time-stamped sensor readings, plus alarm and no-data markers, and exposes
 * them to a LiveCharts cartesian chart through the Series, XAxes, YAxes and Sections properties.
 * Data enters by one of three paths: PopulateDataFromList (stored samples and alarm records),
 * PopulateDataFromFile (comma-separated lines plus an alarms.txt file in the same folder), or
 * SetupCurrentChart followed by repeated AddCurrentDataPoints calls for a live chart. The setters
 * for display options change the shared series, axis and section objects in place and then raise
 * PropertyChanged. The lists minViewValues and maxViewValues record the extremes of each live
 * channel, and the Y-limit setters pad against them. The IDynamicPropertyStateProvider methods at
 * the end decide which of these options a property grid shows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using DataGridExtensions;
using TomsToolbox.Wpf.Composition.AttributedModel;
using TomsToolbox.Wpf;
using TViewService;
using ClosedXML.Excel;
using Microsoft.Win32;
using System.IO;
using System.Windows;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;

namespace TViewClient_A
{
    /// <summary>
    /// Everywhere below, index 0 means channel 0 and index 1 means channel 1. That holds for
    /// valuesList, lineSeriesList, minViewValues, maxViewValues, Series and YAxes, and several
    /// loops depend on it.
    /// </summary>
    public class SensorDataViewModel : INotifyPropertyChanged, IDynamicPropertyStateProvider
    {
        /// <summary>
        /// The constructor creates an empty instance so the startTime and endTime getters always
        /// have an object to read. PopulateDataFromList copies the sensor name, device name and
        /// port from it, so the caller must fill it before that call.
        /// </summary>
        public SensorExportItem sensorInfo { get; set; }
        public string deviceName { get; set; }
        public string portNumber { get; set; }
        /// <summary>
        /// The format gives a two-digit month, day and year followed by 24-hour hours and minutes.
        /// It matches the labeler of the history X axis.
        /// </summary>
        public string startTime { get { return sensorInfo.startTime.ToString("MM-dd-yy HH:mm"); } }
        public string endTime { get { return sensorInfo.endTime.ToString("MM-dd-yy HH:mm"); } }
        /// <summary>
        /// This is recomputed from the clock on every read, so each binding refresh shows a new
        /// value.
        /// </summary>
        public string chartDate { get { return DateTime.Now.ToString("MM-dd-yy HH:mm"); } }

        /// <summary>
        /// These are the point collections the two line series draw. The series hold the same
        /// collection objects, so adding, removing or clearing points here updates the chart
        /// directly.
        /// </summary>
        private ObservableCollection<DateTimePoint> _observableValuesChan0;
        private ObservableCollection<DateTimePoint> _observableValuesChan1;
        /// <summary>
        /// This receives weighted points only from PopulateDataFromFile. The alarm series draws
        /// them on its own Y axis.
        /// </summary>
        private ObservableCollection<WeightedPoint> _observableAlarms;
        /// <summary>
        /// It is filled in the constructor with channel 0's collection first, so index-based loops
        /// can reach either channel by position.
        /// </summary>
        private List<ObservableCollection<DateTimePoint>> valuesList;


        /// <summary>
        /// chan0Color, chan1Color and alarmColor are switched to SKColors.Empty to hide a series
        /// and back to their normal colour to show it. Each switch is followed by rebuilding the
        /// series stroke and axis label paint from the field.
        /// </summary>
        private SKColor chan0Color = SKColors.DodgerBlue;
        private SKColor chan1Color = SKColors.Green;
        private SKColor alarmColor = SKColors.Red;
        private SKColor noDataColor = SKColors.Gray;
        private SKColor colorAlarmHigh = SKColors.MistyRose;
        private SKColor colorAlarmLow = SKColors.LightBlue;
        private SKColor chan0HighColor = SKColors.Red;
        private SKColor chan0LowColor = SKColors.DodgerBlue;
        private SKColor chan1HighColor = SKColors.IndianRed;
        private SKColor chan1LowColor = SKColors.SteelBlue;

        /// <summary>
        /// These three series are created once in the constructor. They are later changed in place
        /// (stroke, name, visibility, z-order) and never replaced.
        /// </summary>
        private LineSeries<DateTimePoint> chan0Series;
        private LineSeries<DateTimePoint> chan1Series;
        private ScatterSeries<WeightedPoint, CircleGeometry> alarmSeries;
        /// <summary>
        /// Parallel to valuesList. AddCurrentDataPoints uses it to rename the live series to the
        /// latest reading.
        /// </summary>
        private List<LineSeries<DateTimePoint>> lineSeriesList;
        /// <summary>
        /// These are the three Y axes, placed into YAxes in the order that matches each series'
        /// ScalesYAt value: 0, 1 and 2.
        /// </summary>
        private Axis chan0Label;
        private Axis chan1Label;
        private Axis alarmLabel;
        /// <summary>
        /// These flags are read by GetPropertyVisibility. AlarmZoneState sets them so only the
        /// selected channel's alarm rows appear in the grid.
        /// </summary>
        private bool displayChan0AlarmSettings = true;
        private bool displayChan1AlarmSettings = false;
        /// <summary>
        /// SetupCurrentChart sets this to true. The conversion methods read it to decide whether
        /// the channel 0 series name carries the latest value and unit.
        /// </summary>
        private bool _currentChart;
        /// <summary>
        /// The minimums start at 1000 and the maximums at -1000, so the first live reading replaces
        /// both. AddCurrentDataPoints widens them, the conversion methods rescale them, and the
        /// view-limit setters pad against them.
        /// </summary>
        private List<double> minViewValues;
        private List<double> maxViewValues;
        private bool _chan0Visible = true;
        private bool _chan1Visible = true;
        /// <summary>
        /// Stored readings are treated as Celsius. Fahrenheit is the starting display unit, so
        /// loaders convert temperature channels as they add points.
        /// </summary>
        private TViewTemperatureType _tempType = TViewTemperatureType.F;
        private bool _overrideChan0Scale = false;
        private bool _overrideChan1Scale = false;
        private double _chan0MinViewLimit;
        private double _chan1MinViewLimit;
        /// <summary>
        /// The channel 0 view range starts at 0 to 100. It only affects the chart while
        /// OverrideChan0Scale is true.
        /// </summary>
        private double _chan0ViewMaxLimit = 100;
        private double _chan1MaxViewLimit = 100;
        private bool _alarmVisible = true;
        /// <summary>
        /// The Channel1 value selects the alarm sections of channel 0 (Alarm0Sections), and
        /// Channel2 selects those of channel 1. By default, channel 0's alarms are painted.
        /// </summary>
        private OffZeroOne _alarmZoneState = OffZeroOne.Channel1;

        /// <summary>
        /// These hold the channel type as the enum's ToString text. Temperature checks compare
        /// against TViewDeviceChannelType.TEMPERATURE.ToString().
        /// </summary>
        private string _chan0type = "Channel 0";
        private string _chan1type = "Channel 1";
        /// <summary>
        /// SetupCurrentChart sets this. AddCurrentDataPoints calls Equals on it to ignore other
        /// sensors, so SetupCurrentChart must run before the first live update.
        /// </summary>
        private string sensorSerial;
        /// <summary>
        /// UpdateTime measures from this. Both SetupCurrentChart and each accepted live update
        /// reset it to the current time.
        /// </summary>
        private System.DateTime lastConnectionTime;
        private string _sensorName = "";
        private Visibility _chartVis;

        //sections
        private ObservableCollection<RectangularSection> _alarm0Sections;
        /// <summary>
        /// Sections are added to these three source collections. Sections, the collection the chart
        /// actually shows, is their union, rebuilt by ReconstituteSections.
        /// </summary>
        private ObservableCollection<RectangularSection> _alarm1Sections;
        private ObservableCollection<RectangularSection> _noDataSections;
        private ObservableCollection<RectangularSection> _sections;

        /// <summary>
        /// The array order is channel 0, channel 1, alarms. SetupCurrentChart drops the last entry,
        /// and AddCurrentDataPoints indexes the rest by channel number.
        /// </summary>
        private IEnumerable<ISeries> series;
        private string sensorAlarmEnabled;
        private string connectionStatus;
        private string timeSinceConnected;

        /// <summary>
        /// Alarm text for each channel. AlarmZoneState and AddCurrentDataPoints copy one channel's
        /// pair into chanAlarmLowInfo and chanAlarmHighInfo for display.
        /// </summary>
        private string chan0AlarmLowInfo;
        private string chan0AlarmHighInfo;
        private string chan1AlarmLowInfo;
        private string chan1AlarmHighInfo;

        private string chanAlarmLowInfo;
        private string chanAlarmHighInfo;


        /// <summary>
        /// Builds every series, axis and section collection up front, all hidden. Only the loaders
        /// and the live update make a series and its axis visible, once they have points.
        /// </summary>
        public SensorDataViewModel()
        {
            sensorInfo = new SensorExportItem();

            _observableValuesChan0 = new ObservableCollection<DateTimePoint>();
            _observableValuesChan1 = new ObservableCollection<DateTimePoint>();
            _observableAlarms = new ObservableCollection<WeightedPoint>();

            valuesList = new List<ObservableCollection<DateTimePoint>>();
            // The order of these two adds defines index 0 as channel 0 and index 1 as channel 1
            // for all index-based code.
            valuesList.Add(_observableValuesChan0);
            valuesList.Add(_observableValuesChan1);
            // These are sentinels that any real reading replaces. For example, a first live value
            // of 21.5 sets both the minimum and the maximum of its channel to 21.5.
            minViewValues = new List<double>() { 1000, 1000 };
            maxViewValues = new List<double>() { -1000, -1000 };

            // Draws straight line segments with no area fill and no point markers, scaled on the
            // first Y axis. DataPadding of zero lets the line run to the plot edges.
            chan0Series = new LineSeries<DateTimePoint>()
            {
                Name = "Channel 0",
                Values = _observableValuesChan0,

                Fill = null,
                GeometryFill = null,
                GeometryStroke = null,
                GeometrySize = 0,

                Stroke = new SolidColorPaint(chan0Color) { StrokeThickness = 2f },
                ScalesYAt = 0,
                LineSmoothness = 0,
                DataPadding = new LiveChartsCore.Drawing.LvcPoint(0f, 0f),

                IsVisible=false,

            };

            // Same style as channel 0, but scaled on the second Y axis (ScalesYAt 1) and stroked
            // in green.
            chan1Series = new LineSeries<DateTimePoint>()
            {
                Name = "Channel 1",
                Values = _observableValuesChan1,

                Fill = null,
                GeometryFill = null,
                GeometryStroke = null,
                GeometrySize = 0,

                Stroke = new SolidColorPaint(chan1Color) { StrokeThickness = 2f },
                ScalesYAt = 1,
                LineSmoothness = 0,
                DataPadding = new LiveChartsCore.Drawing.LvcPoint(0f, 0f),

                IsVisible = false
            };

            // The alarm markers are scaled on the third Y axis. ZIndex 2 draws them above the
            // lines, which is where a visible channel's ZIndex of 0 leaves them.
            alarmSeries = new ScatterSeries<WeightedPoint, CircleGeometry>
            {
                Name = "Alarms",
                Values = _observableAlarms,
                Fill = null,
                GeometrySize = 0,
                Stroke = new SolidColorPaint(alarmColor) { StrokeThickness = 1 },

                ScalesYAt = 2,
                MinGeometrySize = 0,
                IsVisible = false,
                ZIndex = 2
            };


            // The channel 0 axis sits at the default start side. Its label paint uses the series
            // colour, so hiding the channel blanks the labels along with the line.
            chan0Label = new Axis
            {
                LabelsPaint = new SolidColorPaint(chan0Color),
                IsVisible = false,
                Padding = new LiveChartsCore.Drawing.Padding(0, 20, 0, 0),
                NamePadding = new LiveChartsCore.Drawing.Padding(0, 15, 0, 5),
                NameTextSize = 16,
                Name = Chan0Type
            };

            // The channel 1 axis sits at the end side without separator lines, so only channel 0's
            // axis draws horizontal grid lines.
            chan1Label = new Axis
            {
                LabelsPaint = new SolidColorPaint(chan1Color),
                ShowSeparatorLines = false,
                Position = LiveChartsCore.Measure.AxisPosition.End,
                IsVisible = false,
                Padding = new LiveChartsCore.Drawing.Padding(0, 0, 0, 5),
                NamePadding = new LiveChartsCore.Drawing.Padding(0, 10, 0, 0),
                NameTextSize = 16,
                Name = Chan1Type
            };

            // The alarm axis has an empty-colour label paint and no padding. It only provides a
            // separate Y scale for the Y=1 and Y=-99 alarm points without showing labels.
            alarmLabel = new Axis
            {
                LabelsPaint = new SolidColorPaint(SKColors.Empty),
                ShowSeparatorLines = false,
                Position = LiveChartsCore.Measure.AxisPosition.End,
                IsVisible = false,
                Padding = new LiveChartsCore.Drawing.Padding(0),
                NamePadding = new LiveChartsCore.Drawing.Padding(0),
                NameTextSize = 16
            };

            // This is the X axis for a stored history. Point X values are DateTime ticks, MinStep
            // keeps labels at least two hours apart, and UnitWidth defaults to one minute until a
            // loader replaces it with the sample spacing.
            XAxes = new List<Axis>()
            {
                new Axis
                    {
                        // Turns a tick count back into a DateTime for the label. This works
                        // because every point is a DateTimePoint or uses ticks as X.
                        Labeler = value => new DateTime((long)value).ToString("MM-dd-yy HH:mm"),
                        LabelsRotation = 60,
                        NamePadding = new LiveChartsCore.Drawing.Padding(0,20),
                        Padding = new LiveChartsCore.Drawing.Padding(0, 0 , 0, 20),
                        Name = "Time",
                        ShowSeparatorLines = true,
                        SeparatorsPaint = new SolidColorPaint(SKColors.DarkGray, 2),
                        MinStep = TimeSpan.FromHours(2).Ticks,
                        UnitWidth = TimeSpan.FromSeconds(60).Ticks
                    }
            };
            // XAxes and YAxes are plain auto-properties with no change notification. Bindings pick
            // up later replacements only through a following OnPropertyChanged(null).
            YAxes = new List<Axis>() { chan0Label, chan1Label, alarmLabel };
            series = new ISeries[] { chan0Series, chan1Series, alarmSeries };
            lineSeriesList = new List<LineSeries<DateTimePoint>>();
            lineSeriesList.Add(chan0Series);
            lineSeriesList.Add(chan1Series);


            // These go through the setters, so each raises PropertyChanged. ReconstituteSections
            // and the visibility setters need them to be non-null.
            Alarm0Sections = new ObservableCollection<RectangularSection>();
            Alarm1Sections = new ObservableCollection<RectangularSection>();
            NoDataSections = new ObservableCollection<RectangularSection>();
            Sections = new ObservableCollection<RectangularSection>();
        }

        /// <summary>
        /// Empties the channel point collections, which the series share, when they hold more than
        /// one point. A collection with zero or one point, and the alarm points, are left as they
        /// are.
        /// </summary>
        public void OnClosing()
        {
            if(_observableValuesChan0.Count > 1)
            {
                _observableValuesChan0.Clear();
            }

            if (_observableValuesChan1.Count > 1)
            {
                _observableValuesChan1.Clear();
            }
            
        }

        /// <summary>
        /// Switches this instance into live mode. It drops the alarm series, installs a time-of-day
        /// X axis, and seeds each channel with one point 3 seconds before time, so the first
        /// AddCurrentDataPoints call finds exactly one point and reveals the series.
        /// </summary>
        public void SetupCurrentChart(string chan0Type, string chan1Type, TViewDBSensorInfo sensor, DateTime time)
        {
            // Series is ordered channel 0, channel 1, alarms, so SkipLast(1) removes only the
            // alarm series. The Series setter raises the change notification.
            Series = Series.SkipLast(1);
            Chan0Type = chan0Type;
            Chan1Type = chan1Type;
            ChartVis = Visibility.Visible;
            sensorSerial = sensor.SerialNumber;

            lastConnectionTime = DateTime.Now;
            // This makes later unit conversions rename channel 0's series to its latest value.
            CurrentChart = true;

            // The replacement axis labels only hours and minutes and keeps LiveCharts' default
            // step and unit width. XAxes raises no notification itself; the
            // OnPropertyChanged(null) raised by the ChanAlarmLowInfo setter just below refreshes
            // every binding.
            var xAxis = new List<Axis>();
            xAxis.Add(new Axis
            {
                Labeler = value => new DateTime((long)value).ToString("HH:mm"),
                LabelsRotation = 45,
                Name = "Time",
                NamePadding = new LiveChartsCore.Drawing.Padding(0, -30),
                Padding = new LiveChartsCore.Drawing.Padding(0,0,0,0),
                ShowSeparatorLines = true,
                SeparatorsPaint = new SolidColorPaint(SKColors.LightGray, 2)
            });
            XAxes = xAxis;
            // The Chan0Type and Chan1Type setters do not touch the axes, so the axis names are
            // copied here by hand.
            YAxes.First().Name = Chan0Type;
            YAxes.ElementAt(1).Name = Chan1Type;
            // Shows channel 0's alarm text. This matches the default AlarmZoneState of Channel1.
            ChanAlarmLowInfo = Chan0AlarmLowInfo;
            ChanAlarmHighInfo = Chan0AlarmHighInfo;

            var i = 0;
            // Channels are taken in order: the first fills index 0 and the second index 1. The
            // seed value is the channel's OldReading.
            foreach (var channel in sensor.Channels)
            {
                double value;
                // Temperature seeds are converted to Fahrenheit whenever the channel is a
                // temperature channel, without looking at TempType.
                if (channel.ChannelType == TViewDeviceChannelType.TEMPERATURE)
                {
                    value = ConvertCurrentReadingToF(channel.OldReading);
                }
                else
                {
                    value = channel.OldReading;
                }
                valuesList.ElementAt(i).Add(new DateTimePoint()
                {
                    DateTime = time.AddSeconds(-3),
                    Value = value
                });
                i++;
                // When a channel is digital, the channel 0 view is pinned to -0.5 to 0.5. Before
                // any live data, minViewValues[0] is 1000 and maxViewValues[0] is -1000, so
                // neither limit setter pads: -0.5 is below 1000 and 0.5 is above -1000. Both
                // limits are stored before OverrideChan0Scale copies them onto the axis.
                if (channel.ChannelType == TViewDeviceChannelType.DigitalValue)
                {
                    Chan0MinViewLimit = -0.5;
                    Chan0MaxViewLimit = 0.5;
                    OverrideChan0Scale = true;
                }
            }

        }

        /// <summary>
        /// Only hides the chart area through ChartVis; the series names are not touched.
        /// </summary>
        public void ClearSeriesNames()
        {
            ChartVis = Visibility.Hidden;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills the name when it is omitted, but every caller here passes an
        /// explicit string.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises the same event as NotifyPropertyChanged. Setters call both, and the final call
        /// passes null, which WPF bindings treat as "every property changed".
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Changing the unit first rewrites all stored values and limits, while _tempType still
        /// holds the old unit, and only then stores the new unit. The inequality guard stops
        /// selecting the same unit again from converting twice.
        /// </summary>
        [Category("Channel 0")]
        [DisplayName("Temperature Units")]
        [Description("Select whether temperature is displayed in Farenheit or Celsius.")]
        public TViewTemperatureType TempType
        {
            get { return _tempType; }
            set
            {
                if (value != _tempType)
                {
                    if (value == TViewTemperatureType.F)
                    {
                        ConvertAllToF();
                        
                    }
                    else
                    {
                        ConvertAlltoC();
                    }
                    _tempType = value;
                    NotifyPropertyChanged("TemnpType");
                    OnPropertyChanged(null);
                }
            }
        }

        /// <summary>
        /// This is set only by SetupCurrentChart. The conversion methods read the field directly.
        /// </summary>
        public bool CurrentChart
        {
            get
            {
                return _currentChart;
            }
            set
            {
                _currentChart = value;
            }
        }

        /// <summary>
        /// Hides channel 0 by painting its line and axis labels with SKColors.Empty rather than by
        /// changing IsVisible. Hiding also puts it at ZIndex 2 and makes its alarm sections
        /// transparent. Showing restores the blue and repaints the alarm sections only when
        /// AlarmZoneState selects channel 0.
        /// </summary>
        [Category("Channel 0")]
        [DisplayName("Channel 1 Visbility")]
        [Description("Dislay/Hide Channel 1")]
        public bool Chan0Visible
        {
            get
            {
                return _chan0Visible;
            }
            set
            {
                _chan0Visible = value;
                if (_chan0Visible)
                {
                    chan0Color = SKColors.DodgerBlue;
                    chan0Series.ZIndex = 0;
                    
                    // Each section gets a new SolidColorPaint object. Sections holds the same
                    // section objects, so the fill change reaches the chart.
                    foreach ( RectangularSection r in Alarm0Sections)
                    {
                        
                        if(AlarmZoneState == OffZeroOne.Channel1)
                        {
                            r.Fill = new SolidColorPaint(alarmColor);
                        }
                        
                    }
                    // Rebuilding Sections replaces the collection through its setter. That raises
                    // the notification that makes the chart redraw the sections.
                    ReconstituteSections();
                }
                else
                {
                    chan0Color = SKColors.Empty;
                    chan0Series.ZIndex = 2;
                    foreach (RectangularSection r in Alarm0Sections)
                    {
                        r.Fill = new SolidColorPaint(SKColors.Transparent);
                    }
                    ReconstituteSections();
                }
                // Runs after either branch, so the line and labels always take the colour chosen
                // above.
                chan0Series.Stroke = new SolidColorPaint(chan0Color) { StrokeThickness = 2f };
                chan0Label.LabelsPaint = new SolidColorPaint(chan0Color);
            }
            
        }

        /// <summary>
        /// Mirrors Chan0Visible for channel 1: green when shown, and its alarm sections are
        /// repainted only when AlarmZoneState is Channel2.
        /// </summary>
        [Category("Channel 1")]
        [DisplayName("Channel 2 Visbility")]
        [Description("Dislay/Hide Channel 2")]
        public bool Chan1Visible
        {
            get
            {
                return _chan1Visible;
            }
            set
            {
                _chan1Visible = value;
                if (_chan1Visible)
                {
                    chan1Color = SKColors.Green;
                    chan1Series.ZIndex = 0;
                    foreach (RectangularSection r in Alarm1Sections)
                    {

                        if (AlarmZoneState == OffZeroOne.Channel2)
                        {
                            r.Fill = new SolidColorPaint(alarmColor);
                        }

                    }
                    ReconstituteSections();
                }
                else
                {
                    chan1Color = SKColors.Empty;
                    chan1Series.ZIndex = 2;
                    foreach (RectangularSection r in Alarm1Sections)
                    {
                        r.Fill = new SolidColorPaint(SKColors.Transparent);
                    }
                    ReconstituteSections();
                }
                chan1Series.Stroke = new SolidColorPaint(chan1Color) { StrokeThickness = 2f };
                chan1Label.LabelsPaint = new SolidColorPaint(chan1Color);
            }
        }

        /// <summary>
        /// While true, the first Y axis is fixed to Chan0MinViewLimit and Chan0MaxViewLimit.
        /// Turning it off sets both limits to null, which hands scaling back to LiveCharts. It also
        /// controls whether GetPropertyVisibility shows the two limit rows.
        /// </summary>
        [Category("Channel 0")]
        [DisplayName("Set Y scale")]
        [Description("Select Channel 0 Y-scale")]
        public bool OverrideChan0Scale
        {
            get
            {
                return _overrideChan0Scale;
            }
            set
            {
                if (_overrideChan0Scale != value)
                {
                    _overrideChan0Scale = value;
                    if (_overrideChan0Scale)
                    {
                        // Reading Chan0MinViewLimit can itself lower the stored minimum first,
                        // through its getter, before the value is copied onto the axis.
                        YAxes.ElementAt(0).MinLimit = Chan0MinViewLimit;
                        YAxes.ElementAt(0).MaxLimit = Chan0MaxViewLimit;
                    }
                    else
                    {
                        YAxes.ElementAt(0).MinLimit = null;
                        YAxes.ElementAt(0).MaxLimit = null;
                    }
                    NotifyPropertyChanged("OverrideChan0Scale");
                    OnPropertyChanged(null);
                }
            }
        }
        [Category("Channel 1")]
        [DisplayName("Set Y scale")]
        [Description("Select Channel 1 Y-scale")]
        public bool OverrideChan1Scale
        {
            get
            {
                return _overrideChan1Scale;
            }
            set
            {
                if (_overrideChan1Scale != value)
                {
                    _overrideChan1Scale = value;
                    if (_overrideChan1Scale)
                    {
                        YAxes.ElementAt(1).MinLimit = Chan1MinViewLimit;
                        YAxes.ElementAt(1).MaxLimit = Chan1MaxViewLimit;
                    }
                    else
                    {
                        YAxes.ElementAt(1).MinLimit = null;
                        YAxes.ElementAt(1).MaxLimit = null;
                    }
                    NotifyPropertyChanged("OverrideChan1Scale");
                    OnPropertyChanged(null);
                }
            }
        }

        /// <summary>
        /// The getter keeps the limit at or below the lowest live reading: if minViewValues[0] is
        /// lower, it assigns that value through the setter, which pads it. After padding, the limit
        /// sits below the minimum, so the nested read when the axis is updated does not trigger the
        /// adjustment again.
        /// </summary>
        [Category("Channel 0")]
        [DisplayName("Chart View Minimum")]
        [Description("If set too high the chart will adjust down in order to display all values")]
        public double Chan0MinViewLimit
        {
            get
            {
                if(minViewValues[0] < _chan0MinViewLimit)
                {
                    Chan0MinViewLimit = minViewValues[0];
                }
                return _chan0MinViewLimit;
                
            }
            set
            {
                if (_chan0MinViewLimit != value)
                {
                    // A requested minimum at or above the lowest reading is replaced by that
                    // reading minus one seventh of the reading range. For example, readings from
                    // 20 to 34 give a range of 14 and a step of 2, so the limit becomes 18.
                    // Results above 1 are rounded to 2 decimals and others to 4.
                    if (value >= minViewValues[0])
                    {
                        _chan0MinViewLimit = minViewValues[0] - (maxViewValues[0] - minViewValues[0]) / 7;
                        if (_chan0MinViewLimit > 1)
                        {
                            _chan0MinViewLimit = Math.Round(_chan0MinViewLimit, 2, MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            _chan0MinViewLimit = Math.Round(_chan0MinViewLimit, 4, MidpointRounding.AwayFromZero);
                        }
                    }
                    else
                    {
                        // A value below the lowest reading already shows every point, so it is
                        // kept as typed.
                        _chan0MinViewLimit = value;
                    }
                    // The axis is changed only while the override is on. Otherwise the value is
                    // just stored for later.
                    if (OverrideChan0Scale)
                    {
                        YAxes.ElementAt(0).MinLimit = Chan0MinViewLimit;
                        YAxes.ElementAt(0).MaxLimit = Chan0MaxViewLimit;
                    }
                    NotifyPropertyChanged("Chan0MinLimit");
                    OnPropertyChanged(null);
                }
            }
        }

        /// <summary>
        /// A requested maximum at or below the highest reading is replaced by that reading plus one
        /// seventh of the range, always rounded to 4 decimals. With readings from 20 to 34, the
        /// limit becomes 36. A larger value is kept as typed.
        /// </summary>
        [Category("Channel 0")]
        [DisplayName("Chart View Maximum")]
        [Description("If set too low the chart will adjust up in order to display all values")]
        public double Chan0MaxViewLimit
        {
            get
            {
                return _chan0ViewMaxLimit;
            }
            set
            {
                if (_chan0ViewMaxLimit != value)
                {
                    // Before any live data, maxViewValues[0] is -1000, so any typed value above
                    // that, such as the 0.5 used for digital channels, is stored unchanged.
                    if (value <= maxViewValues[0])
                    {
                        _chan0ViewMaxLimit = maxViewValues[0] + (maxViewValues[0] - minViewValues[0]) / 7;
                        
                        _chan0ViewMaxLimit = Math.Round(_chan0ViewMaxLimit, 4, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        _chan0ViewMaxLimit = value;
                    }
                    if (OverrideChan0Scale)
                    {
                        YAxes.ElementAt(0).MinLimit = Chan0MinViewLimit;
                        YAxes.ElementAt(0).MaxLimit = Chan0MaxViewLimit;
                    }
                    NotifyPropertyChanged("Chan0MaxLimit");
                    OnPropertyChanged(null);
                }
            }
        }

        /// <summary>
        /// Same padding rule as Chan0MinViewLimit, applied to channel 1's extremes and the second Y
        /// axis.
        /// </summary>
        [Category("Channel 1")]
        [DisplayName("Chart View Minimum")]
        [Description("If set too high the chart will adjust down in order to display all values")]
        public double Chan1MinViewLimit
        {
            get
            {
                if (minViewValues[1] < _chan1MinViewLimit)
                {
                    Chan1MinViewLimit = minViewValues[1];
                }
                return _chan1MinViewLimit;

            }
            set
            {
                if (_chan1MinViewLimit != value)
                {
                    if (value >= minViewValues[1])
                    {
                        _chan1MinViewLimit = minViewValues[1] - (maxViewValues[1] - minViewValues[1]) / 7;
                        if (_chan1MinViewLimit > 1)
                        {
                            _chan1MinViewLimit = Math.Round(_chan1MinViewLimit, 2, MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            _chan1MinViewLimit = Math.Round(_chan1MinViewLimit, 4, MidpointRounding.AwayFromZero);
                        }
                    }
                    else
                    {
                        _chan1MinViewLimit = value;
                    }
                    if (OverrideChan1Scale)
                    {
                        YAxes.ElementAt(1).MinLimit = Chan1MinViewLimit;
                        YAxes.ElementAt(1).MaxLimit = Chan1MaxViewLimit;
                    }
                    NotifyPropertyChanged("Chan1MinLimit");
                    OnPropertyChanged(null);
                }
            }
        }

        /// <summary>
        /// Same padding rule as Chan0MaxViewLimit, applied to channel 1's extremes and the second Y
        /// axis.
        /// </summary>
        [Category("Channel 1")]
        [DisplayName("Chart View Maximum")]
        [Description("If set too low the chart will adjust up in order to display all values")]
        public double Chan1MaxViewLimit
        {
            get
            {
                return _chan1MaxViewLimit;
            }
            set
            {
                if (_chan1MaxViewLimit != value)
                {
                    if (value <= maxViewValues[1])
                    {
                        _chan1MaxViewLimit = maxViewValues[1] + (maxViewValues[1] - minViewValues[1]) / 7;
                        _chan1MaxViewLimit = Math.Round(_chan1MaxViewLimit, 4, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        _chan1MaxViewLimit = value;
                    }
                    if (OverrideChan1Scale)
                    {
                        YAxes.ElementAt(1).MinLimit = Chan1MinViewLimit;
                        YAxes.ElementAt(1).MaxLimit = Chan1MaxViewLimit;
                    }
                    NotifyPropertyChanged("Chan1MaxLimit");
                    OnPropertyChanged(null);
                }
            }
        }

        /// <summary>
        /// Showing alarms restores red, paints the no-data sections gray, and paints a channel's
        /// alarm sections red only if that channel is visible and selected by AlarmZoneState.
        /// Hiding makes every section transparent, including the gray no-data sections, because
        /// Sections is their union. The alarm series stroke follows alarmColor in both cases.
        /// </summary>
        [Category("Alarm Options")]
        [DisplayName("Alarm Visbility")]
        [Description("Dislay/Hide Alarm Information")]
        public bool AlarmVisible
        {
            get
            {
                return _alarmVisible;
            }
            set
            {
                _alarmVisible = value;
                if (_alarmVisible)
                {
                    // alarmColor is shared state. Later repaints by AlarmZoneState and the
                    // visibility setters, and new sections from PopulateDataFromList, all take
                    // whatever colour it holds now.
                    alarmColor = SKColors.Red;

                    foreach (RectangularSection r in NoDataSections)
                    {
                        r.Fill = new SolidColorPaint(noDataColor);
                    }

                    foreach (RectangularSection r in Alarm0Sections)
                    {
                        if (Chan0Visible && AlarmZoneState == OffZeroOne.Channel1)
                        {
                            r.Fill = new SolidColorPaint(alarmColor);
                        }
                    }
                    foreach (RectangularSection r in Alarm1Sections)
                    {
                        if (Chan1Visible && AlarmZoneState == OffZeroOne.Channel2)
                        {
                            r.Fill = new SolidColorPaint(alarmColor);
                        }
                    }
                }
                else
                {
                    alarmColor = SKColors.Empty;
                    foreach (RectangularSection r in Sections)
                    {
                        r.Fill = new SolidColorPaint(SKColors.Transparent);
                    }
                }
                alarmSeries.Stroke = new SolidColorPaint(alarmColor) { StrokeThickness = 2 };
            }
        }

        /// <summary>
        /// Chooses which channel's alarm sections are painted and which alarm settings the grid
        /// shows. Off makes everything in Sections transparent and clears the alarm text. The
        /// channel cases repaint the no-data sections gray, paint the chosen channel's sections
        /// with the current alarmColor when that channel is visible, clear the other channel's
        /// sections, and copy that channel's alarm text.
        /// </summary>
        [Category("Alarm Options")]
        [DisplayName("Alarm zone:")]
        [Description("Select which channel's alarm zones to display.")]
        public OffZeroOne AlarmZoneState
        {
            get
            {
                return _alarmZoneState;
            }
            set
            {
                if (value != _alarmZoneState)
                {
                    _alarmZoneState = value;
                    switch (_alarmZoneState)
                    {
                        case OffZeroOne.Off:
                            foreach (RectangularSection r in Sections)
                            {
                                r.Fill = new SolidColorPaint(SKColors.Transparent);
                            }
                            // These flags feed GetPropertyVisibility. Off hides both channels'
                            // alarm rows.
                            displayChan0AlarmSettings = false;
                            displayChan1AlarmSettings = false;
                            ChanAlarmLowInfo = "";
                            chanAlarmHighInfo = "";
                            break;
                        case OffZeroOne.Channel1:
                            foreach (RectangularSection r in NoDataSections)
                            {
                                r.Fill = new SolidColorPaint(noDataColor);
                            }
                            foreach (RectangularSection r in Alarm0Sections)
                            {
                                if (Chan0Visible)
                                {
                                    // This uses the current alarmColor. While AlarmVisible is
                                    // false, that is SKColors.Empty, so the sections stay
                                    // invisible.
                                    r.Fill = new SolidColorPaint(alarmColor);
                                }
                            }
                            foreach (RectangularSection r in Alarm1Sections)
                            {
                                r.Fill = new SolidColorPaint(SKColors.Transparent);
                            }
                            ChanAlarmLowInfo = chan0AlarmLowInfo;
                            ChanAlarmHighInfo = chan0AlarmHighInfo;
                            displayChan0AlarmSettings = true;
                            displayChan1AlarmSettings = false;
                            ReconstituteSections();
                            break;
                        case OffZeroOne.Channel2:
                            foreach (RectangularSection r in NoDataSections)
                            {
                                r.Fill = new SolidColorPaint(noDataColor);
                            }
                            foreach (RectangularSection r in Alarm0Sections)
                            {
                                r.Fill = new SolidColorPaint(SKColors.Transparent);
                            }
                            foreach (RectangularSection r in Alarm1Sections)
                            {
                                if (Chan1Visible)
                                {
                                    r.Fill = new SolidColorPaint(alarmColor);
                                }
                            }
                            ChanAlarmLowInfo = chan1AlarmLowInfo;
                            ChanAlarmHighInfo = chan1AlarmHighInfo;
                            displayChan0AlarmSettings = false;
                            displayChan1AlarmSettings = true;

                            ReconstituteSections();
                            break;
                    }
                    NotifyPropertyChanged("AlarmZoneState");
                    OnPropertyChanged(null);
                }
            }
        }

        /// <summary>
        /// This is a plain setter with no notification and no axis update. Callers that need the
        /// axis renamed set YAxes names themselves.
        /// </summary>
        [Category("Information")]
        [DisplayName("Channel 0 Type")]
        [Description("Sensor type for channel 0")]
        public string Chan0Type
        {
            get
            {
                return _chan0type;
            }
            set
            {
                _chan0type = value;
            }
        }

        [Category("Information")]
        [DisplayName("Channel 1 Type")]
        [Description("Sensor type for channel 1")]
        public string Chan1Type
        {
            get
            {
                return _chan1type;
            }
            set
            {
                _chan1type = value;
            }
        }

        /// <summary>
        /// AddCurrentDataPoints replaces this with "Port", the port number and the sensor name once
        /// a channel's first live update arrives.
        /// </summary>
        [Category("Information")]
        [DisplayName("Sensor Name")]
        [Description("The sensor title")]
        public string SensorName
        {
            get
            {
                return _sensorName;
            }
            set
            {
                _sensorName = value;
                NotifyPropertyChanged("SensorName");
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// SetupCurrentChart sets this to Visible, and ClearSeriesNames sets it to Hidden.
        /// </summary>
        [Category("Internal")]
        [Description("Controls to hide the chart window")]
        public Visibility ChartVis
        {
            get
            {
                return _chartVis;
            }
            set
            {
                _chartVis = value;
                NotifyPropertyChanged("ChartVis");
                OnPropertyChanged(null);
            }
        }
        [Category("Internal")]
        public ObservableCollection<RectangularSection> Alarm0Sections
        {
            get
            {
                return _alarm0Sections;
            }
            set
            {
                _alarm0Sections = value;
                NotifyPropertyChanged("Alarm0Sections");
                OnPropertyChanged(null);
            }
        }

        [Category("Internal")]
        public ObservableCollection<RectangularSection> Alarm1Sections
        {
            get
            {
                return _alarm1Sections;
            }
            set
            {
                _alarm1Sections = value;
                NotifyPropertyChanged("Alarm1Sections");
                OnPropertyChanged(null);
            }
        }

        [Category("Internal")]
        public ObservableCollection<RectangularSection> NoDataSections
        {
            get
            {
                return _noDataSections;
            }
            set
            {
                _noDataSections = value;
                NotifyPropertyChanged("NoDataSections");
                OnPropertyChanged(null);
            }
        }

        [Category("Internal")]
        public ObservableCollection<RectangularSection> Sections
        {
            get
            {
                return _sections;
            }
            set
            {
                _sections = value;
                NotifyPropertyChanged("Sections");
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Union works on the section objects themselves, so Sections shares the objects in the
        /// three source collections. A fill change made through either list therefore shows on the
        /// chart. The order is no-data, channel 0, then channel 1, and an object found in more than
        /// one source appears once.
        /// </summary>
        public void ReconstituteSections()
        {
            
            Sections = new ObservableCollection<RectangularSection>(NoDataSections.Union(Alarm0Sections).ToList());
            // Each of the two assignments raises PropertyChanged. The second one is what leaves
            // the chart bound to the full three-way union.
            Sections = new ObservableCollection<RectangularSection>(Sections.Union(Alarm1Sections).ToList());
        }
        /// <summary>
        /// Both are replaced or changed in place without notification of their own. They rely on
        /// the OnPropertyChanged(null) raised by other setters.
        /// </summary>
        [Category("Internal")]
        public IEnumerable<ICartesianAxis> XAxes { get; set; }
        [Category("Internal")]
        public IEnumerable<ICartesianAxis> YAxes { get; set; }
        [Category("Internal")]
        public IEnumerable<ISeries> Series
        {
            get
            {
                return series;
            }
            set
            {
                series = value;
                NotifyPropertyChanged("Series");
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// AddCurrentDataPoints sets this from the sensor's AlarmEnabled flag.
        /// </summary>
        public string SensorAlarmEnabled {
            get
            {
                return sensorAlarmEnabled;
            }
            set
            {
                sensorAlarmEnabled = value;
                NotifyPropertyChanged("SensorAlarmEnabled");
                OnPropertyChanged(null);
            }
        }
        /// <summary>
        /// Set from the sensor's status code: "C" means Connected, "D" means Disconnected, and any
        /// other non-null code shows the time of the update.
        /// </summary>
        public string ConnectionStatus
        {
            get
            {
                return connectionStatus;
            }
            set
            {
                connectionStatus = value;
                NotifyPropertyChanged("ConnectionStatus");
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// UpdateTime rewrites this with the seconds since the last accepted live update.
        /// </summary>
        public string TimeSinceConnected
        {
            get
            {
                return timeSinceConnected;
            }
            set
            {
                timeSinceConnected = value;
                NotifyPropertyChanged("TimeSinceConnected");
                OnPropertyChanged(null);
            }
        }

        public string Chan0AlarmLowInfo
        {
            get
            {
                return chan0AlarmLowInfo;
            }
            set
            {
                chan0AlarmLowInfo = value;
                NotifyPropertyChanged("Chan0AlarmLowInfo");
                OnPropertyChanged(null);
            }
        }

        public string Chan0AlarmHighInfo
        {
            get
            {
                return chan0AlarmHighInfo;
            }
            set
            {
                chan0AlarmHighInfo = value;
                NotifyPropertyChanged("Chan0AlarmHighInfo");
                OnPropertyChanged(null);
            }
        }
        public string Chan1AlarmLowInfo
        {
            get
            {
                return chan1AlarmLowInfo;
            }
            set
            {
                chan1AlarmLowInfo = value;
                NotifyPropertyChanged("Chan1AlarmLowInfo");
                OnPropertyChanged(null);
            }
        }
        public string Chan1AlarmHighInfo
        {
            get
            {
                return chan1AlarmHighInfo;
            }
            set
            {
                chan1AlarmHighInfo = value;
                NotifyPropertyChanged("Chan1AlarmHighInfo");
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// These hold the alarm text currently displayed. They are copies of one channel's pair,
        /// chosen by AlarmZoneState.
        /// </summary>
        public string ChanAlarmLowInfo
        {
            get
            {
                return chanAlarmLowInfo;
            }
            set
            {
                chanAlarmLowInfo = value;
                NotifyPropertyChanged("ChanAlarmLowInfo");
                OnPropertyChanged(null);
            }
        }
        public string ChanAlarmHighInfo
        {
            get
            {
                return chanAlarmHighInfo;
            }
            set
            {
                chanAlarmHighInfo = value;
                NotifyPropertyChanged("ChanAlarmHighInfo");
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// A new frame is built on every read: a black border around a light gray (230, 230, 230)
        /// plot area.
        /// </summary>
        public DrawMarginFrame DrawMarginFrame
        {
            get
            {
                return new DrawMarginFrame
                {
                    Stroke = new SolidColorPaint(new SKColor(0, 0, 0)),
                    Fill = new SolidColorPaint(new SKColor(230, 230, 230))
                };
            }
        }

        /// <summary>
        /// Loads a stored history. It sets the channel types, builds alarm and no-data sections,
        /// adds samples to the point collections, and then reveals the series that received points.
        /// typeList needs at least one entry, since its first element is read. The first type is
        /// channel 0, and every later one overwrites channel 1.
        /// </summary>
        public void PopulateDataFromList(List<TViewSample> samples, List<TViewDeviceChannelType> typeList,TViewDBSensorList sensorList = null)
        {
            SensorName = sensorInfo.SensorName;
            deviceName = sensorInfo.deviceName;
            portNumber = sensorInfo.portNum.ToString();

            var i = 0;
            foreach (var type in typeList)
            {
                if (i == 0)
                {
                    _chan0type = type.ToString();
                    Chan0Type = _chan0type;
                    YAxes.First().Name = Chan0Type;
                }
                else
                {
                    _chan1type = type.ToString();
                    Chan1Type = _chan1type;
                    YAxes.ElementAt(1).Name = Chan1Type;
                }
                i++;
            }
            // Uses the same digital pinning as SetupCurrentChart. Without live data, the extremes
            // are still at their ±1000 sentinels, so -0.5 and 0.5 are stored as given.
            if (typeList.ElementAt(0) == TViewDeviceChannelType.DigitalValue)
            {
                Chan0MinViewLimit = -0.5;
                Chan0MaxViewLimit = 0.5;
                OverrideChan0Scale = true;
            }
            chan0Series.Name = _chan0type;
            chan1Series.Name = _chan1type;

            // timeDiff is the expected gap between consecutive channel 0 samples. With two
            // channels, samples are read as alternating channel 0 and channel 1, so indexes 0 and
            // 2 are the same channel; for example, a channel 0 sample at 0 s, a channel 1 sample
            // at 0 s and a channel 0 sample at 60 s give 60 s. With three samples or fewer,
            // timeDiff stays zero and prevTime stays at the default DateTime.
            TimeSpan timeDiff=new TimeSpan();
            DateTime prevTime=new DateTime();
            if(samples != null && samples.Count > 2)
            {
                if(typeList.Count == 1)
                {
                    timeDiff = samples[1].TViewTimeStamp - samples[0].TViewTimeStamp;
                }
                else
                {
                    timeDiff = samples[2].TViewTimeStamp - samples[0].TViewTimeStamp;
                }
                prevTime = samples[0].TViewTimeStamp;
            }
            

            // Each channel's alarm paint comes from the current zone. The selected channel gets
            // alarmColor, and every other case gets transparent. Each alarm then becomes a section
            // from its time to one timeDiff later.
            SolidColorPaint alarmPaint = new SolidColorPaint();
            if(sensorList != null)
            {
                //Fill the alarm sections for the graph
                foreach (TViewDBChannelList channelList in sensorList.channelList)
                {
                    int currentChannelNum = channelList.channelNum;
                    switch (_alarmZoneState)
                    {
                        case OffZeroOne.Off:
                            alarmPaint = new SolidColorPaint(SKColors.Transparent);
                            break;
                        case OffZeroOne.Channel1:
                            if (currentChannelNum == 0)
                            {
                                alarmPaint = new SolidColorPaint(alarmColor);
                            }
                            else
                            {
                                alarmPaint = new SolidColorPaint(SKColors.Transparent);
                            }
                            break;
                        case OffZeroOne.Channel2:
                            if (currentChannelNum == 1)
                            {
                                alarmPaint = new SolidColorPaint(alarmColor);
                            }
                            else
                            {
                                alarmPaint = new SolidColorPaint(SKColors.Transparent);
                            }
                            break;
                    }

                    foreach (TViewDBChannelAlarmInstance alarm in channelList.alarmList)
                    {
                        // Channel0 alarms are kept only when listed under channel number 0.
                        // Channel1 alarms go to Alarm1Sections under any channel number, and other
                        // alarm types are skipped.
                        if (currentChannelNum == 0 && alarm.alarmType == TViewAlarmType.Channel0)
                        {
                            Alarm0Sections.Add(new RectangularSection
                            {
                                Xi = alarm.alarmTime.Ticks,
                                Xj = alarm.alarmTime.Ticks + timeDiff.Ticks,
                                Fill = alarmPaint

                            });
                        }
                        else if (alarm.alarmType == TViewAlarmType.Channel1)
                        {
                            Alarm1Sections.Add(new RectangularSection
                            {
                                Xi = alarm.alarmTime.Ticks,
                                Xj = alarm.alarmTime.Ticks + timeDiff.Ticks,
                                Fill = alarmPaint

                            });
                        }
                    }
                }
            }

            // Samples are routed by their Channel number. Values from other channels are ignored.
            foreach (TViewSample item in samples)
            {
                if (item.Channel == 0)
                {
                    var val = item.Sample;
                    // A temperature sample is converted only while the display unit is Fahrenheit.
                    // Otherwise the stored Celsius value is used as is.
                    if (_tempType == TViewTemperatureType.F)
                    {
                        if (_chan0type.Equals(TViewDeviceChannelType.TEMPERATURE.ToString()))
                        {
                            val = ConvertCurrentReadingToF(val);
                        }
                    }
                    _observableValuesChan0.Add(new DateTimePoint()
                    {
                        DateTime = item.TViewTimeStamp,
                        Value = val
                    });
                    // Gaps are checked on channel 0 only, and only a gap strictly longer than
                    // timeDiff counts. With a 60 s timeDiff, samples at 0 s and 180 s produce a
                    // gray section over 0 to 180 s, while an exact 60 s step produces none. When
                    // timeDiff is zero, each new channel 0 sample later than the previous one adds
                    // a section, the first of them starting at the default DateTime.
                    if (item.TViewTimeStamp - prevTime > timeDiff)
                    {
                        NoDataSections.Add(new RectangularSection
                        {
                            Xi = prevTime.Ticks,
                            Xj = item.TViewTimeStamp.Ticks,
                            Fill = new SolidColorPaint(noDataColor)
                        });
                    }
                    prevTime = item.TViewTimeStamp;

                }
                else if (item.Channel == 1)
                {
                    var val = item.Sample;
                    if (_tempType == TViewTemperatureType.F)
                    {
                        if (_chan1type.Equals(TViewDeviceChannelType.TEMPERATURE.ToString()))
                        {
                            val = ConvertCurrentReadingToF(val);
                        }
                    }
                    _observableValuesChan1.Add(new DateTimePoint()
                    {
                        DateTime = item.TViewTimeStamp,
                        Value = val
                    });
                }

            }
            // A series with no points stays hidden, because the constructor set IsVisible to
            // false.
            if (_observableValuesChan0.Count != 0)
            {
                chan0Series.IsVisible = true;
                chan0Label.IsVisible = true;

                // The X unit width is the gap between the first two channel-0 points, so one unit
                // spans one sample.
                // one point alone gives no sample width
                if (_observableValuesChan0.Count > 1)
                {
                // Example: channel 0 points 60 s apart set UnitWidth to 60 seconds' worth of
                // ticks.
                TimeSpan displayUnit = chan0Series.Values.ElementAt(1).DateTime - chan0Series.Values.ElementAt(0).DateTime;
                XAxes.First().UnitWidth = displayUnit.Ticks;
                }
            }
            // An empty channel 1 is also painted with SKColors.Empty, so its stroke and axis
            // labels are blank even if something later makes it visible.
            if (_observableValuesChan1.Count == 0)
            {
                chan1Color = SKColors.Empty;
                chan1Series.Stroke = new SolidColorPaint(chan1Color) { StrokeThickness = 2f };
                chan1Label.LabelsPaint = new SolidColorPaint(chan1Color);
            }
            else
            {
                chan1Series.IsVisible = true;
                chan1Label.IsVisible = true;
            }
            // The alarm and no-data sections were added directly to the source collections, so
            // Sections has to be rebuilt before the chart shows them.
            ReconstituteSections();
        }
        /// <summary>
        /// Loads a history from a text file. Each line is expected to hold a timestamp, a channel
        /// field and a value, separated by commas. Alarm times are read from alarms.txt in the same
        /// folder. Unlike PopulateDataFromList, it sets only the type fields and series names, not
        /// the Chan0Type/Chan1Type properties or the axis names.
        /// </summary>
        public void PopulateDataFromFile(string fileName, List<TViewDeviceChannelType> typeList)
        {
            var i = 0;
            foreach (var type in typeList)
            {
                if (i == 0)
                {
                    _chan0type = type.ToString();
                    
                }
                else
                {
                    _chan1type = type.ToString();
                }
                i++;
            }
            if (typeList.ElementAt(0) == TViewDeviceChannelType.DigitalValue)
            {
                Chan0MinViewLimit = -0.5;
                Chan0MaxViewLimit = 0.5;
                OverrideChan0Scale = true;
            }

            chan0Series.Name = _chan0type;
            chan1Series.Name = _chan1type;


            string[] lines = System.IO.File.ReadAllLines(fileName);
            // The folder is found by splitting on backslashes, so the path must use Windows
            // separators for alarms.txt to be located.
            var fileDir = fileName.Split("\\");
            var dir = string.Join("\\", fileDir.SkipLast(1)) + "\\alarms.txt";
            var alarmList = new ObservableCollection<DateTime>();
            // Only alarms strictly between the first and last data timestamps are kept. If the
            // data file is empty, both bounds are the default DateTime and no alarm passes. Alarm
            // lines whose first field does not parse are skipped.
            if (System.IO.File.Exists(dir))
            {
                string[] alarmLines = System.IO.File.ReadAllLines(dir);
                DateTime firstTime;
                DateTime lastTime;
                if (lines.Count() > 0)
                {
                    fileDir = lines.First().Split(",");
                    DateTime.TryParse(fileDir[0], out firstTime);

                    fileDir = lines.Last().Split(",");
                    DateTime.TryParse(fileDir[0], out lastTime);
                }
                else
                {
                    lastTime = new DateTime();
                    firstTime = new DateTime();
                }
                foreach (string chan0 in alarmLines)
                {
                    fileDir = chan0.Split(",");
                    DateTime checkTime;
                    if (DateTime.TryParse(fileDir[0], out checkTime))
                    {
                        
                        if(checkTime > firstTime && checkTime < lastTime)
                        {
                            alarmList.Add(checkTime);
                        }

                    }
                }
            }

            //fill the observable values.
            bool alarmListExists = false;
            // alarmList is consumed from the front while points are added, so its original
            // non-emptiness is saved here.
            if(alarmList.Count > 0)
            {
                alarmListExists = true;
            }
            foreach (string line in lines)
            {
                var fields = line.Split(",");
                // Every data line needs at least two comma-separated fields. A channel field
                // containing "0" is tested first, so a field containing both "0" and "1" counts as
                // channel 0.
                if (fields[1].Contains("0"))
                {
                    DateTime fTime;
                    Double fVal;
                    // Lines with an unparseable time or value, or with fewer than three fields,
                    // are skipped silently.
                    if (DateTime.TryParse(fields[0], out fTime) && fields.Count() > 2 && Double.TryParse(fields[2], out fVal))
                    {
                        if (_tempType == TViewTemperatureType.F)
                        {
                            if (_chan0type.Equals(TViewDeviceChannelType.TEMPERATURE.ToString()))
                            {
                                fVal = ConvertCurrentReadingToF(fVal);
                            }
                        }
                        _observableValuesChan0.Add(new DateTimePoint()
                        {
                            DateTime = fTime,
                            Value = fVal
                        });

                        // Alarms are assumed to be in ascending order. All pending alarms at or
                        // before this sample become points at this sample's time, with Y of 1 and
                        // weight 20, one point per alarm. For example, alarms 30 s and 45 s after
                        // a sample, with samples every 60 s, both land on the next sample.
                        if (alarmList.Count > 0 && alarmList.First()<=fTime)
                        {
                            _observableAlarms.Add(new WeightedPoint
                            {
                                X = fTime.Ticks,
                                Y = 1,
                                Weight = 20
                            });
                            alarmList.RemoveAt(0);
                            while(alarmList.Count>0 && alarmList.First()<= fTime)
                            {
                                _observableAlarms.Add(new WeightedPoint
                                {
                                    X = fTime.Ticks,
                                    Y = 1,
                                    Weight = 20
                                });
                                alarmList.RemoveAt(0);
                            }
                            
                        }
                        else if(alarmListExists)
                        {
                            _observableAlarms.Add(new WeightedPoint
                            {
                                X = fTime.Ticks,
                                Y = -99,
                                Weight = 0
                            });
                        }
                    }
                }
                else if (fields[1].Contains("1"))
                {
                    DateTime fTime;
                    Double fVal;
                    if (DateTime.TryParse(fields[0], out fTime) && fields.Count() > 2 && Double.TryParse(fields[2], out fVal))
                    {
                        if (_tempType == TViewTemperatureType.F)
                        {
                            if (_chan1type.Equals(TViewDeviceChannelType.TEMPERATURE.ToString()))
                            {
                                fVal = ConvertCurrentReadingToF(fVal);
                            }
                        }
                        _observableValuesChan1.Add(new DateTimePoint()
                        {
                            DateTime = fTime,
                            Value = fVal
                        });
                    }
                }
            }

            if (_observableValuesChan0.Count != 0)
            {
                chan0Series.IsVisible = true;
                chan0Label.IsVisible = true;
                // one point alone gives no sample width
                if (_observableValuesChan0.Count > 1)
                {
                TimeSpan displayUnit = chan0Series.Values.ElementAt(1).DateTime - chan0Series.Values.ElementAt(0).DateTime;
                XAxes.First().UnitWidth = displayUnit.Ticks;
                }
            }
            if (_observableValuesChan1.Count == 0)
            {
                chan1Color = SKColors.Empty;
                chan1Series.Stroke = new SolidColorPaint(chan1Color) { StrokeThickness = 2f };
                chan1Label.LabelsPaint = new SolidColorPaint(chan1Color);
            }
            else
            {
                chan1Series.IsVisible = true;
                chan1Label.IsVisible = true;
            }

            // With no alarm points, the alarm series is blanked by colour and stays hidden.
            // Otherwise the series and its axis are revealed.
            if (_observableAlarms.Count == 0)
            {
                alarmColor = SKColors.Empty;
                alarmSeries.Stroke = new SolidColorPaint(alarmColor) { StrokeThickness = 2 };
                alarmLabel.LabelsPaint = new SolidColorPaint(alarmColor);
            }
            else
            {
                alarmSeries.IsVisible = true;
                alarmLabel.IsVisible = true;
            }
        }

        /// <summary>
        /// TotalSeconds is formatted with "0", which rounds to whole seconds; for example, 12.6 s
        /// shows as "Connected 13s ago."
        /// </summary>
        public void UpdateTime()
        {
            TimeSinceConnected = "Connected " + (DateTime.Now - lastConnectionTime).TotalSeconds.ToString("0") + "s ago.";
        }
        /// <summary>
        /// Applies one live reading per channel. Updates from sensors with a different serial are
        /// dropped before any state changes. Each accepted update refreshes the connection time,
        /// the alarm and status text, the point collections, the series names and the per-channel
        /// extremes.
        /// </summary>
        public void AddCurrentDataPoints(TViewDBSensorInfo sensor, DateTime timePoint)
        {
            var index = 0;
            if (!sensorSerial.Equals(sensor.SerialNumber))
            {
                return;
            }
            lastConnectionTime = DateTime.Now;
            UpdateTime();

            if (sensor.AlarmEnabled)
            {
                SensorAlarmEnabled = "Alarm Enabled";
                // Copies the selected channel's alarm text for display. This is the same choice
                // AlarmZoneState makes.
                switch (_alarmZoneState)
                {
                    case OffZeroOne.Off:
                        ChanAlarmLowInfo = "";
                        chanAlarmHighInfo = "";
                        break;
                    case OffZeroOne.Channel1:
                        ChanAlarmLowInfo = chan0AlarmLowInfo;
                        ChanAlarmHighInfo = chan0AlarmHighInfo;
                        break;
                    case OffZeroOne.Channel2:
                        ChanAlarmLowInfo = chan1AlarmLowInfo;
                        ChanAlarmHighInfo = chan1AlarmHighInfo;
                        break;
                }
                
            }
            else
            {
                SensorAlarmEnabled = "Alarm Disabled";
                ChanAlarmLowInfo = "";
                chanAlarmHighInfo = "";
            }

            // With a null status code, ConnectionStatus keeps its previous text.
            if (sensor.SensorConnectionStatus != null)
            {
                if (sensor.SensorConnectionStatus.Equals("C"))
                {
                    ConnectionStatus = "Connected";
                }
                else if (sensor.SensorConnectionStatus.Equals("D"))
                {
                    ConnectionStatus = "Disconnected";
                }
                else
                {
                    ConnectionStatus = "Last connected @ " + timePoint.ToLongTimeString();
                }
            }

            foreach (TViewDBChannelInfo channel in sensor.Channels)
            {
                double value = channel.LastReading;
                // Each channel keeps at most 1200 points. At 1200, the oldest point is removed
                // before the new one is added.
                if (valuesList.ElementAt(index).Count() == 1200)
                {
                    valuesList.ElementAt(index).RemoveAt(0);
                }
                // A count of exactly 1 means only the seed point from SetupCurrentChart is
                // present. So the first live update reveals the series and axis and sets the
                // port-based sensor name.
                if (valuesList.ElementAt(index).Count() == 1)
                {
                    // Series no longer contains the alarm series after SetupCurrentChart, so
                    // indexes 0 and 1 are the two line series.
                    Series.ElementAt(index).IsVisible = true;
                    YAxes.ElementAt(index).IsVisible = true;
                    SensorName = "Port " + sensor.PortNumber.ToString() + " - " + sensor.SensorName;
                }

                // convert tells getDataLabel whether the value was changed to Fahrenheit.
                bool convert = false;
                switch (channel.ChannelType)
                {
                    case TViewDeviceChannelType.TEMPERATURE:
                        if (_tempType == TViewTemperatureType.F)
                        {
                            value = ConvertCurrentReadingToF(value);
                            convert = true;
                        }
                        break;

                    case TViewDeviceChannelType.DigitalValue:
                        break;

                    case TViewDeviceChannelType.AnalogValue:
                        break;
                }
                // The new point uses the caller's timePoint, not the current clock.
                valuesList.ElementAt(index).Add(new DateTimePoint()
                {
                    DateTime = timePoint,
                    Value = value
                });


                // The series name becomes the latest value followed by the channel's data label,
                // so the legend shows the current reading.
                lineSeriesList.ElementAt(index).Name = value.ToString() + channel.getDataLabel(convert);

                // These extremes drive the padding in the view-limit setters. Chan0MinViewLimit's
                // getter lowers that limit on its next read if this minimum has dropped below it.
                if (minViewValues[index] > value)
                {
                    minViewValues[index] = value;
                }
                if (maxViewValues[index] < value)
                {
                    maxViewValues[index] = value;
                }

                index++;
                
            }
        }
        
        /// <summary>
        /// Widens any view limit that excludes a recorded extreme. Each assignment goes through the
        /// limit setter, which pads by one seventh of the range; for example, a minimum of 15
        /// against a limit of 18, with a maximum of 29, becomes 13.
        /// </summary>
        private void CheckViewBounds()
        {
            //adjust view limits
            if (minViewValues[0] < Chan0MinViewLimit)
            {
                Chan0MinViewLimit = minViewValues[0];
            }
            if (maxViewValues[0] > Chan0MaxViewLimit)
            {
                Chan0MaxViewLimit = maxViewValues[0];
            }
            if (minViewValues[1] < Chan1MinViewLimit)
            {
                Chan1MinViewLimit = minViewValues[1];
            }
            if (maxViewValues[1] > Chan1MaxViewLimit)
            {
                Chan1MaxViewLimit = maxViewValues[1];
            }
        }
        /// <summary>
        /// The extremes are converted before the limits, because the limit setters compare new
        /// values against those extremes. The channel 0 name update calls Last(), which needs a
        /// point; live mode always has the seed point.
        /// </summary>
        private void ConvertAllToF()
        {
            // The points, extremes and limits of each temperature channel are rescaled here.
            if (_chan0type.Equals(TViewDeviceChannelType.TEMPERATURE.ToString()))
            {

                foreach (DateTimePoint point in _observableValuesChan0)
                {
                    point.Value = ConvertCurrentReadingToF((double)point.Value);
                }
                if (_currentChart)
                {
                    chan0Series.Name = _observableValuesChan0.Last().Value.ToString() + " F";
                }
                minViewValues[0] = ConvertCurrentReadingToF(minViewValues[0]);
                maxViewValues[0] = ConvertCurrentReadingToF(maxViewValues[0]);
                // A converted limit that still lies outside the converted extremes is stored as
                // given. One that falls inside is padded by the setter.
                Chan0MaxViewLimit = ConvertCurrentReadingToF(Chan0MaxViewLimit);
                Chan0MinViewLimit = ConvertCurrentReadingToF(Chan0MinViewLimit);
            }
            if (_chan1type.Equals(TViewDeviceChannelType.TEMPERATURE.ToString()))
            {
                foreach (DateTimePoint point in _observableValuesChan1)
                {
                    point.Value = ConvertCurrentReadingToF((double)point.Value);
                }
                minViewValues[1] = ConvertCurrentReadingToF(minViewValues[1]);
                maxViewValues[1] = ConvertCurrentReadingToF(maxViewValues[1]);
                Chan1MaxViewLimit = ConvertCurrentReadingToF(Chan1MaxViewLimit);
                Chan1MinViewLimit = ConvertCurrentReadingToF(Chan1MinViewLimit);

            }
            
        }
        /// <summary>
        /// Mirrors ConvertAllToF for Celsius, in the same order: points, then extremes, then
        /// limits.
        /// </summary>
        private void ConvertAlltoC()
        {
            if (_chan0type.Equals(TViewDeviceChannelType.TEMPERATURE.ToString()))
            {
                foreach (DateTimePoint point in _observableValuesChan0)
                {
                    point.Value = ConvertCurrentReadingToC((double)point.Value);
                }
                if (_currentChart)
                {
                    chan0Series.Name = _observableValuesChan0.Last().Value.ToString() + " C";
                }
                minViewValues[0] = ConvertCurrentReadingToC(minViewValues[0]);
                maxViewValues[0] = ConvertCurrentReadingToC(maxViewValues[0]);
                Chan0MaxViewLimit = ConvertCurrentReadingToC(Chan0MaxViewLimit);
                Chan0MinViewLimit = ConvertCurrentReadingToC(Chan0MinViewLimit);
            }
            if (_chan1type.Equals(TViewDeviceChannelType.TEMPERATURE.ToString()))
            {
                foreach (DateTimePoint point in _observableValuesChan1)
                {
                    point.Value = ConvertCurrentReadingToC((double)point.Value);
                }
                minViewValues[1] = ConvertCurrentReadingToC(minViewValues[1]);
                maxViewValues[1] = ConvertCurrentReadingToC(maxViewValues[1]);
                Chan1MaxViewLimit = ConvertCurrentReadingToC(Chan1MaxViewLimit);
                Chan1MinViewLimit = ConvertCurrentReadingToC(Chan1MinViewLimit);
            }
        }
        /// <summary>
        /// Computes Celsius times 1.8 plus 32, then truncates toward zero to two decimals through
        /// the int cast. For example, 21.37 gives 70.466, which becomes 70.46.
        /// </summary>
        private double ConvertCurrentReadingToF(double value)
        {

            var fValue = (value * 1.8) + 32;
            return (int)(fValue * 100) / 100.0;
        }

        /// <summary>
        /// Computes (F - 32) times 5/9, truncated toward zero to two decimals. For example, 70.46
        /// gives 21.3666, which becomes 21.36, so a Celsius-to-Fahrenheit-to-Celsius round trip can
        /// end 0.01 below where it started.
        /// </summary>
        private double ConvertCurrentReadingToC(double value)
        {
            return (int)(((value - 32) * 0.5555555555555556) * 100) / 100.0;
        }

        /// <summary>
        /// The property grid calls this for each property name. Limit rows appear only while their
        /// channel's scale override is on, alarm rows follow the zone flags set by AlarmZoneState,
        /// and every other name is shown.
        /// </summary>
        public bool GetPropertyVisibility(string propertyName)
        {
            switch (propertyName)
            {
                case "Chan0MinViewLimit":
                    return _overrideChan0Scale;
                case "Chan0MaxViewLimit":
                    return _overrideChan0Scale;
                case "Chan1MinViewLimit":
                    return _overrideChan1Scale;
                case "Chan1MaxViewLimit":
                    return _overrideChan1Scale;
                case "Chan0AlarmMin":
                    return displayChan0AlarmSettings;
                case "Chan0AlarmMax":
                    return displayChan0AlarmSettings;
                case "Chan1AlarmMin":
                    return displayChan1AlarmSettings;
                case "Chan1AlarmMax":
                    return displayChan1AlarmSettings;
                default:
                    return true;
            }
        }

        /// <summary>
        /// No property offers a list of standard values, so the grid uses plain editors.
        /// </summary>
        public bool GetPropertyHasStandardValues(string propertyName)
        {
            return false;
        }

        /// <summary>
        /// No property is reported as read-only through this provider.
        /// </summary>
        public bool GetPropertyReadOnly(string propertyName)
        {
            return false;
        }

        /// <summary>
        /// Returns null for every name, which is consistent with GetPropertyHasStandardValues
        /// reporting false.
        /// </summary>
        public System.Collections.Generic.IEnumerable<object> GetPropertyStandardValues(string propertyName)
        {
            return null;
        }

    }
}
