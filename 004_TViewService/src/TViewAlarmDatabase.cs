/*
 * Keeps all alarms in memory as a tree. Each device holds its own alarms and its sensors, each
 * sensor holds its own alarms and its channels, and each channel holds an alarm list. The tree is
 * loaded once from the alarm database file when the singleton is first used. Every change rewrites
 * the whole tree through TViewDatabaseFile while the lock is held. AddAlarms files each alarm at
 * the deepest level its type reaches and creates missing nodes on the way. UpdateAlarmLists looks
 * for an alarm ID in the channel list, then the sensor list, then the device list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TViewService
{
    /// <summary>
    /// The alarms of every device (Alarms.sdb), kept as device, sensor and channel lists.
    /// </summary>
    public class TViewAlarmDatabase
    {
        /// <summary>
        /// The same lock guards creating the singleton and every read or change of the device list,
        /// so calls from different threads run one at a time.
        /// </summary>
        private static readonly object _Locker = new object();
        private static TViewAlarmDatabase _instance;
        public static TViewAlarmDatabase Instance
        {
            get
            {
                lock (_Locker)
                {
                    if (_instance == null)
                        _instance = new TViewAlarmDatabase();
                    return _instance;
                }
            }
        }

        private readonly List<TViewDBDeviceAlarmList> devices;
        private string FileName { get { return TViewServerConfigurationSys.Instance.Data.alarmDBName; } }

        private TViewAlarmDatabase()
        {
            // Load returns an empty list when the file is missing or cannot be read, so devices is
            // never null.
            devices = TViewDatabaseFile.Load<List<TViewDBDeviceAlarmList>>(FileName);
        }

        public void AddAlarm(TViewDBChannelAlarmInstance alarm)
        {
            // A single alarm takes the same path as a batch and causes one save.
            AddAlarms(new List<TViewDataElement> { alarm });
        }

        public void AddAlarms(List<TViewDataElement> alarms)
        {
            lock (_Locker)
            {
                // OfType silently skips elements that are not device alarms. An alarm that is not
                // a sensor alarm stops at the device list, and a sensor alarm that is not a
                // channel alarm stops at the sensor list.
                foreach (TViewDBDeviceAlarmInstance alarm in alarms.OfType<TViewDBDeviceAlarmInstance>())
                {
                    TViewDBDeviceAlarmList device = devices.FirstOrDefault(d => d.deviceSerial == alarm.deviceSerial);
                    if (device == null)
                        devices.Add(device = new TViewDBDeviceAlarmList { deviceSerial = alarm.deviceSerial });
                    // The stored name follows the latest alarm, so a renamed device shows its new
                    // name once its next alarm arrives.
                    device.deviceName = alarm.deviceName;
                    TViewDBSensorAlarmInstance sensorAlarm = alarm as TViewDBSensorAlarmInstance;
                    if (sensorAlarm == null)
                    {
                        device.deviceAlarmList.Add(alarm);
                        continue;
                    }
                    TViewDBSensorList sensor = device.sensorList.FirstOrDefault(s => s.sensorSerial == sensorAlarm.sensorSerial);
                    if (sensor == null)
                        device.sensorList.Add(sensor = new TViewDBSensorList { sensorSerial = sensorAlarm.sensorSerial });
                    sensor.sensorName = sensorAlarm.sensorName;
                    TViewDBChannelAlarmInstance channelAlarm = alarm as TViewDBChannelAlarmInstance;
                    if (channelAlarm == null)
                    {
                        sensor.sensorAlarmList.Add(sensorAlarm);
                        continue;
                    }
                    TViewDBChannelList channel = sensor.channelList.FirstOrDefault(c => c.channelNum == channelAlarm.channelNumber);
                    if (channel == null)
                        sensor.channelList.Add(channel = new TViewDBChannelList { channelNum = channelAlarm.channelNumber, channelType = channelAlarm.channelType });
                    channel.alarmList.Add(channelAlarm);
                }
                // One save covers the whole batch and runs even when no element was a device
                // alarm.
                TViewDatabaseFile.Save(FileName, devices);
            }
        }

        public TViewDBDeviceAlarmList GetDevice(string serial)
        {
            // Returns the stored node itself, not a copy.
            lock (_Locker)
                return devices.FirstOrDefault(d => d.deviceSerial == serial);
        }

        /// <summary>
        /// Acknowledges or deletes each alarm named by an edit; throws when one is not found.
        /// </summary>
        public void UpdateAlarmLists(List<AlarmEditItem> edits)
        {
            lock (_Locker)
            {
                foreach (AlarmEditItem edit in edits)
                {
                    // First throws InvalidOperationException for an unknown device serial, while
                    // an unknown alarm throws KeyNotFoundException below. In both cases the Save
                    // after the loop is skipped.
                    TViewDBDeviceAlarmList device = devices.First(d => d.deviceSerial == edit.deviceSerial);
                    TViewDBSensorList sensor = device.sensorList.FirstOrDefault(s => s.sensorSerial == edit.sensorSerial);
                    TViewDBChannelList channel = sensor == null ? null : sensor.channelList.FirstOrDefault(c => c.channelNum == edit.channelNum);
                    // Lists are tried in the order channel, sensor, device, and the first list
                    // holding the ID takes the edit, so an alarm is edited at one level only.
                    // Example: an edit for a channel the sensor lacks goes on to the sensor list,
                    // then the device list.
                    if (!(channel != null && Edit(channel.alarmList, edit)) && !(sensor != null && Edit(sensor.sensorAlarmList, edit))
                        && !Edit(device.deviceAlarmList, edit))
                        throw new KeyNotFoundException("Alarm not found: " + edit.alarmID);
                }
                TViewDatabaseFile.Save(FileName, devices);
            }
        }

        /// <summary>
        /// A delete removes only the first alarm with the ID. Otherwise the acknowledged flag and
        /// time are copied from the edit, even when acknowledge is false.
        /// </summary>
        private static bool Edit<T>(List<T> alarms, AlarmEditItem edit) where T : TViewDBAlarm
        {
            T alarm = alarms.FirstOrDefault(a => a.uniqueID == edit.alarmID);
            if (alarm == null)
                return false;
            if (edit.delete)
                alarms.Remove(alarm);
            else
            {
                alarm.acknowledged = edit.acknowledge;
                alarm.acknowledgedTime = edit.ackTime;
            }
            return true;
        }

        public void RemoveDeviceFromDB(string serial)
        {
            lock (_Locker)
            {
                // Saves only when at least one device was removed.
                if (devices.RemoveAll(d => d.deviceSerial == serial) > 0)
                    TViewDatabaseFile.Save(FileName, devices);
            }
        }
    }
}
