using ClosedXML.Excel;
using System.Windows;
using System.Windows.Controls;

namespace TViewClient_A
{
    /// <summary>
    /// TV2ColumnViewControl.xaml 的交互逻辑
    /// </summary>
    public partial class TV2ColumnViewControl : UserControl
    {
        public TV2ColumnViewControl()
        {
            // InitializeComponent creates TopItemsControl from the XAML, so code touching it must
            // come after this call.
            InitializeComponent();
        }
    }
}
