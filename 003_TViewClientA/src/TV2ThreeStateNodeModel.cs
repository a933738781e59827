using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Grids;
using ActiproSoftware.Windows.Controls.Grids.Primitives;
using ActiproSoftware.Windows.Input;

namespace TViewClient_A
{
    /// <summary>
    /// Tree node for one TV2 device. IsAlarming returns the same flag that Alarm_State sets.
    /// </summary>
    class TV2ThreeStateNodeModel : _ELVORAThreeStateTreeNodeModel
    {
        /// <summary>
        /// Raised when a registration window opened from this node reports a list change, so the
        /// tree owner can rebuild.
        /// </summary>
        public event EventHandler UpdateTV2List;

        private bool alarm_state = false;
        public override bool IsAlarming
        {
            get { return alarm_state; }
        }
        
        public bool Alarm_State
        {
            get { return alarm_state; }
            set
            {
                // Equal values return early so no change notification fires when nothing changed.
                if (alarm_state == value)
                    return;
                alarm_state = value;
                NotifyPropertyChanged("Alarm_State");
            }
        }

        /// <summary>
        /// Each item gets the main window as its command parameter, because the handlers need it to
        /// host the windows they open.
        /// </summary>
        public override void BuildContextMenu(object sender, TreeListBoxItemMenuEventArgs e, MainWindow mWindow)
        {
            MenuItem menuItem = new MenuItem();
                menuItem.Header = "Edit TV2:" + Value;
                menuItem.Command = new DelegateCommand<MainWindow>(EditDeviceItem_Click);
                menuItem.CommandParameter = mWindow;
            e.Menu.Items.Add(menuItem);

            MenuItem menuItem1 = new MenuItem();
                menuItem1.Header = "View Current Chart";
                menuItem1.Command = new DelegateCommand<MainWindow>(ViewCurrentChart_Click);
                menuItem1.CommandParameter = mWindow;
            e.Menu.Items.Add(menuItem1);
            
            MenuItem menuItem2 = new MenuItem();
                menuItem2.Header = "Export Data";
                menuItem2.Command = new DelegateCommand<MainWindow>(ExportData_Click);
                menuItem2.CommandParameter = mWindow;
            e.Menu.Items.Add(menuItem2);
        }

        public void EditDeviceItem_Click(MainWindow mWindow)
        {
            // Drops the first eight characters of Value to get the device name. A Value shorter
            // than eight characters throws ArgumentOutOfRangeException.
            string deviceName = Value.Remove(0, 8);

            // Opens tool window
            RegisterTV2Window nwindow = new RegisterTV2Window(deviceName);
            nwindow.UpdateTV2List += UpdateTV2ListHandler;
            nwindow.Title = "Editing TV2:" + deviceName;

            mWindow.CreateRegistrationToolWindow(nwindow);
            nwindow.Connect();
        }
        
        public void ViewCurrentChart_Click(MainWindow mWindow)
        {
            string deviceName = Value.Remove(0, 8);
            mWindow.CreateCurrentReadingsWindow(deviceName);
        }

        public void ExportData_Click(MainWindow mWindow)
        {
            string deviceName = Value.Remove(0, 8);
        }
        
        public void UpdateTV2ListHandler(object sender, EventArgs e)
        {
            // Re-raised with this node as sender, so subscribers never see the registration
            // window.
            UpdateTV2List?.Invoke(this, EventArgs.Empty);
        }
    }
}
