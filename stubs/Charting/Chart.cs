// STAND-IN for System.Windows.Forms.DataVisualization.Charting, whose Mono build is a skeleton (its Chart
// throws NotImplementedException and draws nothing). Only the members the TView WinForms client calls:
// a Chart control that draws each chart area's line series with its Y axis, title and range, and the
// time labels of its X axis. On Windows the client uses the real library.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum AxisEnabled { Auto, True, False }
    public enum ChartDashStyle { NotSet, Dash, DashDot, DashDotDot, Dot, Solid }
    public enum DateTimeIntervalType { Auto, Number, Years, Months, Weeks, Days, Hours, Minutes, Seconds, Milliseconds, NotSet }
    public enum TextOrientation { Auto, Horizontal, Rotated90, Rotated270, Stacked }
    public enum SeriesChartType { Point, FastPoint, Bubble, Line }
    public enum ChartValueType { Auto, Double, Single, Int32, Int64, UInt32, UInt64, String, DateTime, Date, Time, DateTimeOffset }

    public class ElementPosition
    {
        public bool Auto { get; set; } = true;
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; } = 100;
        public float Height { get; set; } = 100;

        internal RectangleF Within(RectangleF outer)
        {
            return Auto ? outer : new RectangleF(outer.X + outer.Width * X / 100, outer.Y + outer.Height * Y / 100,
                outer.Width * Width / 100, outer.Height * Height / 100);
        }
    }

    public class LabelStyle
    {
        public bool Enabled { get; set; } = true;
        public int Angle { get; set; }
        public string Format { get; set; } = "";
        public DateTimeIntervalType IntervalType { get; set; }
    }

    public class Grid
    {
        public bool Enabled { get; set; } = true;
        public ChartDashStyle LineDashStyle { get; set; }
    }

    public class TickMark : Grid
    {
        public DateTimeIntervalType IntervalOffsetType { get; set; }
    }

    public class Axis
    {
        public string Title { get; set; } = "";
        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;
        public bool IsStartedFromZero { get; set; }
        public bool IsLabelAutoFit { get; set; }
        public int LineWidth { get; set; } = 1;
        public AxisEnabled Enabled { get; set; }
        public TextOrientation TextOrientation { get; set; }
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public Grid MajorGrid { get; } = new Grid();
        public TickMark MajorTickMark { get; } = new TickMark();
    }

    public class ChartArea
    {
        public string Name { get; set; }
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public Axis AxisX2 { get; } = new Axis();
        public Axis AxisY2 { get; } = new Axis();
        public ElementPosition Position { get; } = new ElementPosition();
        public ElementPosition InnerPlotPosition { get; } = new ElementPosition();
        public Color BackColor { get; set; } = Color.White;
        public Color BorderColor { get; set; } = Color.Black;
    }

    public class DataPoint
    {
        public double XValue { get; set; }
        public double[] YValues { get; set; } = new double[1];
        /// <summary>
        /// The tooltip is stored but never shown here, whereas the real chart shows it when the
        /// mouse rests on the point.
        /// </summary>
        public string ToolTip { get; set; }

        public void SetValueXY(object xValue, params object[] yValue)
        {
            XValue = xValue is DateTime ? ((DateTime)xValue).ToOADate() : Convert.ToDouble(xValue);
            SetValueY(yValue);
        }

        public void SetValueY(params object[] yValue)
        {
            YValues = yValue.Select(Convert.ToDouble).ToArray();
        }
    }

    public class DataPointCollection : List<DataPoint>
    {
    }

    public class Series
    {
        public string Name { get; set; }
        public string ChartArea { get; set; }
        public SeriesChartType ChartType { get; set; }
        /// <summary>
        /// A series with no colour set draws black here, whereas the real chart gives it a colour
        /// from its palette.
        /// </summary>
        public Color Color { get; set; } = Color.Black;
        public Color BorderColor { get; set; }
        public ChartValueType XValueType { get; set; }
        public bool IsVisibleInLegend { get; set; } = true;
        public DataPointCollection Points { get; } = new DataPointCollection();
    }

    public class ChartAreaCollection : List<ChartArea>
    {
    }

    public class SeriesCollection : List<Series>
    {
        public Series this[string name] { get { return this.First(series => series.Name == name); } }

        public Series Add(string name)
        {
            Series series = new Series { Name = name };
            Add(series);
            return series;
        }
    }

    public class Chart : Control, ISupportInitialize
    {
        public ChartAreaCollection ChartAreas { get; } = new ChartAreaCollection();
        public SeriesCollection Series { get; } = new SeriesCollection();
        public bool SuppressExceptions { get; set; }
        private readonly Timer redraw = new Timer { Interval = 1000 };

        public Chart()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
            // points are added to the series' plain lists, so the chart draws itself again every second
            redraw.Tick += (sender, e) => Invalidate();
            redraw.Start();
        }

        protected override void Dispose(bool disposing)
        {
            redraw.Dispose();
            base.Dispose(disposing);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            foreach (ChartArea area in ChartAreas)
            {
                RectangleF outer = area.Position.Within(ClientRectangle);
                RectangleF plot = area.InnerPlotPosition.Within(outer);
                // ChartType is ignored: every series draws as a line, or as one dot when it has
                // one point, whereas the real chart draws Point and Bubble series as markers.
                List<Series> lines = Series.Where(s => s.ChartArea == area.Name && s.Points.Count > 0).ToList();
                if (area.BackColor != Color.Transparent)
                    using (Brush back = new SolidBrush(area.BackColor))
                        g.FillRectangle(back, plot);
                List<DataPoint> points = lines.SelectMany(s => s.Points).ToList();
                double xMin = points.Count > 0 ? points.Min(p => p.XValue) : 0, xMax = points.Count > 0 ? points.Max(p => p.XValue) : 1;
                double yMin = !double.IsNaN(area.AxisY.Minimum) ? area.AxisY.Minimum : points.Count > 0 ? points.Min(p => p.YValues[0]) : 0;
                double yMax = !double.IsNaN(area.AxisY.Maximum) ? area.AxisY.Maximum : points.Count > 0 ? points.Max(p => p.YValues[0]) : 1;
                if (yMax <= yMin)
                {
                    yMax += 0.5;
                    yMin -= 0.5;
                }
                if (xMax <= xMin)
                    xMax = xMin + 1;
                Func<DataPoint, PointF> place = p => new PointF(plot.Left + (float)((p.XValue - xMin) / (xMax - xMin)) * plot.Width,
                    plot.Bottom - (float)((p.YValues[0] - yMin) / (yMax - yMin)) * plot.Height);
                // Only the minimum and maximum labels and the title are drawn. Grid lines and tick
                // marks are never drawn, even when enabled, unlike the real chart.
                if (area.AxisY.LabelStyle.Enabled)
                {
                    g.DrawLine(Pens.Black, plot.Left, plot.Top, plot.Left, plot.Bottom);
                    g.DrawString(yMax.ToString("0.##"), Font, Brushes.Black, plot.Left - 45, plot.Top);
                    g.DrawString(yMin.ToString("0.##"), Font, Brushes.Black, plot.Left - 45, plot.Bottom - Font.Height);
                    g.DrawString(area.AxisY.Title, Font, Brushes.Black, plot.Left - 45, plot.Top + plot.Height / 2);
                }
                if (area.AxisX.LabelStyle.Enabled)
                {
                    g.DrawLine(Pens.Black, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
                    if (points.Count > 0)
                    {
                        string format = area.AxisX.LabelStyle.Format;
                        g.DrawString(DateTime.FromOADate(xMin).ToString(format), Font, Brushes.Black, plot.Left, plot.Bottom + 2);
                        string last = DateTime.FromOADate(xMax).ToString(format);
                        g.DrawString(last, Font, Brushes.Black, plot.Right - g.MeasureString(last, Font).Width, plot.Bottom + 2);
                    }
                }
                foreach (Series series in lines.Where(s => s.Color != Color.Transparent))
                    using (Pen pen = new Pen(series.Color, 2))
                    {
                        PointF[] line = series.Points.Select(place).ToArray();
                        if (line.Length > 1)
                            g.DrawLines(pen, line);
                        else
                            g.FillEllipse(new SolidBrush(series.Color), line[0].X - 2, line[0].Y - 2, 4, 4);
                    }
            }
        }
    }
}
