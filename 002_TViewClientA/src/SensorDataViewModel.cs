using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;

using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.Painting;
using System.Runtime.CompilerServices;
using SkiaSharp;
using TViewService;
using LiveChartsCore.Measure;

namespace TViewClient_A
{
    public class SensorDataViewModel : INotifyPropertyChanged, IDynamicPropertyStateProvider
    {       
        // Charting members
        private ObservableCollection<DateTimePoint> _observableValuesChan0;
        private ObservableCollection<DateTimePoint> _observableValuesChan1;
        private ObservableCollection<WeightedPoint> _observableAlarms;        
        private List<ObservableCollection<DateTimePoint>> valuesList;

        private LineSeries<DateTimePoint> chan0Series;        
        private LineSeries<DateTimePoint> chan1Series;        
        private ScatterSeries<WeightedPoint, CircleGeometry> alarmSeries;

        private List<LineSeries<DateTimePoint>> lineSeriesList;

        private Axis chan0Label;
        private Axis chan1Label;
        private Axis alarmLabel;

        private bool displayChan1AlarmSettings;

        private List<double> minViewValues;
        private List<double> maxViewValues;

        // Tracking members
        private string sensorSerial;
        private DateTime lastConnectionTime;

        // Internal use
        private bool _currentChart;

        //GUI Options
        private bool _chan0Visible = true;
        private bool _chan1Visible = true;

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

        private bool displayChan0AlarmSettings = true;        

        private TViewTemperatureType _tempType = TViewTemperatureType.F;

        private bool _overrideChan0Scale = false;
        private bool _overrideChan1Scale = false;

        private double _chan0MinViewLimit = 0;
        private double _chan1MinViewLimit = 0;
        private double _chan0ViewMaxLimit = 100;
        private double _chan1MaxViewLimit = 100;
        private void CheckViewBounds() {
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
                Chan1MaxViewLimit = minViewValues[1];
            }
        }

        [Category("Channel 0")]
        [DisplayName("Channel 1 Visbility")]
        [Description("Dislay/Hide Channel 1")]
        public bool Chan0Visible
        {
            get => _chan0Visible;
            set
            {
                _chan0Visible = value;
                if(_chan0Visible == true)
                {
                    this.chan0Color = SKColors.DodgerBlue;
                    chan0Series.ZIndex = 0;
                    // Alarm sections are refilled only when channel 0's zone is the selected one.
                    foreach(RectangularSection s in this.Alarm0Sections)
                    {
                        if (this.AlarmZoneState == OffZeroOne.Channel1)
                        {
                            s.Fill = new SolidColorPaint(alarmColor);
                        }
                    }
                    ReconstituteSections();
                } else
                {
                    // The series is hidden by painting its stroke with an empty color. IsVisible
                    // stays unchanged, so the series still counts toward axis scaling.
                    this.chan0Color = SKColors.Empty;
                    chan0Series.ZIndex = 2;
                    foreach (RectangularSection s in this.Alarm0Sections)
                    {
                        s.Fill = new SolidColorPaint(SKColors.Transparent);
                    }
                    ReconstituteSections();
                }

                chan0Series.Stroke = new SolidColorPaint(this.chan0Color) { StrokeThickness = 2 };
                chan0Label.LabelsPaint = new SolidColorPaint(this.chan0Color);
            }
        }

        [Category("Channel 1")]
        [DisplayName("Channel 2 Visbility")]
        [Description("Dislay/Hide Channel 2")]
        public bool Chan1Visible
        {
            get => _chan1Visible;
            set
            {
                _chan1Visible = value;
                if (_chan1Visible == true)
                {
                    this.chan1Color = SKColors.Green;
                    chan1Series.ZIndex = 0;
                    foreach (RectangularSection s in this.Alarm1Sections)
                    {
                        if(this.AlarmZoneState == OffZeroOne.Channel2)
                        {
                            s.Fill = new SolidColorPaint(alarmColor);
                        }                        
                    }
                    ReconstituteSections();
                }
                else
                {
                    this.chan1Color = SKColors.Empty;
                    chan1Series.ZIndex = 2;
                    foreach (RectangularSection s in this.Alarm1Sections)
                    {
                        s.Fill = new SolidColorPaint(SKColors.Transparent);
                    }
                    ReconstituteSections();
                }
                chan1Series.Stroke = new SolidColorPaint(this.chan1Color) { StrokeThickness = 2 };
                chan1Label.LabelsPaint = new SolidColorPaint(this.chan1Color);
            }
        }

        [Category("Channel 0")]
        [DisplayName("Temperature Units")]
        [Description("Select whether temperature is displayed in Farenheit or Celsius.")]        
        public TViewTemperatureType TempType
        {
            get => _tempType;
            set
            {
                // The data is converted before _tempType changes, and only when the unit actually
                // changes. Setting the same unit twice would otherwise convert the values twice.
                if (value != _tempType)
                {
                    if (value == TViewTemperatureType.F)
                    {
                        ConvertAllToF();
                    } else
                    {
                        ConvertAlltoC();
                    }
                    _tempType = value;
                    NotifyPropertyChanged("TemnpType");
                    OnPropertyChanged();
                }
            }

        }

        public bool CurrentChart
        {
            get => _currentChart;
            set
            {
                _currentChart = value;
            }
        }
                
        [Category("Channel 0")]
        [DisplayName("Set Y scale")]
        [Description("Select Channel 0 Y-scale")]
        public bool OverrideChan0Scale
        {
            get => _overrideChan0Scale;
            set
            {
                if (_overrideChan0Scale != value)
                {
                    _overrideChan0Scale = value;
                    if (_overrideChan0Scale)
                    {
                        // The limits pass through their getters, which may first widen them to
                        // cover the readings.
                        this.YAxes.ElementAt(0).MinLimit = Chan0MinViewLimit;
                        this.YAxes.ElementAt(0).MaxLimit = Chan0MaxViewLimit;
                    }
                    else
                    {
                        // Null limits return the axis to automatic scaling.
                        this.YAxes.ElementAt(0).MinLimit = null;
                        this.YAxes.ElementAt(0).MaxLimit = null;                        
                    }
                    NotifyPropertyChanged("OverrideChan0Scale");
                    OnPropertyChanged();
                }
            }
        }

        [Category("Channel 1")]
        [DisplayName("Set Y scale")]
        [Description("Select Channel 1 Y-scale")]
        public bool OverrideChan1Scale
        {
            get => _overrideChan1Scale;
            set
            {
                if (_overrideChan1Scale != value)
                {
                    _overrideChan1Scale = value;
                    if (_overrideChan1Scale)
                    {
                        this.YAxes.ElementAt(1).MinLimit = Chan1MinViewLimit;
                        this.YAxes.ElementAt(1).MaxLimit = Chan1MaxViewLimit;
                    }
                    else
                    {
                        this.YAxes.ElementAt(1).MinLimit = null;
                        this.YAxes.ElementAt(1).MaxLimit = null;
                    }
                    NotifyPropertyChanged("OverrideChan1Scale");
                    OnPropertyChanged();
                }
            }
        }

        [Category("Channel 0")]
        [DisplayName("Chart View Minimum")]
        [Description("If set too high the chart will adjust down in order to display all values")]
        public double Chan0MinViewLimit
        {
            get {
                // Reading this property can change it. If a reading has gone below the stored
                // limit, the setter runs and pads the limit below that reading, raising change
                // events from inside a getter.
                if (minViewValues[0] < _chan0MinViewLimit)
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
                    // reading minus one seventh of the observed range. For min 20.5 and max 27.5
                    // the step is 1, giving 19.5. Results above 1 keep 2 decimals, otherwise 4:
                    // min 0.12 and max 0.19 give 0.11.
                    if (value >= minViewValues[0])
                    {
                        _chan0MinViewLimit = minViewValues[0] - ((maxViewValues[0] - minViewValues[0]) / 7);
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
                        _chan0MinViewLimit = value;
                    }
                    if (OverrideChan0Scale)
                    {
                        this.YAxes.ElementAt(0).MinLimit = Chan0MinViewLimit;
                        this.YAxes.ElementAt(0).MaxLimit = Chan0MaxViewLimit;
                    }

                    NotifyPropertyChanged("Chan0MinLimit");
                    OnPropertyChanged();
                }
            }
        }

        [Category("Channel 0")]
        [DisplayName("Chart View Maximum")]
        [Description("If set too low the chart will adjust up in order to display all values")]
        public double Chan0MaxViewLimit
        {
            get => _chan0ViewMaxLimit;
            set
            {
                if (_chan0ViewMaxLimit != value)
                {
                    // A requested maximum at or below the highest reading is replaced by that
                    // reading plus one seventh of the observed range. For min 20.5 and max 27.5
                    // this gives 28.5, always rounded to 4 decimals.
                    if (value <= maxViewValues[0])
                    {
                        _chan0ViewMaxLimit = maxViewValues[0] + ((maxViewValues[0] - minViewValues[0]) / 7d);
                        _chan0ViewMaxLimit = Math.Round(_chan0ViewMaxLimit, 4, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        _chan0ViewMaxLimit = value;
                    }
                    if (OverrideChan0Scale)
                    {
                        this.YAxes.ElementAt(0).MinLimit = Chan0MinViewLimit;
                        this.YAxes.ElementAt(0).MaxLimit = Chan0MaxViewLimit;
                    }
                    NotifyPropertyChanged("Chan0MaxLimit");
                    OnPropertyChanged();
                }
            }
        }

        [Category("Channel 1")]
        [DisplayName("Chart View Minimum")]
        [Description("If set too high the chart will adjust down in order to display all values")]
        public double Chan1MinViewLimit
        {
            get {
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
                    // Same padding rule as channel 0: a minimum at or above the lowest reading is
                    // moved one seventh of the range below it.
                    if (value >= minViewValues[1])
                    {
                        _chan1MinViewLimit = minViewValues[1] - ((maxViewValues[1] - minViewValues[1]) / 7);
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
                        this.YAxes.ElementAt(1).MinLimit = Chan1MinViewLimit;
                        this.YAxes.ElementAt(1).MaxLimit = Chan1MaxViewLimit;
                    }

                    NotifyPropertyChanged("Chan1MinLimit");
                    OnPropertyChanged();
                }
            }
        }

        [Category("Channel 1")]
        [DisplayName("Chart View Maximum")]
        [Description("If set too low the chart will adjust up in order to display all values")]
        public double Chan1MaxViewLimit
        {
            get => _chan1MaxViewLimit;
            set
            {
                if (_chan1MaxViewLimit != value)
                {
                    // Same padding rule as channel 0: a maximum at or below the highest reading is
                    // moved one seventh of the range above it.
                    if (value <= maxViewValues[1])
                    {
                        _chan1MaxViewLimit = maxViewValues[1] + ((maxViewValues[1] - minViewValues[1]) / 7d);
                        _chan1MaxViewLimit = Math.Round(_chan1MaxViewLimit, 4, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        _chan1MaxViewLimit = value;
                    }
                    if (OverrideChan1Scale)
                    {
                        this.YAxes.ElementAt(1).MinLimit = Chan1MinViewLimit;
                        this.YAxes.ElementAt(1).MaxLimit = Chan1MaxViewLimit;
                    }
                    NotifyPropertyChanged("Chan1MaxLimit");
                    OnPropertyChanged();
                }
            }
        }

        [Category("Alarm Options")]
        [DisplayName("Alarm Visbility")]
        [Description("Dislay/Hide Alarm Information")]
        public bool AlarmVisible
        {
            get => _alarmVisible;
            set
            {
                _alarmVisible = value;
                if (_alarmVisible == true)
                {
                    // When alarms are shown again, no-data sections get their gray back. Alarm
                    // sections are filled only for a visible channel whose zone is selected.
                    this.alarmColor = SKColors.Red;
                    foreach (RectangularSection s in NoDataSections)
                    {
                        s.Fill = new SolidColorPaint(noDataColor);
                    }
                    foreach (RectangularSection s in Alarm0Sections)
                    {   
                        if(_chan0Visible && AlarmZoneState == OffZeroOne.Channel1)
                        {
                            s.Fill = new SolidColorPaint(alarmColor);
                        }                        
                    }
                    foreach (RectangularSection s in Alarm1Sections)
                    {
                        if (_chan1Visible && AlarmZoneState == OffZeroOne.Channel2)
                        {
                            s.Fill = new SolidColorPaint(alarmColor);
                        } 
                    }
                } else
                {
                    this.alarmColor = SKColors.Empty;
                    // Sections holds the same objects as the no-data and both alarm lists, so
                    // blanking it hides all three.
                    foreach (RectangularSection s in Sections)
                    {
                        s.Fill = new SolidColorPaint(SKColors.Transparent);
                    }
                }
                alarmSeries.Stroke = new SolidColorPaint(this.alarmColor) { StrokeThickness = 2 };
            }
        }

        [Category("Alarm Options")]
        [DisplayName("Alarm zone:")]
        [Description("Select which channel's alarm zones to display.")]
        public OffZeroOne AlarmZoneState
        {
            get => _alarmZoneState;
            set
            {
                if (value != _alarmZoneState)
                {
                    _alarmZoneState = value;
                    // Zone Channel1 shows channel 0 alarms and zone Channel2 shows channel 1
                    // alarms. The displayChan flags feed GetPropertyVisibility, which shows or
                    // hides the per-channel alarm entries in the property grid.
                    switch (_alarmZoneState)
                    {
                        case OffZeroOne.Off:
                            foreach (RectangularSection s in Sections)
                            {
                                s.Fill = new SolidColorPaint(SKColors.Transparent);
                            }
                            displayChan0AlarmSettings = false;
                            displayChan1AlarmSettings = false;
                            ChanAlarmLowInfo = "";
                            chanAlarmHighInfo = "";
                            break;
                        case OffZeroOne.Channel1:
                            foreach (RectangularSection s in NoDataSections)
                            {
                                s.Fill = new SolidColorPaint(noDataColor);
                            }
                            foreach (RectangularSection s in Alarm0Sections)
                            {
                                if (_chan0Visible)
                                {
                                    s.Fill = new SolidColorPaint(alarmColor);
                                }                                
                            }
                            foreach (RectangularSection s in Alarm1Sections)
                            {
                                s.Fill = new SolidColorPaint(SKColors.Transparent);
                            }
                            ChanAlarmLowInfo = chan0AlarmLowInfo;
                            ChanAlarmHighInfo = chan0AlarmHighInfo;
                            displayChan0AlarmSettings = true;
                            displayChan1AlarmSettings = false;
                            ReconstituteSections();
                            break;
                        case OffZeroOne.Channel2:
                            foreach (RectangularSection s in NoDataSections)
                            {
                                s.Fill = new SolidColorPaint(noDataColor);
                            }
                            foreach (RectangularSection s in Alarm0Sections)
                            {
                                s.Fill = new SolidColorPaint(SKColors.Transparent);
                            }
                            foreach (RectangularSection s in Alarm1Sections)
                            {
                                if (_chan1Visible)
                                {
                                    s.Fill = new SolidColorPaint(alarmColor);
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
                    OnPropertyChanged();
                }
            }
        }

        [Category("Information")]
        [DisplayName("Channel 0 Type")]
        [Description("Sensor type for channel 0")]
        public string Chan0Type
        {
            get => _chan0type;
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
            get => _chan1type;
            set
            {
                _chan1type = value;                
            }
        }

        [Category("Information")]
        [DisplayName("Sensor Name")]
        [Description("The sensor title")]
        public string SensorName
        {
            get => _sensorName;
            set
            {
                _sensorName = value;
                NotifyPropertyChanged("SensorName");
                OnPropertyChanged();
            }
        }

        [Category("Internal")]
        [Description("Controls to hide the chart window")]
        public Visibility ChartVis
        {
            get => _chartVis;
            set
            {
                _chartVis = value;
                NotifyPropertyChanged("ChartVis");
                OnPropertyChanged();
            }
        }

        bool _alarmVisible = true;
        OffZeroOne _alarmZoneState = OffZeroOne.Channel1;
        string _chan0type = "Channel 0";
        string _chan1type = "Channel 1";
        string _sensorName = "";
        Visibility _chartVis;

        ObservableCollection<RectangularSection> _alarm0Sections;
        ObservableCollection<RectangularSection> _alarm1Sections;
        ObservableCollection<RectangularSection> _noDataSections;
        ObservableCollection<RectangularSection> _sections;
        IEnumerable<ISeries> series;

        [Category("Internal")]
        public ObservableCollection<RectangularSection> Alarm0Sections
        {
            get => _alarm0Sections;
            set
            {
                _alarm0Sections = value;
                NotifyPropertyChanged("Alarm0Sections");
                OnPropertyChanged();
            }
        }

        [Category("Internal")]
        public ObservableCollection<RectangularSection> Alarm1Sections
        {
            get => _alarm1Sections;
            set
            {
                _alarm1Sections = value;
                NotifyPropertyChanged("Alarm1Sections");
                OnPropertyChanged();
            }
        }

        [Category("Internal")]
        public ObservableCollection<RectangularSection> NoDataSections
        {
            get => _noDataSections;
            set
            {
                _noDataSections = value;
                NotifyPropertyChanged("NoDataSections");
                OnPropertyChanged();
            }
        }

        [Category("Internal")]
        public ObservableCollection<RectangularSection> Sections
        {
            get => _sections;
            set
            {
                _sections = value;
                NotifyPropertyChanged("Sections");
                OnPropertyChanged();
            }
        }

        public void ReconstituteSections()
        {
            // Sections is built as a new collection and reassigned, so the property change fires
            // and the chart receives the merged list. Changing Fill on the existing items does not
            // replace the collection. Union drops repeated entries, and items keep their order:
            // no-data, then channel 0 alarms, then channel 1 alarms.
            this.Sections = new ObservableCollection<RectangularSection>(this.NoDataSections.Union(this.Alarm0Sections).ToList());
            this.Sections = new ObservableCollection<RectangularSection>(this.Sections.Union(this.Alarm1Sections).ToList());
        }

        [Category("Internal")]
        public IEnumerable<ICartesianAxis> XAxes { get; set; }

        [Category("Internal")]
        public IEnumerable<ICartesianAxis> YAxes { get; set; }

        [Category("Internal")]
        public IEnumerable<ISeries> Series
        {
            get => series; set
            {
                series = value;
                NotifyPropertyChanged("Series");
                OnPropertyChanged();
            }
        }
        string sensorAlarmEnabled;
        string connectionStatus;
        string timeSinceConnected;

        string chan0AlarmLowInfo;
        string chan0AlarmHighInfo;
        string chan1AlarmLowInfo;
        string chan1AlarmHighInfo;

        string chanAlarmLowInfo;
        string chanAlarmHighInfo;

        public string SensorAlarmEnabled
        {
            get { return sensorAlarmEnabled; }
            set
            {
                sensorAlarmEnabled = value;
                NotifyPropertyChanged("SensorAlarmEnabled");
                OnPropertyChanged();
            }
        }

        public string ConnectionStatus
        {
            get { return connectionStatus; }
            set
            {
                connectionStatus = value;
                NotifyPropertyChanged("ConnectionStatus");
                OnPropertyChanged();
            }
        }

        public string TimeSinceConnected
        {
            get { return timeSinceConnected; }
            set
            {
                timeSinceConnected = value;
                NotifyPropertyChanged("TimeSinceConnected");
                OnPropertyChanged();
            }
        }

        public string Chan0AlarmLowInfo
        {
            get { return chan0AlarmLowInfo; }
            set
            {
                chan0AlarmLowInfo = value;
                NotifyPropertyChanged("Chan0AlarmLowInfo");
                OnPropertyChanged();
            }
        }
        public string Chan0AlarmHighInfo
        {
            get { return chan0AlarmHighInfo; }
            set
            {
                chan0AlarmHighInfo = value;
                NotifyPropertyChanged("Chan0AlarmHighInfo");
                OnPropertyChanged();
            }
        }
        public string Chan1AlarmLowInfo
        {
            get { return chan1AlarmLowInfo; }
            set
            {
                chan1AlarmLowInfo = value;
                NotifyPropertyChanged("Chan1AlarmLowInfo");
                OnPropertyChanged();
            }
        }
        public string Chan1AlarmHighInfo
        {
            get { return chan1AlarmHighInfo; }
            set
            {
                chan1AlarmHighInfo = value;
                NotifyPropertyChanged("Chan1AlarmHighInfo");
                OnPropertyChanged();
            }
        }

        public string ChanAlarmLowInfo
        {
            get { return chanAlarmLowInfo; }
            set
            {
                chanAlarmLowInfo = value;
                NotifyPropertyChanged("ChanAlarmLowInfo");
                OnPropertyChanged();
            }
        }
        public string ChanAlarmHighInfo
        {
            get { return chanAlarmHighInfo; }
            set
            {
                chanAlarmHighInfo = value;
                NotifyPropertyChanged("ChanAlarmHighInfo");
                OnPropertyChanged();
            }
        }

        public DrawMarginFrame DrawMarginFrame =>
            new DrawMarginFrame
            {
                Stroke = new SolidColorPaint(new SKColor(180, 180, 180), 2)
            };

        public event PropertyChangedEventHandler PropertyChanged;

        public SensorDataViewModel()
        {
            _observableValuesChan0 = new ObservableCollection<DateTimePoint>();
            _observableValuesChan1 = new ObservableCollection<DateTimePoint>();
            _observableAlarms = new ObservableCollection<WeightedPoint>();
           
            valuesList = new List<ObservableCollection<DateTimePoint>>();
            valuesList.Add(_observableValuesChan0);
            valuesList.Add(_observableValuesChan1);
            // These start values sit outside the expected data, so the first reading replaces
            // both. Until AddCurrentDataPoints records a reading, a requested limit such as the
            // strain range of -0.5 to 0.5 is kept exactly as given. A first reading above 1000 or
            // below -1000 leaves one of the two start values in place.
            minViewValues = new List<double>{1000, 1000};
            maxViewValues = new List<double> { -1000, -1000 };

            chan0Series = new LineSeries<DateTimePoint>()
            {
                Name = "Channel 0",
                Values = _observableValuesChan0,
                Fill = null,
                GeometryFill = null,
                GeometryStroke = null,
                GeometrySize = 0,
                DataPadding = new LiveChartsCore.Drawing.LvcPoint
                {
                    X = 0,
                    Y = 0
                },
                Stroke = new SolidColorPaint(chan0Color) { StrokeThickness = 2 },
                ScalesYAt = 0,
                LineSmoothness = 0,
                IsVisible = false
            };

            chan1Series = new LineSeries<DateTimePoint>()
            {
                Name = "Channel 1",
                Values = _observableValuesChan1,
                Fill = null,
                GeometryFill = null,
                GeometryStroke = null,
                GeometrySize = 0,
                DataPadding = new LiveChartsCore.Drawing.LvcPoint
                {
                    X = 0,
                    Y = 0
                },
                Stroke = new SolidColorPaint(chan1Color) { StrokeThickness = 2 },
                ScalesYAt = 1,
                LineSmoothness = 0,
                IsVisible = false,
            };

            // The alarm series scales on its own third axis, whose labels are painted with an
            // empty color. This keeps the Y = 1 and Y = -99 values from moving the channel scales.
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

            chan0Label = new Axis
            {
                LabelsPaint = new SolidColorPaint(chan0Color),
                IsVisible = false,
                Padding = new LiveChartsCore.Drawing.Padding(0),
                NamePadding = new LiveChartsCore.Drawing.Padding(0, -75, 0, 0),
                NameTextSize = 16,
            };

            chan1Label = new Axis
            {
                LabelsPaint = new SolidColorPaint(chan1Color),                
                ShowSeparatorLines = false,
                Position = AxisPosition.End,
                IsVisible = false,
                Padding = new LiveChartsCore.Drawing.Padding(0),
                NamePadding = new LiveChartsCore.Drawing.Padding(0, -30, 0, 0),
                NameTextSize = 16
            };

            alarmLabel = new Axis
            {
                LabelsPaint = new SolidColorPaint(SKColors.Empty),                
               ShowSeparatorLines = false,
               Position = AxisPosition.End,
               IsVisible = false,
               Padding = new LiveChartsCore.Drawing.Padding(0),
               NamePadding = new LiveChartsCore.Drawing.Padding(0),
               NameTextSize = 16
           };

            XAxes = new List<Axis>
            {
                new Axis
            {
                // X values are DateTime ticks, so the label rebuilds a date from them. Section Xi
                // and Xj use ticks for the same reason.
                Labeler = value => new DateTime((long)value).ToString("MM-dd-yy HH:mm"),
                LabelsRotation = 45,
                NamePadding = new LiveChartsCore.Drawing.Padding(0, -30),
                Padding = new LiveChartsCore.Drawing.Padding(0),
                Name = "Time",
                ShowSeparatorLines = true,
                SeparatorsPaint = new SolidColorPaint(SKColors.LightGray, 2),
                UnitWidth = TimeSpan.FromSeconds(60).Ticks,
            }
            };

            // The order here must match ScalesYAt on the series: 0 is channel 0, 1 is channel 1
            // and 2 is alarms. The scale overrides and AddCurrentDataPoints index this list by
            // position.
            YAxes = new List<Axis>
                {
                    chan0Label,
                    chan1Label,
                    alarmLabel
                };

            // Positions must line up with valuesList and YAxes, because AddCurrentDataPoints uses
            // the same index for all three.
            series = new ISeries[]
            {
                chan0Series,
                chan1Series,
                alarmSeries
            };

            lineSeriesList = new List<LineSeries<DateTimePoint>>();
            lineSeriesList.Add(chan0Series);
            lineSeriesList.Add(chan1Series);

            Alarm0Sections = new ObservableCollection<RectangularSection>();
            Alarm1Sections = new ObservableCollection<RectangularSection>();
            NoDataSections = new ObservableCollection<RectangularSection>();
            Sections = new ObservableCollection<RectangularSection>();
        }

        public void OnClosing()
        {
            // Collections with zero or one point are left as they are.
            if(_observableValuesChan0.Count > 1)
            {             
                _observableValuesChan0.Clear();
            }
            if (_observableValuesChan1.Count > 1)
            {
                _observableValuesChan1.Clear();
            }
        }

        public void SetupCurrentChart(string chan0Type, string chan1Type, TViewDBSensorInfo sensor, DateTime time)
        {
            // This drops the last series, which is the alarm series, so the live chart shows no
            // alarm markers. Each call removes one more series, so it runs once per instance.
            this.Series = this.Series.SkipLast(1);
            this.Chan0Type= chan0Type;
            this.Chan1Type= chan1Type;
            this.ChartVis = Visibility.Visible;
            this.sensorSerial = sensor.SerialNumber;
            this.lastConnectionTime = DateTime.Now;
            this._currentChart = true;

            // The live chart labels the time axis with the time of day only and sets no fixed unit
            // width.
            XAxes = new List<Axis>
            {
                new Axis
                {
                    Labeler = value => new DateTime((long)value).ToString("HH:mm"),
                    LabelsRotation = 45,
                    Name = "Time",
                    NamePadding = new LiveChartsCore.Drawing.Padding(0, -30),
                    Padding = new LiveChartsCore.Drawing.Padding(0, 0, 0, 0),
                    ShowSeparatorLines = true,
                    SeparatorsPaint = new SolidColorPaint(SKColors.LightGray, 2)
                }
            };

            YAxes.First().Name = Chan0Type;
            YAxes.ElementAt(1).Name = Chan1Type;

            ChanAlarmLowInfo = Chan0AlarmLowInfo;
            ChanAlarmHighInfo = Chan0AlarmHighInfo;
            double value;
            int index = 0;
            foreach (TViewDBChannelInfo y in sensor.Channels)
            {                
                if(y.ChannelType == TViewDeviceChannelType.THERM)
                {
                    value = ConvertCurrentReadingToF(y.OldReading);
                } else
                {
                    value = y.OldReading;
                }
                // Each channel gets its last stored reading as a point 3 s before the start time,
                // giving the line a starting point. AddCurrentDataPoints relies on this single
                // seed point.
                valuesList.ElementAt(index).Add(new DateTimePoint
                {
                    DateTime = time.AddSeconds(-3),
                    Value = value,
                });
                index++;
                // Any channel of type STRAIN switches the channel 0 scale to a fixed range of -0.5
                // to 0.5.
                if(y.ChannelType == TViewDeviceChannelType.STRAIN)
                {
                    Chan0MinViewLimit = -.5;
                    Chan0MaxViewLimit = .5;
                    OverrideChan0Scale = true;
                }                
            }
        }

        public void ClearSeriesNames()
        {
            this.ChartVis = Visibility.Hidden;
        }

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            // This is called without a name, so its event carries null. WPF bindings treat that as
            // every property having changed. Each setter that calls both methods raises one named
            // event and one all-properties event.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void PopulateDataFromList(List<TViewSample> samples, List<TViewDeviceChannelType> typeList, TViewDBSensorList sensorList = null)
        {
            int index = 0;
            // The first type names channel 0. Every later entry overwrites the channel 1 name, so
            // the last one wins.
            foreach(TViewDeviceChannelType t in typeList)
            {
                if (index == 0)
                {
                    _chan0type = t.ToString();
                } else
                {
                    _chan1type = t.ToString();
                }
                index++;
            }
            // typeList must hold at least one entry. A STRAIN channel 0 gets a fixed -0.5 to 0.5
            // scale.
            if (typeList.ElementAt(0) == TViewDeviceChannelType.STRAIN)
            {
                Chan0MinViewLimit = -.5;
                Chan0MaxViewLimit = .5;
                OverrideChan0Scale = true;
            }
            chan0Series.Name = _chan0type;
            chan1Series.Name = _chan1type;            
            TimeSpan timeStep = new TimeSpan();
            DateTime timeRef = new DateTime();
            if (samples != null)
            {
                // With two or fewer samples, timeStep stays zero and timeRef stays at DateTime's
                // default.
                if (samples.Count > 2)
                {
                    if (typeList.Count == 1)
                    {
                        timeStep = samples[1].TViewTimeStamp - samples[0].TViewTimeStamp;

                    }
                    else
                    {
                        // With two channels the samples are taken as interleaved (ch0, ch1, ch0,
                        // ...), so samples[2] - samples[0] is the interval between two readings of
                        // the same channel. For ch0 10:00:00, ch1 10:00:00, ch0 10:00:30 the step
                        // is 30 s. With one channel, adjacent samples give the step directly.
                        timeStep = samples[2].TViewTimeStamp - samples[0].TViewTimeStamp;
                    }
                    timeRef = samples[0].TViewTimeStamp;
                }                    
                
            }
            SolidColorPaint color = new SolidColorPaint();
            if (sensorList != null)
            {                
                foreach (TViewDBChannelList channel in sensorList.channelList) {
                    // Alarm out of bounds visuals                    
                    int num = channel.channelNum;
                    // One paint is picked per channel from the current zone state, and all of that
                    // channel's sections share it. Zone Channel1 lights channel 0 and Channel2
                    // lights channel 1.
                    switch (_alarmZoneState)
                    {
                        case OffZeroOne.Off:
                            color = new SolidColorPaint(SKColors.Transparent);
                            break;
                        case OffZeroOne.Channel1:
                            if (num == 0)
                            {
                                color = new SolidColorPaint(alarmColor);
                            } else
                            {
                                color = new SolidColorPaint(SKColors.Transparent);
                            }
                            break;
                        case OffZeroOne.Channel2:
                            if (num == 1)
                            {
                                color = new SolidColorPaint(alarmColor);
                            }
                            else
                            {
                                color = new SolidColorPaint(SKColors.Transparent);
                            }
                            break;
                    }

                    foreach (TViewDBChannelAlarmInstance instance in channel.alarmList) {
                        // Each alarm becomes a section one timeStep wide, starting at its alarm
                        // time. Channel 0 AlarmOutEnd instances go to Alarm0Sections.
                        if (num == 0 && instance.alarmType == TViewAlarmType.AlarmOutEnd)
                        {
                            Alarm0Sections.Add(new RectangularSection
                            {
                                Xi = instance.alarmTime.Ticks,
                                Xj = instance.alarmTime.Ticks + timeStep.Ticks,
                                Fill = color
                            });
                        }
                        else if (instance.alarmType == TViewAlarmType.AlarmInEnd)
                        {
                            Alarm1Sections.Add(new RectangularSection
                            {
                                Xi = instance.alarmTime.Ticks,
                                Xj = instance.alarmTime.Ticks + timeStep.Ticks,
                                Fill = color
                            });
                        }
                    }                                        
                }
            }
            double value;
            foreach (TViewSample s in samples)
            {
                if(s.Channel == 0)
                {
                    value = s.Sample;
                    // The conversion uses the unit selected at load time. Only THERM channels are
                    // converted.
                    if(_tempType == TViewTemperatureType.F)
                    {
                        if (_chan0type.Equals(TViewDeviceChannelType.THERM.ToString()))
                        {
                            value = ConvertCurrentReadingToF(value);
                        }
                    }
                    _observableValuesChan0.Add(new DateTimePoint
                    {
                        DateTime = s.TViewTimeStamp,
                        Value = value,
                    });
                    // A gap is recorded only when consecutive channel 0 samples are more than one
                    // timeStep apart, and the gray section covers the whole gap. With a 30 s step,
                    // samples at 10:00:00 and 10:02:00 give a section from 10:00:00 to 10:02:00.
                    // Samples exactly one step apart give none, but 31 s apart already do.
                    if ((s.TViewTimeStamp - timeRef) > timeStep)
                    {
                        NoDataSections.Add(new RectangularSection
                        {
                            Xi = timeRef.Ticks,
                            Xj = s.TViewTimeStamp.Ticks,
                            Fill = new SolidColorPaint(noDataColor)
                        });
                    }
                    timeRef = s.TViewTimeStamp;
                } else if (s.Channel == 1)
                {
                    value = s.Sample;
                    if (_tempType == TViewTemperatureType.F)
                    {
                        if (_chan1type.Equals(TViewDeviceChannelType.THERM.ToString()))
                        {
                            value = ConvertCurrentReadingToF(value);
                        }
                    }
                    _observableValuesChan1.Add(new DateTimePoint
                    {
                        DateTime = s.TViewTimeStamp,
                        Value = value,
                    });
                }
            }            
            if (_observableValuesChan0.Count > 0)
            {
                chan0Series.IsVisible = true;
                chan0Label.IsVisible = true;
                if (_observableValuesChan0.Count > 1)
                {
                    // The unit width becomes the spacing of the first two channel 0 points.
                    // Readings 30 s apart give 300,000,000 ticks.
                    TimeSpan difference = chan0Series.Values.ElementAt(1).DateTime - chan0Series.Values.ElementAt(0).DateTime;
                    this.XAxes.First().UnitWidth = difference.Ticks;
                }
            }

            // An empty channel 1 keeps its series hidden and paints its stroke and labels with an
            // empty color. Chan1Visible restores the green later.
            if (_observableValuesChan1.Count == 0)
            {                
                this.chan1Color = SKColors.Empty;
                chan1Series.Stroke = new SolidColorPaint(chan1Color) { StrokeThickness = 2 };
                chan1Label.LabelsPaint = new SolidColorPaint(chan1Color);
            } else
            {
                chan1Series.IsVisible = true;
                chan1Label.IsVisible = true;

            }
            ReconstituteSections();
        }

        public void PopulateDataFromFile(string fileName, List<TViewDeviceChannelType> typeList)
        {
            int index = 0;
            foreach (TViewDeviceChannelType t in typeList)
            {
                if (index == 0)
                {
                    _chan0type = t.ToString();
                }
                else
                {
                    _chan1type = t.ToString();
                }
                index++;
            }
            if (typeList.ElementAt(0) == TViewDeviceChannelType.STRAIN)
            {
                Chan0MinViewLimit = -.5;
                Chan0MaxViewLimit = .5;
                OverrideChan0Scale = true;
            }
            chan0Series.Name = _chan0type;
            chan1Series.Name = _chan1type;
            string[] lines = File.ReadAllLines(fileName);
            string[] split = fileName.Split("\\");
            // The alarm file is looked up as alarms.txt in the same folder as the data file. The
            // path is split on backslashes only.
            string newName = string.Join("\\", split.SkipLast(1)) + "\\alarms.txt";
            ObservableCollection<DateTime> alarmsInfo = new ObservableCollection<DateTime>();
            if (File.Exists(newName))
            {
                string[] alarms = File.ReadAllLines(newName);
                DateTime firstValidated;
                DateTime lastValidated;
                if (lines.Count() > 0)
                {
                    split = lines.First().Split(',');
                    DateTime.TryParse(split[0], out firstValidated);
                    split = lines.Last().Split(',');
                    DateTime.TryParse(split[0], out lastValidated);
                }
                else
                {
                    lastValidated = new DateTime();
                    firstValidated = new DateTime();
                }

                // Alarms are consumed from the front of the list below, so the alarm file is
                // expected to be in time order.
                foreach (string line in alarms) {
                    split = line.Split(',');
                    if (DateTime.TryParse(split[0], out DateTime time))
                    {

                        // Alarms are kept only if they fall strictly between the first and last
                        // timestamps in the data file. A timestamp that fails to parse is left at
                        // DateTime's default.
                        if (time > firstValidated && time < lastValidated)
                        {
                            alarmsInfo.Add(time);
                        }
                    }
                }

            }

            // This is fixed before the loop, so filler points keep being added after every alarm
            // has been consumed.
            bool last = false;
            if(alarmsInfo.Count > 0)
            {
                last = true;
            }
            foreach (string line in lines)
            {
                split = line.Split(',');
                // Each data line is read as time, channel, value. The channel field decides the
                // series, and lines that do not parse are skipped.
                if (split[1].Contains("0"))
                {
                    if ((DateTime.TryParse(split[0], out DateTime time)) 
                        && (split.Count() > 2) 
                        && (double.TryParse(split[2], out double value)))
                    {
                        if (_tempType == TViewTemperatureType.F)
                        {
                            if (_chan0type.Equals(TViewDeviceChannelType.THERM.ToString()))
                            {
                                value = ConvertCurrentReadingToF(value);
                            }
                        }
                        _observableValuesChan0.Add(new DateTimePoint
                        {
                            DateTime = time,
                            Value = value,
                        });                       
                        // The first channel 0 sample at or after the earliest pending alarm takes
                        // every alarm up to its time. Each one becomes a marker at Y = 1 with
                        // weight 20, so several alarms can stack at one X.
                        if(alarmsInfo.Count >0 && alarmsInfo.First() <= time)
                        {
                            _observableAlarms.Add(new WeightedPoint
                            {
                                X = time.Ticks,
                                Y = 1,
                                Weight = 20,
                            });
                            alarmsInfo.RemoveAt(0);
                            while (alarmsInfo.Count > 0 && alarmsInfo.First() <= time)
                            {
                                _observableAlarms.Add(new WeightedPoint
                                {
                                    X = time.Ticks,
                                    Y = 1,
                                    Weight = 20,
                                });
                                alarmsInfo.RemoveAt(0);
                            }
                        } else if (last == true)
                        {
                            // Once any alarm exists, each channel 0 sample without an alarm gets a
                            // zero-weight point at Y = -99. The alarm series then has a point at
                            // every sample time.
                            _observableAlarms.Add(new WeightedPoint
                            {
                                X = time.Ticks,
                                Y = -99,
                                Weight = 0,
                            });
                        }
                    }
                }
                else if (split[1].Contains("1"))
                {
                    if ((DateTime.TryParse(split[0], out DateTime time)) 
                        && (split.Count() > 2) 
                        && (double.TryParse(split[2], out double value)))
                    {
                        if (_tempType == TViewTemperatureType.F)
                        {
                            if (_chan1type.Equals(TViewDeviceChannelType.THERM.ToString()))
                            {
                                value = ConvertCurrentReadingToF(value);
                            }
                        }
                        _observableValuesChan1.Add(new DateTimePoint
                        {
                            DateTime = time,
                            Value = value,
                        });  
                    }
                }
            }
            if (_observableValuesChan0.Count > 0)
            {
                chan0Series.IsVisible = true;
                chan0Label.IsVisible = true;
                if (_observableValuesChan0.Count > 1)
                {
                    TimeSpan difference = chan0Series.Values.ElementAt(1).DateTime - chan0Series.Values.ElementAt(0).DateTime;
                    this.XAxes.First().UnitWidth = difference.Ticks;
                }
            }

            if (_observableValuesChan1.Count == 0)
            {
                this.chan1Color = SKColors.Empty;
                chan1Series.Stroke = new SolidColorPaint(chan1Color) { StrokeThickness = 2 };
                chan1Label.LabelsPaint = new SolidColorPaint(chan1Color);
            }
            else
            {
                chan1Series.IsVisible = true;
                chan1Label.IsVisible = true;

            }
            // With no alarm points, the alarm stroke and labels get an empty color and the series
            // stays hidden.
            if (_observableAlarms.Count == 0)
            {
                this.alarmColor = SKColors.Empty;
                alarmSeries.Stroke = new SolidColorPaint(alarmColor) { StrokeThickness = 2 };
                alarmLabel.LabelsPaint = new SolidColorPaint(alarmColor);
            }
            else
            {
                alarmSeries.IsVisible = true;
                alarmLabel.IsVisible = true;
            }
        }        

        public void UpdateTime()
        {
            // Whole seconds since the last accepted reading, for example "Connected 12s ago.".
            TimeSinceConnected = "Connected " + (DateTime.Now - lastConnectionTime).TotalSeconds.ToString("0") + "s ago.";
        }
        public void AddCurrentDataPoints (TViewDBSensorInfo sensor, DateTime timePoint)
        {
            int index = 0;
            // Only readings from the sensor chosen in SetupCurrentChart are taken, so that method
            // must run first to set sensorSerial.
            if (!sensorSerial.Equals(sensor.SerialNumber))
            {
                return;
            }
            lastConnectionTime = DateTime.Now;
            UpdateTime();

            if (sensor.AlarmEnabled)
            {
                SensorAlarmEnabled = "Alarm Enabled";                    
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

            if (sensor.SensorConnectionStatus != null)
            {
                // 'C' means connected and 'D' disconnected. Any other status shows the time of
                // this update instead.
                if (sensor.SensorConnectionStatus.Equals('C'))
                {
                    ConnectionStatus = "Connected";
                }
                else if (sensor.SensorConnectionStatus.Equals('D'))
                {
                    ConnectionStatus = "Disconnected";
                }
                else
                {
                    ConnectionStatus = "Last connected @ " + timePoint.ToLongTimeString();
                }
            }

            double value;
            foreach (TViewDBChannelInfo channel in sensor.Channels)
            {   
                value = channel.LastReading;
                // Each channel holds at most 1200 points. The oldest is removed before the new one
                // is added, so at one reading per second the chart spans 20 minutes.
                if (valuesList.ElementAt(index).Count() == 1200)
                {                    
                    valuesList.ElementAt(index).RemoveAt(0);
                }                
                // A count of one means only the seed point from SetupCurrentChart is present. The
                // first live reading therefore shows the series and axis and sets the title. The
                // index maps each sensor channel, in order, to valuesList, Series and YAxes, so a
                // sensor must report at most two channels.
                if (valuesList.ElementAt(index).Count() == 1)
                {
                    Series.ElementAt(index).IsVisible= true;
                    YAxes.ElementAt(index).IsVisible = true;
                    this.SensorName = "Port " + sensor.PortNumber.ToString() + " - " + sensor.SensorName;
                }
                bool hasValue = false;
                switch (channel.ChannelType) {
                    case TViewDeviceChannelType.THERM:
                        // Raw THERM readings are treated as Celsius. They are converted only when
                        // F is selected, and hasValue is true only in that case.
                        if (_tempType == TViewTemperatureType.F)
                        {
                            value = ConvertCurrentReadingToF(value);
                            hasValue = true;
                        }
                        break;
                    case TViewDeviceChannelType.POTEN:
                        break;
                    case TViewDeviceChannelType.STRAIN:
                        break;
                }
                valuesList.ElementAt(index).Add(new DateTimePoint
                {
                    DateTime = timePoint,
                    Value = value,
                });
                // The series name doubles as the live readout in the legend, showing the latest
                // value and its label.
                lineSeriesList.ElementAt(index).Name = value.ToString() + channel.getDataLabel(hasValue);
                // The extremes only ever widen. Dropping old points from the window does not
                // narrow them, and the view limit setters pad against them.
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
        /// Only channel 0 is converted, and only when its type is THERM. Values are changed in
        /// place on the existing points.
        /// </summary>
        private void ConvertAllToF()
        {
            
            if (_chan0type.Equals(TViewDeviceChannelType.THERM.ToString()))
            {
                // Channel 0
                foreach(DateTimePoint dp in _observableValuesChan0)
                {
                    dp.Value = ConvertCurrentReadingToF((double)dp.Value);           
                }
                if (_currentChart) 
                { 
                    chan0Series.Name = _observableValuesChan0.Last().Value.ToString() + " F";
                }
                

                // Recalculate channel 0
                minViewValues[0] = ConvertCurrentReadingToF(minViewValues[0]);
                maxViewValues[0] = ConvertCurrentReadingToF(maxViewValues[0]);
                // The extremes are converted first because these setters compare the new limits
                // against them, so the padding rules apply again in the new unit.
                Chan0MaxViewLimit = ConvertCurrentReadingToF(Chan0MaxViewLimit);
                Chan0MinViewLimit = ConvertCurrentReadingToF(Chan0MinViewLimit);
            }            
        }
        private void ConvertAlltoC()
        {

            if (_chan0type.Equals(TViewDeviceChannelType.THERM.ToString()))
            {
                // Channel 0
                foreach (DateTimePoint dp in _observableValuesChan0)
                {
                    dp.Value = ConvertCurrentReadingToC((double)dp.Value);
                }
                if (_currentChart)
                {
                    chan0Series.Name = _observableValuesChan0.Last().Value.ToString() + " C";
                }

                // Recalculate channel 0
                minViewValues[0] = ConvertCurrentReadingToC(minViewValues[0]);
                maxViewValues[0] = ConvertCurrentReadingToC(maxViewValues[0]);
                Chan0MaxViewLimit = ConvertCurrentReadingToC(Chan0MaxViewLimit);
                Chan0MinViewLimit = ConvertCurrentReadingToC(Chan0MinViewLimit);
            }
        }

        private double ConvertCurrentReadingToF(double value)
        {
            // The result is truncated toward zero to two decimals, not rounded. 20.123 C gives
            // 68.2214, which becomes 68.22 F.
            double result = value * 1.8 + 32; // F
            result = (int)(result * 100) / 100d;

            return result;
        }
        private double ConvertCurrentReadingToC(double value)
        {
            double result;

            // The result is truncated the same way: 68.22 F gives 20.1222, which becomes 20.12 C.
            // A C to F to C round trip can therefore lose the third decimal.
            result = (int)((value - 32) * 5 / 9 * 100) / 100d;

            return result;
        }

        /// <summary>
        /// The names here must match property names exactly. The grid hides the view limits unless
        /// the matching scale override is on.
        /// </summary>
        public Boolean GetPropertyVisibility(string propertyName)
        {
            switch (propertyName)
            {
                case "Chan0MinViewLimit":
                case "Chan0MaxViewLimit":
                    return _overrideChan0Scale;
                case "Chan1MinViewLimit":
                case "Chan1MaxViewLimit":
                    return _overrideChan1Scale;
                case "Chan0AlarmMin":
                case "Chan0AlarmMax":
                    return this.displayChan0AlarmSettings;
                case "Chan1AlarmMin":
                case "Chan1AlarmMax":
                    return this.displayChan1AlarmSettings;             

                default:
                    return true;
            }
        }

        public Boolean GetPropertyHasStandardValues(string propertyName)
        {
            return false;
        }

        public Boolean GetPropertyReadOnly(string propertyName)
        {
            switch (propertyName)
            {
                case "TempType":
                    return false;
                default:
                    return false;
            }
        }

        public IEnumerable<Object> GetPropertyStandardValues(string propertyName)
        {
            switch (propertyName)
            {
                default:
                    return null;
            }
        }
    }
}
