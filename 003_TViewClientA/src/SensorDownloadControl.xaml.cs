using ActiproSoftware.Windows.Controls.Editors;
using ClosedXML.Excel;
using System.Windows;
using System.Windows.Controls;

namespace TViewClient_A
{
    /// <summary>
    /// SensorDownloadControl.xaml 的交互逻辑
    /// </summary>
    public partial class SensorDownloadControl : UserControl
    {
        public SensorDownloadControl()
        {
            // InitializeComponent must run first, because it creates startTimeEdit and endTimeEdit
            // from the XAML and they are null until then.
            InitializeComponent();
        }

    }
}
