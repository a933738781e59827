/*
 * A docking document window holding four port charts. After the XAML loads, each chart has zoom
 * and pan switched off and its legend font set to 16.
 */
using ActiproSoftware.Windows.Controls.Docking;
using LiveChartsCore.Measure;
using System.Windows;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for TV2CurrentChart.xaml
    /// </summary>
    public partial class TV2CurrentChart : DocumentWindow
    {
        public TV2CurrentChart()
        {
            InitializeComponent();

            // The Port charts exist only after InitializeComponent, so these settings must follow
            // it.
            Port1Chart.lvcHistChart.ZoomMode = ZoomAndPanMode.None;
            Port2Chart.lvcHistChart.ZoomMode = ZoomAndPanMode.None;
            Port3Chart.lvcHistChart.ZoomMode = ZoomAndPanMode.None;
            Port4Chart.lvcHistChart.ZoomMode = ZoomAndPanMode.None;
            Port1Chart.lvcHistChart.LegendFontSize = 16;
            Port2Chart.lvcHistChart.LegendFontSize = 16;
            Port3Chart.lvcHistChart.LegendFontSize = 16;
            Port4Chart.lvcHistChart.LegendFontSize = 16;


        }

        /// <summary>
        /// This closing handler is empty, so closing the window runs no extra code here.
        /// </summary>
        private void OnWindowClosing(object sender, DockingWindowsEventArgs e)
        {
        }
    }
}
