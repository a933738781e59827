// STAND-IN for LiveChartsCore.SkiaSharpView.WPF, which no registry serves (LiveChartsCore and its SkiaSharp
// view are served and used as they are). Only what the TView WPF client uses: a CartesianChart control
// holding the series, axes and sections that it is bound to, and showing their names. With the real
// package, reference LiveChartsCore.SkiaSharpView.WPF instead of this project.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using LiveChartsCore;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Sketches;

namespace LiveChartsCore.SkiaSharpView.WPF
{
    public class CartesianChart : ContentControl
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(nameof(Series), typeof(IEnumerable<ISeries>), typeof(CartesianChart),
            new PropertyMetadata(null, (d, e) => ((CartesianChart)d).ShowSeries()));
        public static readonly DependencyProperty XAxesProperty = DependencyProperty.Register(nameof(XAxes), typeof(IEnumerable<ICartesianAxis>), typeof(CartesianChart));
        public static readonly DependencyProperty YAxesProperty = DependencyProperty.Register(nameof(YAxes), typeof(IEnumerable<ICartesianAxis>), typeof(CartesianChart));
        public static readonly DependencyProperty SectionsProperty = DependencyProperty.Register(nameof(Sections), typeof(IEnumerable<IChartElement>), typeof(CartesianChart));

        public IEnumerable<ISeries> Series { get { return (IEnumerable<ISeries>)GetValue(SeriesProperty); } set { SetValue(SeriesProperty, value); } }
        public IEnumerable<ICartesianAxis> XAxes { get { return (IEnumerable<ICartesianAxis>)GetValue(XAxesProperty); } set { SetValue(XAxesProperty, value); } }
        public IEnumerable<ICartesianAxis> YAxes { get { return (IEnumerable<ICartesianAxis>)GetValue(YAxesProperty); } set { SetValue(YAxesProperty, value); } }
        public IEnumerable<IChartElement> Sections { get { return (IEnumerable<IChartElement>)GetValue(SectionsProperty); } set { SetValue(SectionsProperty, value); } }
        public LiveChartsCore.Measure.ZoomAndPanMode ZoomMode { get; set; }
        public double LegendFontSize { get; set; }

        private void ShowSeries()
        {
            Content = new ItemsControl { ItemsSource = Series == null ? null : Series.Select(series => series.Name).ToList() };
        }
    }
}
