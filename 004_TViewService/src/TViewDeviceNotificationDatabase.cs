/*
 * Keeps one notification entry per device serial, each with a list of contacts. The entries are
 * loaded once through TViewDatabaseFile and saved whole after every change. All reads and changes
 * run under the lock. The change methods return whether anything was stored, and contacts within
 * an entry are keyed by contactSerialNumber.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TViewService
{
    /// <summary>
    /// The notification contacts of every device (Notifications.sdb).
    /// </summary>
    public class TViewDeviceNotificationDatabase
    {
        /// <summary>
        /// GetEntryBySerial takes this lock again inside the other methods; Monitor locks are
        /// reentrant, so the nested lock does not block.
        /// </summary>
        private static readonly object _Locker = new object();
        private static TViewDeviceNotificationDatabase _instance;
        public static TViewDeviceNotificationDatabase Instance
        {
            get
            {
                lock (_Locker)
                {
                    if (_instance == null)
                        _instance = new TViewDeviceNotificationDatabase();
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Never null, because Load returns an empty list when the file is missing or cannot be
        /// read.
        /// </summary>
        private readonly List<TViewTV2DeviceNotification> entries;
        private string FileName { get { return TViewServerConfigurationSys.Instance.Data.notificationsDBName; } }

        private TViewDeviceNotificationDatabase()
        {
            entries = TViewDatabaseFile.Load<List<TViewTV2DeviceNotification>>(FileName);
        }

        /// <summary>
        /// Called only while the lock is held.
        /// </summary>
        private void Save()
        {
            TViewDatabaseFile.Save(FileName, entries);
        }

        public void RegisterDevice(TViewDBDeviceInfo device)
        {
            lock (_Locker)
            {
                // Registering a serial that is already known keeps its existing contacts and skips
                // the save.
                if (GetEntryBySerial(device.SerialNumber) == null)
                {
                    entries.Add(new TViewTV2DeviceNotification { serialNumber = device.SerialNumber });
                    Save();
                }
            }
        }

        public TViewTV2DeviceNotification GetEntryBySerial(string serial)
        {
            lock (_Locker)
                return entries.FirstOrDefault(e => e.serialNumber == serial);
        }

        public bool UpdateDeviceNotification(TViewTV2DeviceNotification notification)
        {
            lock (_Locker)
            {
                if (notification == null)
                    return false;
                // Replaces any entry with the same serial or adds a new one, so this call also
                // serves as an insert.
                entries.RemoveAll(e => e.serialNumber == notification.serialNumber);
                entries.Add(notification);
                Save();
                return true;
            }
        }

        public bool AddContact(string deviceSerial, TV2ContactNotificationSettings contact)
        {
            lock (_Locker)
            {
                TViewTV2DeviceNotification entry = GetEntryBySerial(deviceSerial);
                // Refused when the device is unknown, the contact is null, or a contact with the
                // same contactSerialNumber already exists.
                if (entry == null || contact == null || entry.contactList.Any(c => c.contactSerialNumber == contact.contactSerialNumber))
                    return false;
                entry.contactList.Add(contact);
                Save();
                return true;
            }
        }

        public bool EditContact(string deviceSerial, TV2ContactNotificationSettings contact)
        {
            lock (_Locker)
            {
                TViewTV2DeviceNotification entry = GetEntryBySerial(deviceSerial);
                // -1 stands for an unknown device, a null contact or a contact that was not found,
                // so one check covers all three cases.
                int index = entry == null || contact == null ? -1 : entry.contactList.FindIndex(c => c.contactSerialNumber == contact.contactSerialNumber);
                if (index < 0)
                    return false;
                // The whole contact object is replaced in place, so the list order is kept.
                entry.contactList[index] = contact;
                Save();
                return true;
            }
        }

        public bool DeleteContact(string deviceSerial, string contactSerial)
        {
            lock (_Locker)
            {
                TViewTV2DeviceNotification entry = GetEntryBySerial(deviceSerial);
                // Removes every contact with that serial and returns false without saving when
                // none matched.
                if (entry == null || entry.contactList.RemoveAll(c => c.contactSerialNumber == contactSerial) == 0)
                    return false;
                Save();
                return true;
            }
        }

        public void RemoveDeviceFromList(string serial)
        {
            lock (_Locker)
            {
                if (entries.RemoveAll(e => e.serialNumber == serial) > 0)
                    Save();
            }
        }
    }
}
