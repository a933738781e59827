/*
 * Holds one device's notification contacts for an editing window and steps through them one at a
 * time as Settings. Initialize(name) picks the device from devices by its "location : serial"
 * text, asks the service for its stored notifications, and falls back to an empty set for that
 * serial. It then shows the first contact or prepares a blank one with an entry per sensor and
 * channel. The navigation, delete, confirm and cancel methods work on contactList by the position
 * of the current Settings. The property-state methods at the end tell a property grid, by property
 * name, what is read-only or visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using ActiproSoftware.Windows;
using TViewService;

namespace TViewClient_A
{
    class NotificationConfigurationViewModel : INotifyPropertyChanged, IDynamicPropertyStateProvider
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public TViewDBDeviceInfo device;
        /// <summary>
        /// Must be set, as Initialize(name) does, before the contact navigation methods are called,
        /// since they read its contactList.
        /// </summary>
        public TViewTV2DeviceNotification deviceNotifications;

        public string deviceName { get; set; }
        private TV2ContactNotificationSettings _settings;
        [Category("Settings"),
         Description("Test Settings object"),
         DisplayName("test settings")]
        public TV2ContactNotificationSettings Settings
        {
            get { return _settings; }
            // Raises PropertyChanged twice, with the name and then with null for all properties.
            set { _settings = value; NotifyPropertyChanged("Settings"); OnPropertyChanged(null); }
        }

        public NotificationConfigurationViewModel()
        {

        }

        /// <summary>The devices that the window's device list offers.</summary>
        public List<TViewDBDeviceInfo> devices = new List<TViewDBDeviceInfo>();

        /// <summary>
        /// Switches to the device named "location : serial" and loads its contacts from the service.
        /// </summary>
        public void Initialize(string name)
        {
            // First throws InvalidOperationException when no device's "location : serial" text
            // equals name.
            device = devices.First(d => d.Location + " : " + d.SerialNumber == name);
            TViewDeviceNotificationsResponse response = TViewServerCommHandler.Instance.SendRecieve(
                new TViewGetDeviceNotification { deviceSerial = device.SerialNumber }) as TViewDeviceNotificationsResponse;
            // A missing reply, a reply of another type (the as cast gives null) or a null
            // Notifications all yield a fresh set for this serial, so deviceNotifications is never
            // null afterwards.
            deviceNotifications = response?.Notifications ?? new TViewTV2DeviceNotification { serialNumber = device.SerialNumber };
            Initialize();
            // the grid shows the new device's contact
            NotifyPropertyChanged("Settings");
        }

        public void Initialize()
        {
            deviceName = device.Location + " : " + device.SerialNumber;
            // _settings is written directly, so this overload raises no PropertyChanged. A blank
            // contact made here is not added to contactList until ConfirmAdd.
            if(deviceNotifications != null && deviceNotifications.contactList.Count > 0)
            {
                _settings = deviceNotifications.contactList.First();
            }
            else
            {
                // Retags a loaded set with the current device's serial when the two differ.
                if (deviceNotifications != null && !deviceNotifications.serialNumber.Equals(device.SerialNumber))
                    deviceNotifications.serialNumber = device.SerialNumber;
                // Seeded with the current tick count, as in AddNewContact; sensor and channel
                // entries follow the device's current sensors.
                _settings = new TV2ContactNotificationSettings(DateTime.Now.Ticks);
                _settings.ContactName = "Enter Name";
                foreach (var item in device.Sensors)
                {
                    var sensorName = item.SensorName;

                    var sensorSettings = new SensorNotificationSettings()
                    {
                        PortNum = item.PortNumber,
                        SerialNumber = item.SerialNumber,
                        SensorName = sensorName
                    };

                    foreach (var channel in item.Channels)
                    {
                        sensorSettings.channelNofificationList.Add(new ChannelNotificationSettings { channelType = channel.ChannelType });
                    }

                    _settings.sensorNofificationList.Add(sensorSettings);
                }
            }
        }

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public void AddNewContact()
        {
            // Goes through the Settings setter, so the grid is notified before the sensor entries
            // are added; the contact is not in contactList until ConfirmAdd.
            Settings = new TV2ContactNotificationSettings(DateTime.Now.Ticks);
            Settings.ContactName = "Enter Name";
            foreach (var item in device.Sensors)
            {
                var sensorName = item.SensorName;

                var sensorSettings = new SensorNotificationSettings()
                {
                    PortNum = item.PortNumber,
                    SerialNumber = item.SerialNumber,
                    SensorName = sensorName
                };

                foreach (var channel in item.Channels)
                {
                    sensorSettings.channelNofificationList.Add(new ChannelNotificationSettings { channelType = channel.ChannelType });
                }

                Settings.sensorNofificationList.Add(sensorSettings);
            }
        }

        public void NextContact()
        {
            // Example: with contacts A, B, C and B shown, the index is 1, so C is shown; with C
            // shown, index 2 plus 1 equals the count, so A is shown.
            var index = deviceNotifications.contactList.IndexOf(_settings);

            // Wraps from the last contact to the first. If the current contact is not in the list,
            // IndexOf gives -1 and the first contact is shown; with no stored contact it stays.
            if (deviceNotifications.contactList.Count == index + 1)
                Settings = deviceNotifications.contactList.FirstOrDefault() ?? _settings;
            else
                Settings = deviceNotifications.contactList.ElementAt(index + 1);
        }

        public void PreviousContact()
        {
            var index = deviceNotifications.contactList.IndexOf(_settings);
            // Wraps from the first contact, or from one not in the list, to the last; with no stored
            // contact it stays.
            if (index <= 0)
                Settings = deviceNotifications.contactList.LastOrDefault() ?? _settings;
            else
                Settings = deviceNotifications.contactList.ElementAt(index - 1);
        }

        public void DeleteContact()
        {
            // The index is read before removal, so index - 1 names the contact just before the
            // deleted one; e.g. deleting C from A, B, C shows B.
            var index = deviceNotifications.contactList.IndexOf(_settings);

            deviceNotifications.contactList.Remove(_settings);
            // After removal the previous contact is shown. Deleting the first one, or one not in the
            // list, leaves a blank contact with no sensor entries, unlike AddNewContact.
            if (index <= 0)
                Settings = new TV2ContactNotificationSettings(DateTime.Now.Ticks);
            else
                Settings = deviceNotifications.contactList.ElementAt(index - 1);
        }

        public void ConfirmAdd()
        {
            Settings.ChangeAccepted();

            // Contacts match by contactSerialNumber. A match leaves contactList unchanged; only an
            // unmatched Settings is appended.
            var existContact = deviceNotifications.contactList.Where(set => set.contactSerialNumber == Settings.contactSerialNumber).FirstOrDefault();
            if (existContact != null)
            {
                var insertItem = Settings;
            }
            else
            {
                deviceNotifications.contactList.Add(Settings);
            }
        }

        public void CancelAdd()
        {
            // With no stored contacts a fresh blank contact is built; otherwise the first stored
            // contact replaces the one being added.
            if (deviceNotifications.contactList.Count == 0)
            {
                AddNewContact();
                return;
            }

            Settings = deviceNotifications.contactList.First();
        }

        /// <summary>
        /// No property offers standard values, and GetPropertyStandardValues returns null to match.
        /// </summary>
        public bool GetPropertyHasStandardValues(string propertyName)
        {
            return false;
        }

        public bool GetPropertyReadOnly(string propertyName)
        {
            // Every name, listed or not, falls through to default, so all properties are
            // read-only.
            switch (propertyName)
            {
                case "PortNum":
                case "SampleRate":
                case "SerialNum":
                case "NumSamples":
                case "StartTime":
                case "EndTime":
                case "SensorName":
                default:
                    return true;
            }
        }

        public IEnumerable<object> GetPropertyStandardValues(string propertyName)
        {
            return null;
        }

        public bool GetPropertyVisibility(string propertyName)
        {
            // PortNum, SampleRate and SerialNum are hidden; every other name is visible.
            switch (propertyName)
            {
                case "PortNum":
                case "SampleRate":
                case "SerialNum":
                    return false;
                case "SensorName":
                case "StartTime":
                case "EndTime":
                case "NumSamples":
                default:
                    return true;
            }
        }
    }
}
