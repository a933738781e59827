/*
 * Holds the serializable alarm-notification settings, nested as device, then contact, then sensor,
 * then channel, plus one alarm edit item. Change tracking lives on each contact: it flattens all
 * its settings into one string and compares that string with the snapshot taken by ChangeAccepted.
 * The device is changed when any of its contacts is, and accepting the device accepts every
 * contact.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TViewService
{
    /// <summary>
    /// The contacts of one device that alarm e-mails go to.
    /// </summary>
    [Serializable]
    public class TViewTV2DeviceNotification
    {
        public string serialNumber;
        public List<TV2ContactNotificationSettings> contactList;

        /// <summary>
        /// A new device has an empty serial number and no contacts.
        /// </summary>
        public TViewTV2DeviceNotification()
        {
            serialNumber = "";
            contactList = new List<TV2ContactNotificationSettings>();
        }

        public bool HasChanged()
        {
            // With no contacts, Any gives false, so an empty device never reads as changed.
            return contactList.Any(c => c.HasChanged());
        }

        public void ChangeAccepted()
        {
            contactList.ForEach(c => c.ChangeAccepted());
        }
    }

    [Serializable]
    public class TV2ContactNotificationSettings
    {
        public string contactSerialNumber;
        public string ContactName { get; set; }
        public string ContactPhone { get; set; }
        public string ContactEmail { get; set; }
        public NotificationMode NotificationModeSetting { get; set; }
        public bool ACOn { get; set; }
        public bool ACOff { get; set; }
        public bool Review { get; set; }
        public List<SensorNotificationSettings> sensorNofificationList;
        /// <summary>
        /// Stays null until ChangeAccepted runs, and State never returns null, so a contact reads
        /// as changed until its first acceptance.
        /// </summary>
        private string acceptedState;

        public TV2ContactNotificationSettings(long ticks)
        {
            // The serial is the decimal text of the ticks value. State leaves it out, so editing
            // it is not seen as a change.
            contactSerialNumber = ticks.ToString();
            sensorNofificationList = new List<SensorNotificationSettings>();
        }

        // every setting in one string, so that a change anywhere in the contact is seen
        private string State()
        {
            // Contact fields are joined with '|', sensors with ';', and each sensor's fields and
            // channels with ','. Toggling one channel's AlarmHighStop therefore changes the string
            // and makes HasChanged true.
            return string.Join("|", ContactName, ContactPhone, ContactEmail, NotificationModeSetting, ACOn, ACOff, Review,
                string.Join(";", sensorNofificationList.Select(s => string.Join(",", s.PortNum, s.SerialNumber, s.SensorName, s.SensorDisconnect,
                    string.Join(",", s.channelNofificationList.Select(c => string.Join(",", c.channelType, c.AlertLow, c.AlertHigh,
                        c.AlarmLowStart, c.AlarmHighStart, c.AlarmLowStop, c.AlarmHighStop)))))));
        }

        public bool HasChanged()
        {
            return State() != acceptedState;
        }

        public void ChangeAccepted()
        {
            acceptedState = State();
        }
    }

    [Serializable]
    public class SensorNotificationSettings
    {
        public int PortNum { get; set; }
        public string SerialNumber { get; set; }
        public string SensorName { get; set; }
        public bool SensorDisconnect { get; set; }
        /// <summary>
        /// Starts empty rather than null, so State can enumerate it for a sensor with no channels.
        /// </summary>
        public List<ChannelNotificationSettings> channelNofificationList = new List<ChannelNotificationSettings>();
    }

    [Serializable]
    public class ChannelNotificationSettings
    {
        public TViewDeviceChannelType channelType { get; set; }
        public bool AlertLow { get; set; }
        public bool AlertHigh { get; set; }
        public bool AlarmLowStart { get; set; }
        public bool AlarmHighStart { get; set; }
        public bool AlarmLowStop { get; set; }
        public bool AlarmHighStop { get; set; }
    }

    /// <summary>
    /// One alarm to acknowledge or delete (TViewEditDeviceAlarms).
    /// </summary>
    [Serializable]
    public class AlarmEditItem
    {
        public string deviceSerial;
        public string sensorSerial;
        public int channelNum;
        public string alarmID;
        public bool acknowledge;
        public bool delete;
        public DateTime ackTime;
    }
}
