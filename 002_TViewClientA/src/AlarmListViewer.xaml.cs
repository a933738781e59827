/*
 * Loads one device's alarms from the server, shows them as flat rows in a grid, and sends review
 * and delete flags back. When the device drop-down closes, LoadAlarmList makes a synchronous
 * request through TViewServerCommHandler.Instance. It clears and refills _alarmList, which is the
 * list the grid shows. Checkboxes in row and group templates set each row's reviewed and delete
 * flags. The submit buttons turn the flagged rows into AlarmEditItems and send them, using
 * currentDevice.Key as the device serial and for the reload, so currentDevice must name the loaded
 * device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using TomsToolbox.Wpf.Composition.AttributedModel;
using TomsToolbox.Wpf;
using DataGridExtensions;
using TViewService;

namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for AlarmListViewer.xaml
    /// </summary>
    [DataTemplate(typeof(AlarmListViewModel))]
    public partial class AlarmListViewer : Window
    {
        /// <summary>
        /// This is the "alarms" window resource, fetched in the constructor. LoadAlarmList clears
        /// and refills this same instance rather than replacing it, so anything bound to the
        /// resource keeps following it.
        /// </summary>
        public AlarmViewItemList _alarmList;
        public Dictionary<string, string> _deviceDictionary;

        /// <summary>
        /// This class reads the Key for submitted edits and the reload after them, but none of its
        /// code assigns it.
        /// </summary>
        public KeyValuePair<string, string> currentDevice { get; set; }

        public Dictionary<string, string> DeviceDictionary
        {
            get => _deviceDictionary; set => _deviceDictionary = value;
        }

        /// <summary>
        /// The constructor binds this two-way to the AlarmType column's filter, so that column's
        /// filter state is held here.
        /// </summary>
        public Object AlarmTypeTextWithPrefilterFilter { get; set; }= new DataGridExtensions.MultipleChoiceContentFilter(new List<string>(), null);
        public AlarmListViewer()
        {
            InitializeComponent();
            #region hhh
            // This has to run after InitializeComponent, which creates the AlarmType column. The
            // explicit Source means the binding does not wait on the DataContext set below.
            BindingOperations.SetBinding(AlarmType, DataGridFilterColumn.FilterProperty, new Binding("AlarmTypeTextWithPrefilterFilter") { Source = this, Mode = BindingMode.TwoWay });
            

            // The cast throws if the resource is missing or is of another type.
            _alarmList = (AlarmViewItemList)Resources["alarms"];
            DeviceDictionary = new Dictionary<string, string>();
            // XAML bindings without their own source, such as DeviceDictionary, resolve against
            // this window.
            DataContext = this;
            #endregion
        }

        private void DeviceListCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// The list reloads only when the drop-down closes. If nothing is selected, the current
        /// rows stay as they are.
        /// </summary>
        private void DeviceListCombo_DropDownClosed(object sender, EventArgs e)
        {
            if (DeviceListCombo.SelectedValue == null)
            {
                return;
            }
            string deviceSerial = DeviceListCombo.SelectedValue.ToString();
            LoadAlarmList(deviceSerial);
        }

        private void GroupButton_Click(object sender, RoutedEventArgs e)
        {
            // This is the default view the grid itself displays, so group descriptions added here
            // regroup the grid.
            ICollectionView view = CollectionViewSource.GetDefaultView(alarmGrid.ItemsSource);
            if (view != null)
            {
                if (view.CanGroup == true)
                {
                    // Clearing first stops repeated clicks from stacking duplicate levels. Rows
                    // are grouped by sensorChannel, then by alarmType inside each group; for
                    // example, three "Device Alarm" rows of two types form one outer group with
                    // two sub-groups.
                    view.GroupDescriptions.Clear();
                    view.GroupDescriptions.Add(new PropertyGroupDescription("sensorChannel"));
                    view.GroupDescriptions.Add(new PropertyGroupDescription("alarmType"));
                }
            }
        }

        private void UnGroupButton_Click(object sender, RoutedEventArgs e)
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(alarmGrid.ItemsSource);
            if (view != null)
            {
                // Only the grouping is removed; the view keeps its other settings.
                view.GroupDescriptions.Clear();
            }
        }

        private void CollectionViewSource_Filter(object sender, FilterEventArgs e)
        {

        }

        public void LoadAlarmList(string deviceSerial)
        {
            //getting alarms to populate the alarm list
            TViewGetDeviceAlarms alarmRequest = new TViewGetDeviceAlarms();
            alarmRequest.SerialNumber = deviceSerial;
            // This call blocks the UI thread. Exceptions go to the caller: the submit handlers
            // catch them, but DropDownClosed does not.
            TViewServerResponse rs = TViewServerCommHandler.Instance.SendRecieve(alarmRequest);
            // The list is cleared before the type check, so a reply of any other type leaves the
            // grid empty.
            _alarmList.Clear();
            if (rs.GetType() == typeof(TViewDeviceAlarms))
            {
                // This sums alarms over all three levels. For example, 2 device alarms plus one
                // sensor with 3 sensor alarms and channels of 1 and 4 alarms gives 10.
                int totalCount = ((TViewDeviceAlarms)rs).deviceAlarms.deviceAlarmList.Count;
                foreach (TViewDBSensorList s in ((TViewDeviceAlarms)rs).deviceAlarms.sensorList)
                {
                    totalCount += s.sensorAlarmList.Count;
                    foreach (TViewDBChannelList c in s.channelList)
                    {
                        totalCount += c.alarmList.Count;
                    }
                }
                // Device-level rows come first. They carry no sensor serial, port or channel
                // number.
                foreach (TViewDBDeviceAlarmInstance i in ((TViewDeviceAlarms)rs).deviceAlarms.deviceAlarmList)
                {
                    AlarmListViewItem listViewItem = new AlarmListViewItem();
                    listViewItem.alarmTime = i.alarmTime;
                    listViewItem.alarmType = TViewService.AlarmTypeShortName.ToFriendlyString(i.alarmType);
                    listViewItem.reviewed = i.acknowledged;
                    listViewItem.AckTime = i.acknowledgedTime;
                    listViewItem.sensorChannel = "Device Alarm";
                    listViewItem.AlarmID = i.uniqueID;
                    listViewItem.NewReview = false;
                    _alarmList.Add(listViewItem);
                }
                // For each sensor, its own alarms are added before its channels' alarms, so rows
                // are grouped by sensor in load order.
                foreach (TViewDBSensorList sensor in ((TViewDeviceAlarms)rs).deviceAlarms.sensorList)
                {

                    foreach (TViewDBSensorAlarmInstance sensorAlarm in sensor.sensorAlarmList)
                    {
                        AlarmListViewItem listViewItem = new AlarmListViewItem();
                        listViewItem.alarmTime = sensorAlarm.alarmTime;
                        listViewItem.alarmType = TViewService.AlarmTypeShortName.ToFriendlyString(sensorAlarm.alarmType);
                        listViewItem.reviewed = sensorAlarm.acknowledged;
                        listViewItem.AckTime = sensorAlarm.acknowledgedTime;
                        listViewItem.sensorChannel = "Sensor Alarm: " + sensorAlarm.sensorName;
                        listViewItem.SensorSerial = sensor.sensorSerial;
                        listViewItem.portNumber = sensorAlarm.portNumber.ToString();
                        listViewItem.AlarmID = sensorAlarm.uniqueID;
                        listViewItem.NewReview = false;
                        // With no sensor name, the label becomes the alarm's sensor serial instead
                        // of a bare "Sensor Alarm: ".
                        if (string.IsNullOrEmpty(sensorAlarm.sensorName))
                        {
                            listViewItem.sensorChannel = sensorAlarm.sensorSerial;
                        }
                        _alarmList.Add(listViewItem); ;

                    }
                    foreach (TViewDBChannelList sensorChannel in sensor.channelList)
                    {
                        foreach (TViewDBChannelAlarmInstance sc in sensorChannel.alarmList)
                        {
                            AlarmListViewItem listViewItem = new AlarmListViewItem();
                            listViewItem.alarmTime = sc.alarmTime;
                            listViewItem.alarmType = TViewService.AlarmTypeShortName.ToFriendlyString(sc.alarmType);
                            listViewItem.reviewed = sc.acknowledged;
                            listViewItem.AckTime = sc.acknowledgedTime;
                            // The label joins the sensor name and channel type, for example
                            // "name:type".
                            listViewItem.sensorChannel = sc.sensorName + ":" + sc.channelType.ToString();
                            listViewItem.SensorSerial = sc.sensorSerial;
                            listViewItem.portNumber = sc.portNumber.ToString();
                            listViewItem.reading = sc.FormattedReading(false) ;
                            listViewItem.ChanNum = sc.channelNumber;
                            listViewItem.AlarmID = sc.uniqueID;
                            listViewItem.NewReview = false;
                            // Downloaded alarms leave alarmSetting unset.
                            if (!sc.fromDownload)
                            { //this info is not valid from downloaded data
                                // A sample below minAlarm shows the low threshold; anything else
                                // shows the high one. With min 10, a sample of 8 gives " < " plus
                                // the min, while 30, or exactly 10, gives " > " plus the max.
                                if (sc.sample < sc.minAlarm)
                                {
                                    listViewItem.alarmSetting = " < " + sc.FormattedMinAlarm(false);
                                }
                                else
                                {
                                    listViewItem.alarmSetting = " > " + sc.FormattedMaxAlarm(false);
                                }
                                
                            }
                            _alarmList.Add(listViewItem);
                        }
                    }
                }
            } 
        }

        /// <summary>
        /// Every load sets NewReview to false, so a row is sent only if its delete or NewReview
        /// flag was set after the last load.
        /// </summary>
        private void MarkReviewedButton_Click(object sender, RoutedEventArgs e)
        {
            List<AlarmEditItem> alarmEdits = new List<AlarmEditItem>();
            foreach(AlarmListViewItem item in _alarmList)
            {
                if (item.delete == true || item.NewReview==true)
                {
                    AlarmEditItem currentEdit = new AlarmEditItem();
                    currentEdit.deviceSerial = this.currentDevice.Key;
                    currentEdit.sensorSerial = item.SensorSerial;
                    currentEdit.channelNum = item.ChanNum;
                    currentEdit.alarmID = item.AlarmID;
                    // The row's current reviewed value is sent, so a row flagged only for deletion
                    // goes out with acknowledge false.
                    currentEdit.acknowledge = item.reviewed;
                    currentEdit.delete = item.delete;
                    // Each edit is stamped with the local clock time as it is built.
                    currentEdit.ackTime = DateTime.Now;
                    alarmEdits.Add(currentEdit);
                }
            }
            TViewEditDeviceAlarms editDeviceAlarms = new TViewEditDeviceAlarms();
            editDeviceAlarms.edits = alarmEdits;
            TViewServerResponse rs = new TViewServerResponse();
            try
            {
                // The request is sent even when no rows are flagged, in which case the edit list
                // is empty.
                rs = TViewServerCommHandler.Instance.SendRecieve(editDeviceAlarms);
                // Success needs the reply's exact type to be TViewDeviceAlarmsEdited and its
                // response to be true. The reload then drops all local flags and shows the
                // server's state.
                if (rs.GetType() == typeof(TViewService.TViewDeviceAlarmsEdited) && ((TViewDeviceAlarmsEdited)rs).response == true)
                {
                    //refresh alarm list from server
                    LoadAlarmList(this.currentDevice.Key);
                }
                else
                {
                    MessageBox.Show("Server error");
                }

            }
            catch (Exception ex)
            {
                // the edits were not applied: the user is told, as for a refused reply
                MessageBox.Show("Server error: " + ex.Message);
            }
        }

        /// <summary>
        /// This follows the same steps as MarkReviewedButton_Click: collect the flagged rows, send
        /// them, and reload on success.
        /// </summary>
        private void ConfirmSubmitButton_Click(object sender, RoutedEventArgs e)
        {
            List<AlarmEditItem> alarmEdits = new List<AlarmEditItem>();
            foreach (AlarmListViewItem item in _alarmList)
            {
                if (item.delete == true || item.NewReview == true)
                {
                    AlarmEditItem currentEdit = new AlarmEditItem();
                    currentEdit.deviceSerial = this.currentDevice.Key;
                    currentEdit.sensorSerial = item.SensorSerial;
                    currentEdit.channelNum = item.ChanNum;
                    currentEdit.alarmID = item.AlarmID;
                    currentEdit.acknowledge = item.reviewed;
                    currentEdit.delete = item.delete;
                    currentEdit.ackTime = DateTime.Now;
                    alarmEdits.Add(currentEdit);
                }
            }
            TViewEditDeviceAlarms editDeviceAlarms = new TViewEditDeviceAlarms();
            editDeviceAlarms.edits = alarmEdits;
            TViewServerResponse rs = new TViewServerResponse();
            try
            {
                rs = TViewServerCommHandler.Instance.SendRecieve(editDeviceAlarms);
                if (rs.GetType() == typeof(TViewService.TViewDeviceAlarmsEdited) && ((TViewDeviceAlarmsEdited)rs).response == true)
                {
                    //refresh alarm list from server
                    LoadAlarmList(this.currentDevice.Key);
                }
                else
                {
                    MessageBox.Show("Server error");
                }

            }
            catch (Exception ex)
            {
                // the edits were not applied: the user is told, as for a refused reply
                MessageBox.Show("Server error: " + ex.Message);
            }
        }

        /// <summary>
        /// The alarm rows of a group, through its sub-groups.
        /// </summary>
        private static IEnumerable<AlarmListViewItem> ItemsOf(object groupOrItem)
        {
            // This recurses through nested groups. For example, a sensorChannel group holding two
            // alarmType sub-groups of 2 and 3 rows yields 5 rows. Anything that is not a group is
            // cast to a row, and the cast throws for other types.
            CollectionViewGroup group = groupOrItem as CollectionViewGroup;
            return group == null ? new[] { (AlarmListViewItem)groupOrItem } : group.Items.SelectMany(ItemsOf);
        }

        /// <summary>
        /// In a group header the checkbox's DataContext is the group, so ticking it marks every row
        /// in that group and its sub-groups as reviewed. In a row template it marks only that row.
        /// </summary>
        private void ReviewAll_Checked(object sender, RoutedEventArgs e)
        {

            //loop thru all visible
            foreach (AlarmListViewItem item in ItemsOf((sender as CheckBox).DataContext))
            {
                item.reviewed = true;
            }
           

        }
        /// <summary>
        /// This works like ReviewAll_Checked but sets the delete flag.
        /// </summary>
        private void DeleteAll_Check_Checked(object sender, RoutedEventArgs e)
        {

            //loop thru all visible
            foreach (AlarmListViewItem item in ItemsOf((sender as CheckBox).DataContext))
            {
                item.delete = true;
            }
        }


        /// <summary>
        /// Unticking clears reviewed on the same rows that ticking would set.
        /// </summary>
        private void ReviewAll_Check_Unchecked(object sender, RoutedEventArgs e)
        {

            //loop thru all visible
            foreach (AlarmListViewItem item in ItemsOf((sender as CheckBox).DataContext))
            {
                item.reviewed = false;
            }
        }
        /// <summary>
        /// Unticking clears delete on the same set of rows.
        /// </summary>
        private void DeleteAll_Check_Unchecked(object sender,RoutedEventArgs e)
        {
            //loop thru all visible
            foreach (AlarmListViewItem item in ItemsOf((sender as CheckBox).DataContext))
            {
                item.delete = false;
            }
        }
        /// <summary>
        /// IsChecked.Value throws if the checkbox is in its indeterminate (null) state.
        /// </summary>
        private void checkTemplate_Checked(object sender, RoutedEventArgs e)
        {
            ((sender as FrameworkElement).DataContext as AlarmListViewItem).reviewed = ((sender as CheckBox) as CheckBox).IsChecked.Value;

        }
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing does not send any pending flags; only the submit buttons send them.
            this.Close();
        }
    }
}
