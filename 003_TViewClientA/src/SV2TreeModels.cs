using System;
using System.Collections.Generic;
using System.Linq;
using ActiproSoftware.Windows.Controls.Grids;
using ActiproSoftware.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;
using static TViewClient_A.CheckableTreeManager;
using Microsoft.Win32;

namespace TViewClient_A
{
    /// <summary>
    /// Class <c>CheckableTreeNodeModel</c> is a class that supports context menu 
    /// and checkbox settings for the CheckableTreeList object control.
    /// </summary>
    public class CheckableTreeNodeModel : TreeNodeModel
    {
        /// <summary>
        /// Indicates whether the checkbox should be displayed.
        /// </summary>
        private bool isCheckable;
        /// <summary>
        /// Notification is raised only on an actual change, so setting the same value does not
        /// trigger binding updates.
        /// </summary>
        public bool IsCheckable
        {
            get { return isCheckable; }
            set
            {
                if (isCheckable == value)
                    return;
                isCheckable = value;
                base.NotifyPropertyChanged("IsCheckable");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="CheckableTreeNodeModel"/>
        /// is checked.
        /// </summary>
        public Nullable<bool> IsChecked
        {
            get
            {
                return this.isChecked;
            }
            set
            {
                if (this.isChecked == value) return;
                this.isChecked = value;
                this.NotifyPropertyChanged("IsChecked");
            }
        }
        /// <summary>
        /// Nullable so a third, indeterminate state can be held; new nodes start unchecked.
        /// </summary>
        private Nullable<bool> isChecked = false;
    }

    /// <summary>
    /// Class <c>_ELVORAThreeStateTreeNodeModel</c> is a 
    /// treenode model with ELVORA TView specific properties
    /// and supports 3 state checkbox (used for devices and sensors).
    /// </summary>
    class _ELVORAThreeStateTreeNodeModel : ThreeStateCheckableTreeNodeModel
    {
        /// <summary>
        /// The base node never reports an alarm; sensor nodes override this.
        /// </summary>
        public virtual bool IsAlarming { get { return false; } }
    }

    /// <summary>
    /// Class <c>SensorThreeStateTreeNodeModel</c> extends the 
    /// _ELVORAThreeStateTreeNodeModel and includes and menu item
    /// for viewing the currently selected sensor data pulled from
    /// the custom context menu event handler.
    /// </summary>
    class SensorThreeStateTreeNodeModel : _ELVORAThreeStateTreeNodeModel
    {
        /// <summary>
        /// Channel types of this sensor, handed to the graph window so it can interpret the chosen
        /// log file.
        /// </summary>
        public List<TViewService.TViewDeviceChannelType> typeList = new List<TViewService.TViewDeviceChannelType>();

        private bool alarm_state;
        private string tv2Owner;
        private string serialNumber;

        /// <summary>
        /// Data bindable representation of the Owning device serial number
        /// </summary>
        public string TV2Owner
        {
            get { return tv2Owner; }
            set
            {
                tv2Owner = value;
                NotifyPropertyChanged("TV2Owner");
            }
        }

        /// <summary>
        /// Data bindable representation of itself's serial number
        /// </summary>
        public string SerialNumber
        {
            get { return serialNumber; }
            set
            {
                serialNumber = value;
                NotifyPropertyChanged("SerialNumber");
            }
        }

        /// <summary>
        /// Override the IsAlarming for this class.  
        /// </summary>
        public override bool IsAlarming
        {
            // Mirrors Alarm_State. Change notification is raised only under the name Alarm_State.
            get { return alarm_state; }
        }

        /// <summary>
        /// Data bindable representation of alarm state.
        /// </summary>
        public bool Alarm_State
        {
            get { return alarm_state; }
            set
            {
                if (alarm_state == value) return;
                alarm_state = value;
                base.NotifyPropertyChanged("Alarm_State");
            }
        }

        #region Model Extensions - UI - Helpers


        /// <summary>
        /// Builds the context menu.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TreeListBoxItemMenuEventArgs"/> instance containing the event data.</param>
        public override void BuildContextMenu(object sender, TreeListBoxItemMenuEventArgs e, MainWindow mWindow)
        {
            // A menu built by an earlier handler is extended after a separator, not replaced.
            if (e.Menu == null)
                e.Menu = new ContextMenu();
            else
                e.Menu.Items.Add(new Separator());
            var item = new MenuItem();
            item.Header = "View graph of " + this.Value;
            // The main window is passed as the command parameter so the handler can open the graph
            // window.
            item.Command = new DelegateCommand<MainWindow>(ViewSensorGraph_Click);
            item.CommandParameter = mWindow;
            e.Menu.Items.Add(item);
        }

        private void ViewSensorGraph_Click(MainWindow mWindow)
        {
            // Builds the start folder as Downloads\TV2<owner>\Sensor<serial>. For example, owner
            // "123" and serial "45" give ...\Downloads\TV2123\Sensor45.
            string parentFolder = "\\TV2" + tv2Owner;
            string thisFolder = "\\Sensor" + serialNumber;

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.CheckFileExists = true;
            ofd.Multiselect = false;
            // The label says *.txt but the pattern lists every file.
            ofd.Filter = "Log Files (*.txt)|*.*";
            ofd.InitialDirectory = "c:\\ProgramData\\ELVORA\\Downloads" + parentFolder + thisFolder;

            // A graph is opened only if the user picks an existing file and confirms.
            if (ofd.ShowDialog() == true)
                mWindow.CreateHistoricalGraphWindow(ofd.FileName, typeList);
        }


        #endregion
    }
}
