/*
 * Tree node for a TV2 device. Its context menu has three commands, each with the main window as
 * its parameter. Each handler drops the first eight characters of the node's Value and asks the
 * main window to open a matching window with the rest. Editing also subscribes the node to the
 * registration window's UpdateTV2List, which the node passes on through its own event. Alarm_State
 * holds the flag that IsAlarming reports.
 */
using ActiproSoftware.Windows;
using ActiproSoftware.Windows.Controls.Grids;
using ActiproSoftware.Windows.Input;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TViewService;

namespace TViewClient_A
{
    class TV2ThreeStateNodeModel : _ELVORAThreeStateTreeNodeModel
    {
        bool alarm_state = false;

        /// <summary>
        /// Reads the same field as Alarm_State. Changing Alarm_State raises a notification only for
        /// "Alarm_State".
        /// </summary>
        public override bool IsAlarming
        {
            get
            {
                return alarm_state;
            }
        }
        /// <summary>
        /// The header shows the full Value. Each DelegateCommand receives mWindow through
        /// CommandParameter when its item is clicked.
        /// </summary>
        public override void BuildContextMenu(object sender, TreeListBoxItemMenuEventArgs e, MainWindow mWindow)
        {
            MenuItem ediDviceItemMenu = new MenuItem
            {
                Header = "Edit TV2:" + Value
            };
            ediDviceItemMenu.Command = new DelegateCommand<MainWindow>(EditDeviceItem_Click);
            ediDviceItemMenu.CommandParameter = mWindow;
            e.Menu.Items.Add(ediDviceItemMenu);

            MenuItem viewCurrentChartMenu = new MenuItem();
            viewCurrentChartMenu.Header = "View Current Chart";
            viewCurrentChartMenu.Command = new DelegateCommand<MainWindow>(ViewCurrentChart_Click);
            viewCurrentChartMenu.CommandParameter = mWindow;
            e.Menu.Items.Add(viewCurrentChartMenu);

            MenuItem exportDataMenu = new MenuItem();
            exportDataMenu.Header = "Export Data";
            exportDataMenu.Command = new DelegateCommand<MainWindow>(ExportData_Click);
            exportDataMenu.CommandParameter = mWindow;
            e.Menu.Items.Add(exportDataMenu);
        }

        public void EditDeviceItem_Click(MainWindow mWindow)
        {
            // Remove(0, 8) keeps everything after the eighth character, so a 12-character Value
            // passes its last four. A Value shorter than eight characters throws
            // ArgumentOutOfRangeException.
            var tempValue = Value.Remove(0, 8);

            RegisterTV2Window window = new RegisterTV2Window(tempValue);
            // The handler is attached before Connect, so updates raised from the moment the
            // connection starts are passed on.
            window.UpdateTV2List += UpdateTV2ListHandler;       
            window.Title = "Editing TV2:" + tempValue;
            mWindow.CreateRegistrationToolWindow(window);

            window.Connect();
        }
        public void ViewCurrentChart_Click(MainWindow mWindow)
        {
            var tempValue = Value.Remove(0, 8);

            mWindow.CreateCurrentReadingsWindow(tempValue);
        }
        public void ExportData_Click(MainWindow mWindow)
        {
            var tempValue = Value.Remove(0, 8);
            mWindow.CreateDataExportWindow(tempValue);
        }


        public event EventHandler UpdateTV2List;
        /// <summary>
        /// Passes the event on with this node as sender and empty arguments, so the original sender
        /// is not forwarded.
        /// </summary>
        public void UpdateTV2ListHandler(object sender, EventArgs e)
        {
            if (UpdateTV2List != null)
            {
                UpdateTV2List(this, EventArgs.Empty);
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
                // Returns early when the value is unchanged, so no notification is raised.
                if (alarm_state == value)
                {
                    return;
                }
                alarm_state = value;
                NotifyPropertyChanged("Alarm_State");
            }
        }
    }
}
