using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Grids;
using ActiproSoftware.Windows.Input;
using Microsoft.Win32;
using TViewClient;

namespace TViewClient_A
{
    /// <summary>
    /// Base for tree nodes that can signal an alarm. It is never alarming unless a subclass
    /// overrides IsAlarming.
    /// </summary>
    class _ELVORAThreeStateTreeNodeModel : ThreeStateCheckableTreeNodeModel
    {
        public virtual bool IsAlarming
        {
            get { return false; }
        }
    }
    /// <summary>
    /// Both setters return early on an unchanged value, so bindings are not notified of no-op
    /// assignments.
    /// </summary>
    public class CheckableTreeNodeModel : TreeNodeModel
    {
        private bool isCheckable;
        public bool IsCheckable
        {
            get
            {
                return isCheckable;
            }
            set
            {
                if (isCheckable == value) return;

                isCheckable = value;
                NotifyPropertyChanged("IsCheckable");
            }
        }

        /// <summary>
        /// Nullable so a node can show the third, indeterminate state. Nodes start unchecked.
        /// </summary>
        private bool? isChecked =false;
        public bool? IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                if (isChecked == value) return;

                isChecked = value;
                NotifyPropertyChanged("IsChecked");
            }
        }
    }

    /// <summary>
    /// A sensor node. TV2Owner and SerialNumber select the folder that holds this sensor's
    /// downloaded logs.
    /// </summary>
    class SensorThreeStateTreeNodeModel : _ELVORAThreeStateTreeNodeModel
    {
        private bool alarm_state;
        private string tv2Owner;
        private string serialNumber;

        public string TV2Owner
        {
            get { return tv2Owner; }
            set
            {
                tv2Owner = value;
                NotifyPropertyChanged("TV2Owner");
            }
        }
        public string SerialNumber
        {
            get
            {
                return serialNumber;
            }
            set
            {
                serialNumber = value;
                NotifyPropertyChanged("SerialNumber");
            }
        }
        /// <summary>
        /// Mirrors Alarm_State, but the Alarm_State setter raises a notification only for
        /// "Alarm_State", not for "IsAlarming".
        /// </summary>
        public override bool IsAlarming
        {
            get
            {
                return alarm_state;
            }
        }
        public bool Alarm_State
        {
            get
            {
                return alarm_state;
            }
            set
            {
                if (alarm_state == value)
                    return;

                alarm_state = value;
                NotifyPropertyChanged("Alarm_State");
            }
        }
        /// <summary>
        /// Appends to a menu that other handlers may already have built, separated from their
        /// items, instead of replacing it.
        /// </summary>
        public override void BuildContextMenu(object sender, TreeListBoxItemMenuEventArgs e, MainWindow mWindow)
        {
            // Create a new context menu if there is no existing context menu
            if (e.Menu == null)
                e.Menu = new ContextMenu();
            // Otherwise, add a separator to the existing context menu
            else
                e.Menu.Items.Add(new Separator());

            MenuItem viewGraphHistorical = new MenuItem();
            viewGraphHistorical.Header = "View graph of " + Value;
            viewGraphHistorical.Command = new DelegateCommand<MainWindow>(ViewSensorGraph_Click);
            // The main window reaches ViewSensorGraph_Click through the command parameter.
            viewGraphHistorical.CommandParameter = mWindow;
            e.Menu.Items.Add(viewGraphHistorical);
       }

        private void ViewSensorGraph_Click(MainWindow mWindow)
        {
            // The start folder is the downloads root plus \TV2<owner>\Sensor<serial>. For example,
            // owner 123 and serial 456 give ...\Downloads\TV2123\Sensor456.
            string tv2dir = @"\TV2" + tv2Owner;
            string senserdIR = @"\Sensor" + serialNumber;

            OpenFileDialog openGraph = new OpenFileDialog();
            openGraph.CheckFileExists = true;
            openGraph.Multiselect = false;
            openGraph.Filter = "Log Files (*.txt)|*.*";
            openGraph.InitialDirectory = (@"c:\ProgramData\ELVORA\Downloads" + tv2dir + senserdIR);

            // If the user cancels, ShowDialog returns false and no graph window is opened.
            if (openGraph.ShowDialog() == true)
            {
                mWindow.CreateHistoricalGraphWindow(openGraph.FileName, typeList);
            }

        }
        /// <summary>
        /// Channel types handed to the graph window. The list starts empty unless a caller fills
        /// it.
        /// </summary>
        public List<TViewService.TViewDeviceChannelType> typeList = new List<TViewService.TViewDeviceChannelType>();
    }

}
