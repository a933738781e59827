/*
 * Builds the alarm list for one device. LoadAlarmList sends a TViewGetDeviceAlarms request through
 * the shared comm handler. It flattens the device, sensor and channel alarms in the reply into
 * AlarmListViewItem rows. It then replaces AlarmList with a copy sorted by alarm time, which
 * raises PropertyChanged so bound views rebind to the new collection. DeviceDictionary,
 * currentDevice and the filter object are held here for the view, and nothing in this class reads
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Collections.ObjectModel;
using DataGridExtensions;
using System.Runtime.CompilerServices;
using TViewService;

namespace TViewClient_A
{
    class AlarmListViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Adding items to this field raises only collection-change events. Only assigning through
        /// the AlarmList setter raises a property change.
        /// </summary>
        public ObservableCollection<AlarmListViewItem> _alarmList;
        public Dictionary<string, string> _deviceDictionary;
        public KeyValuePair<string, string> currentDevice { get; set; }
        public ObservableCollection<AlarmListViewItem> AlarmList
        {
            get
            {
                return this._alarmList;
            }
            set
            {
                // The comparison is by reference, so assigning the same collection again does
                // nothing. A new collection raises PropertyChanged for "AlarmList" twice, once
                // through each helper.
                if (_alarmList != value)
                {
                    _alarmList = value;
                    NotifyPropertyChanged("AlarmList");
                    OnPropertyChanged("AlarmList");
                }
            }
        }

        public Dictionary<string, string> DeviceDictionary
        {
            get
            {
                return this._deviceDictionary;
            }
            set
            {
                _deviceDictionary = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Typed as object so the view can bind any filter value. It is created once for each view
        /// model.
        /// </summary>
        public object AlarmTypeTextWithPrefilterFilter { get; set; } = new MultipleChoiceContentFilter(new List<string>(), null);

        public AlarmListViewModel()
        {
            _alarmList = new ObservableCollection<AlarmListViewItem>();
            DeviceDictionary = new Dictionary<string, string>();
        }

        /// <summary>
        /// Rows are appended to whatever AlarmList already holds. Rows from an earlier call
        /// therefore remain in the sorted result.
        /// </summary>
        public void LoadAlarmList(string deviceSerial)
        {

            TViewGetDeviceAlarms alarmsRequest = new TViewGetDeviceAlarms();
            alarmsRequest.SerialNumber = deviceSerial;

            TViewServerResponse alarmsGetResponse = TViewServerCommHandler.Instance.SendRecieve(alarmsRequest);

            // This is an exact type test, so any other reply leaves AlarmList untouched and raises
            // no event.
            if (alarmsGetResponse.GetType() == typeof(TViewDeviceAlarms))
            {
                foreach(TViewDBDeviceAlarmInstance deviceAlarm in ((TViewDeviceAlarms)alarmsGetResponse).deviceAlarms.deviceAlarmList)
                {
                    // Device-level rows set no port, reading or setting, so those cells keep the
                    // constructor's "".
                    AlarmListViewItem newItem = new AlarmListViewItem()
                    {
                        alarmTime = deviceAlarm.alarmTime,
                        alarmType = AlarmTypeShortName.ToFriendlyString(deviceAlarm.alarmType),
                        reviewed = deviceAlarm.acknowledged,
                        sensorChannel = "Device Alarm"

                    };
                    AlarmList.Add(newItem);
                }


                foreach (TViewDBSensorList sensorList in ((TViewDeviceAlarms)alarmsGetResponse).deviceAlarms.sensorList)
                {
                    foreach (TViewDBSensorAlarmInstance sensorAlarm in sensorList.sensorAlarmList)
                    {
                        AlarmListViewItem newItem = new AlarmListViewItem()
                        {
                            alarmTime = sensorAlarm.alarmTime,
                            alarmType = AlarmTypeShortName.ToFriendlyString(sensorAlarm.alarmType),
                            reviewed = sensorAlarm.acknowledged,
                            sensorChannel = "Sensor Alarm: " + sensorAlarm.sensorName,
                            portNumber = sensorAlarm.portNumber.ToString(),
                        };

                        // A sensor with no name is shown by its serial alone, without the "Sensor
                        // Alarm: " prefix.
                        if (string.IsNullOrEmpty(sensorAlarm.sensorName))
                        {
                            newItem.sensorChannel = sensorAlarm.sensorSerial;
                        }

                        AlarmList.Add(newItem);
                    }

                    foreach (TViewDBChannelList channelList in sensorList.channelList)
                    {
                        foreach (TViewDBChannelAlarmInstance channelAlarm in channelList.alarmList)
                        {
                            // A channel row is labelled "sensorName:channelType", and its reading
                            // is pre-formatted by the alarm instance.
                            AlarmListViewItem newItem = new AlarmListViewItem()
                            {
                                alarmTime = channelAlarm.alarmTime,
                                alarmType = AlarmTypeShortName.ToFriendlyString(channelAlarm.alarmType),
                                reviewed = channelAlarm.acknowledged,
                                sensorChannel = channelAlarm.sensorName + ":" + channelAlarm.channelType.ToString(),
                                portNumber = channelAlarm.portNumber.ToString(),
                                reading = channelAlarm.FormattedReading()
                            };

                            // The threshold text is filled only for alarms that did not come from
                            // a download, and those rows otherwise keep "". A sample below
                            // minAlarm shows the min side. Any other sample shows the max side.
                            // For example, with min 5 and max 8, a sample of 3 gives " < " plus
                            // the min, and a sample of 5 gives " > " plus the max.
                            if (!channelAlarm.fromDownload)
                            {
                                if (channelAlarm.sample < channelAlarm.minAlarm)
                                {
                                    newItem.alarmSetting = " < " + channelAlarm.FormattedMinAlarm();
                                }
                                else
                                {
                                    newItem.alarmSetting = " > " + channelAlarm.FormattedMaxAlarm();
                                }
                            }
                            AlarmList.Add(newItem);
                        }
                    }
                }

                // LINQ orderby is a stable ascending sort. Rows with equal times keep their
                // insertion order: device rows first, then each sensor's own alarms followed by
                // its channel alarms.
                var orderByDate = from singleAlarm in AlarmList
                                  orderby singleAlarm.alarmTime
                                  select singleAlarm;

                var orderedList = orderByDate.ToList();
                // Going through the setter with a new instance is what notifies the view. The
                // unsorted collection is dropped.
                AlarmList = new ObservableCollection<AlarmListViewItem>(orderedList);

            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling member's name when no name is passed.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// With no argument the name is null, which WPF bindings read as "every property changed".
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

}
