using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Sketches;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace TViewClient_A
{
    /// <summary>
    /// Modification/enhancement on chart point class,
    /// specifically adding a Date string property. The point class
    /// is the unit used by Livecharts to store data being charted
    /// </summary>
    class DateTimeChartPoint : ChartPoint, INotifyPropertyChanged
    {
        private string secondaryValueAsTime;
        /// <summary>
        /// Constructor - creates date string from SecondaryValue
        /// /param /charts and primary and secondary values defined in calling graphtemplate class
        /// </summary>
        public DateTimeChartPoint(IChartView chart, LiveChartsCore.ISeries series, IChartEntity entity) : base(chart, series, entity)
        {
            // SecondaryValue is read as DateTime ticks, and the cast drops any fraction. A
            // negative value, or one past DateTime.MaxValue ticks, throws
            // ArgumentOutOfRangeException. The text is worked out again at each read, since the
            // series sets the point's values after construction; minute precision, so seconds
            // are lost.
            SecondaryValueAsTime = new DateTime((long)Coordinate.SecondaryValue).ToString("MM-dd-yy HH:mm");
        }

        /// <summary>Event raised when a property on this object has a new value.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises this object's PropertyChanged event.
        /// Local event trigger to mark property as changed for further event propagation
        /// </summary>
        /// <param name="propertyName">The property that has a new value.</param>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Checked so that raising the event with no subscribers does not throw a
            // NullReferenceException.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// accessor for date string
        /// </summary>
        public string SecondaryValueAsTime
        {
            get { return this.secondaryValueAsTime = new DateTime((long)Coordinate.SecondaryValue).ToString("MM-dd-yy HH:mm"); }
            set
            {
                this.secondaryValueAsTime = value;
                // CallerMemberName supplies "SecondaryValueAsTime", so bindings to this property
                // refresh.
                this.NotifyPropertyChanged();
            }
        }
    }
}
