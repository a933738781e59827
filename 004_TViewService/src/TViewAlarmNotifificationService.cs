/*
 * Sends alarm e-mails without making the caller wait: NotifyAlarm queues SendNotifications on the
 * thread pool. SendNotifications finds the device's notification entry and skips contacts that are
 * off, have no address, or whose flags reject the event. Each remaining contact gets a separate
 * message through a new SmtpClient built from the current SMTP configuration. Wanted maps the
 * alarm type to one flag. For sensor and channel alarms it reaches the contact's sensor settings
 * by serial and the channel settings by channel number. Failures only ever show up in the log.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Threading;

namespace TViewService
{
    /// <summary>
    /// E-mails an alarm to each contact of its device whose mode and flags ask for it, through the
    /// SMTP settings of the configuration. Sends in the background and never throws.
    /// </summary>
    public class TViewAlarmNotifificationService
    {
        private static readonly object _Locker = new object();
        private static TViewAlarmNotifificationService _instance;
        public static TViewAlarmNotifificationService Instance
        {
            get
            {
                lock (_Locker)
                {
                    if (_instance == null)
                        _instance = new TViewAlarmNotifificationService();
                    return _instance;
                }
            }
        }

        /// <summary>endsHighAlarm: the alarm that an end event ends is a high one.</summary>
        public void NotifyAlarm(TViewDBDeviceAlarmInstance alarm, bool endsHighAlarm = false)
        {
            // Returns at once; the outcome of sending is visible only in the log.
            ThreadPool.QueueUserWorkItem(state => SendNotifications(alarm, endsHighAlarm));
        }

        internal void SendNotifications(TViewDBDeviceAlarmInstance alarm, bool endsHighAlarm = false)
        {
            try
            {
                // A device with no notification entry has no contacts, so nothing is sent.
                TViewTV2DeviceNotification entry = TViewDeviceNotificationDatabase.Instance.GetEntryBySerial(alarm.deviceSerial);
                if (entry == null)
                    return;
                SMTPEmailConfig config = TViewServerConfigurationSys.Instance.SMTPEmailConfig;
                // Loops over a copy of the contact list taken when the loop starts.
                foreach (TV2ContactNotificationSettings contact in entry.contactList.ToList())
                {
                    if (contact.NotificationModeSetting == NotificationMode.Off || string.IsNullOrEmpty(contact.ContactEmail) || !Wanted(contact, alarm, endsHighAlarm))
                        continue;
                    // Each contact has its own try, so one failed send is logged and the remaining
                    // contacts still get their mail.
                    try
                    {
                        using (SmtpClient client = new SmtpClient(config.Host, config.Port) { EnableSsl = config.EnableSsl })
                        using (MailMessage mail = new MailMessage(config.FromAddress, contact.ContactEmail,
                            "TView: " + AlarmTypeShortName.ToFriendlyString(alarm.alarmType), alarm.ToString()))
                        {
                            // Credentials are set only when a user name is configured; otherwise
                            // the server is contacted without a login.
                            if (!string.IsNullOrEmpty(config.UserName))
                                client.Credentials = new NetworkCredential(config.UserName, config.Password);
                            client.Send(mail);
                        }
                        // Logged under session 0, the service's own session, which the activity
                        // log request leaves out.
                        LogService.Instance.LogEvent(0, "Alarm e-mailed to {0}: {1}", contact.ContactEmail, alarm.ToString());
                    }
                    catch (Exception ex)
                    {
                        LogService.Instance.LogEvent(0, "Alarm e-mail to {0} failed: {1}", contact.ContactEmail, ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                LogService.Instance.LogEvent(0, "Alarm notification failed: {0}", ex.Message);
            }
        }

        // the contact's flag for the event; a starting alarm is high when its sample reached the high
        // level, an ending one as the caller says
        private static bool Wanted(TV2ContactNotificationSettings contact, TViewDBDeviceAlarmInstance alarm, bool endsHighAlarm)
        {
            // Power and review events read a flag on the contact itself; every other type needs
            // the contact's settings for the alarm's sensor.
            switch (alarm.alarmType)
            {
                case AlarmType.ACOn:
                    return contact.ACOn;
                case AlarmType.ACOff:
                    return contact.ACOff;
                case AlarmType.LastReview:
                    return contact.Review;
            }
            TViewDBSensorAlarmInstance sensorAlarm = alarm as TViewDBSensorAlarmInstance;
            SensorNotificationSettings sensor = sensorAlarm == null ? null
                : contact.sensorNofificationList.FirstOrDefault(s => s.SerialNumber == sensorAlarm.sensorSerial);
            // Not sent when the alarm is not a sensor alarm or when the contact has no settings
            // for its sensor.
            if (sensor == null)
                return false;
            if (alarm.alarmType == AlarmType.SensorDisconnect)
                return sensor.SensorDisconnect;
            TViewDBChannelAlarmInstance channelAlarm = alarm as TViewDBChannelAlarmInstance;
            // Channel settings are indexed by channel number, so channel 2 reads the third entry;
            // a number past the end of the list means no mail.
            if (channelAlarm == null || channelAlarm.channelNumber >= sensor.channelNofificationList.Count)
                return false;
            ChannelNotificationSettings channel = sensor.channelNofificationList[channelAlarm.channelNumber];
            // Example: sample 31 with maxAlarm 30 makes high true and picks AlarmHighStart, while
            // sample 29 picks AlarmLowStart.
            bool high = channelAlarm.sample >= channelAlarm.maxAlarm;
            switch (alarm.alarmType)
            {
                case AlarmType.AlertLow:
                    return channel.AlertLow;
                case AlarmType.AlertHigh:
                    return channel.AlertHigh;
                case AlarmType.AlarmStart0:
                case AlarmType.AlarmStart1:
                    return high ? channel.AlarmHighStart : channel.AlarmLowStart;
                case AlarmType.AlarmEnd0:
                case AlarmType.AlarmEnd1:
                case AlarmType.UserEndedAlarm:
                    // An end event's level is not read from the alarm, so the caller's
                    // endsHighAlarm chooses between the high and low stop flags.
                    return endsHighAlarm ? channel.AlarmHighStop : channel.AlarmLowStop;
            }
            // Any other alarm type is not sent.
            return false;
        }
    }
}
