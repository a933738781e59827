/*
 * Exercises the service's alarm and notification handling through the shared ServiceFixture. Each
 * test logs on, sends request objects with service.Send and checks the concrete type and fields of
 * the reply. Outgoing mail is pointed at an in-process SmtpSink, so notifications can be counted
 * per recipient. Alarms are either provoked by changing a simulated device's reading over HTTP, or
 * written straight into TViewAlarmDatabase and passed to TViewAlarmNotifificationService. Each
 * test uses its own device serials so its records stay apart from those of the others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using TViewService;
using Xunit;

namespace TViewService.Tests
{
    /// <summary>
    /// Tests in the "service" collection never run in parallel with one another. This matters
    /// because they change one service's SMTP settings, contacts and alarm store.
    /// </summary>
    [Collection("service")]
    public class AlarmTests
    {
        /// <summary>
        /// The running service that every test talks to. Its Send takes a request object and
        /// returns a reply object, so assertions check the reply's concrete type.
        /// </summary>
        private readonly ServiceFixture service;

        public AlarmTests(ServiceFixture service)
        {
            this.service = service;
        }

        /// <summary>
        /// Starts a local SMTP sink and repoints the service's outgoing mail settings at its port,
        /// asserting that the update succeeded. Later notifications from the service go to this
        /// sink until the settings change again.
        /// </summary>
        private SmtpSink UseSmtpSink(long session)
        {
            SmtpSink sink = new SmtpSink();
            Assert.IsType<TViewServerConfigUpdateSuccessful>(service.Send(new TViewServerConfigUpdateRequest { SessionId = session,
                parameters = new SMTPEmailConfig { Host = "127.0.0.1", Port = sink.Port, FromAddress = "tview@test" } }));
            return sink;
        }

        /// <summary>
        /// Builds a contact that watches sensor 00A1234 on port 1. With flags true it asks for
        /// AC-on, sensor-disconnect and the temperature channel's high alert, high alarm start and
        /// high alarm stop. With false every one of those is clear, so the mode alone decides
        /// nothing.
        /// </summary>
        private static TV2ContactNotificationSettings Contact(string email, NotificationMode mode, bool flags)
        {
            TV2ContactNotificationSettings contact = new TV2ContactNotificationSettings(DateTime.Now.Ticks) { ContactEmail = email, NotificationModeSetting = mode, ACOn = flags };
            SensorNotificationSettings sensor = new SensorNotificationSettings { PortNum = 1, SerialNumber = "00A1234", SensorDisconnect = flags };
            sensor.channelNofificationList.Add(new ChannelNotificationSettings { channelType = TViewDeviceChannelType.TEMPERATURE, AlertHigh = flags, AlarmHighStart = flags, AlarmHighStop = flags });
            contact.sensorNofificationList.Add(sensor);
            return contact;
        }

        /// <summary>
        /// Flattens the device's stored alarms to those of channel 0 on sensor 00A1234. A reply
        /// that is not TViewDeviceAlarms, such as TViewDeviceAlarmsDoNotExist before the first
        /// alarm, yields an empty list, so WaitFor polls keep retrying instead of throwing.
        /// </summary>
        private List<TViewDBChannelAlarmInstance> ChannelAlarms(long session, string serial)
        {
            TViewDeviceAlarms alarms = service.Send(new TViewGetDeviceAlarms { SessionId = session, SerialNumber = serial }) as TViewDeviceAlarms;
            return alarms == null ? new List<TViewDBChannelAlarmInstance>()
                : alarms.deviceAlarms.sensorList.Where(s => s.sensorSerial == "00A1234").SelectMany(s => s.channelList).Where(c => c.channelNum == 0).SelectMany(c => c.alarmList).ToList();
        }

        [Fact]
        public void HighReadingRaisesAlarmAndItsEndStoresAndMailsThem()
        {
            long session = service.Logon();
            int port = service.RegisterNewDevice(session, "TV2000999");
            // A freshly registered device has no alarm record yet, so the lookup answers
            // TViewDeviceAlarmsDoNotExist rather than an empty list.
            Assert.IsType<TViewDeviceAlarmsDoNotExist>(service.Send(new TViewGetDeviceAlarms { SessionId = session, SerialNumber = "TV2000999" }));
            SmtpSink sink = UseSmtpSink(session);
            // The add for the contact with flags must succeed. The second add, for a contact in
            // Off mode, is not checked, because only that contact's silence is asserted later.
            Assert.True(((TViewContactAdded)service.Send(new TViewAddNotificationContact { SessionId = session, deviceSerial = "TV2000999",
                contactSettings = Contact("on@test", NotificationMode.Default, true) })).response);
            service.Send(new TViewAddNotificationContact { SessionId = session, deviceSerial = "TV2000999", contactSettings = Contact("off@test", NotificationMode.Off, true) });

            // Waiting for Nominal first makes sure the channel starts out of alarm. That way the
            // start recorded later is caused by the value set next.
            ServiceFixture.WaitFor(() => ((TViewDeviceInfo)service.Send(new TViewGetActiveDevice { SessionId = session, SerialNumber = "TV2000999" }))
                .Info.Sensors[0].Channels[0].channelAlarmState == ChannelAlarmState.Nominal);
            // The simulated device's HTTP endpoint forces port 1 channel 0 to 75, above the
            // temperature channel's high alarm level. The stored AlarmStart0 must carry that same
            // sample.
            new WebClient().DownloadString("http://127.0.0.1:" + port + "/tv2?set&port=1&ch=0&value=75");
            ServiceFixture.WaitFor(() => ChannelAlarms(session, "TV2000999").Any(a => a.alarmType == AlarmType.AlarmStart0 && a.sample == 75));
            // Sending an empty value ends the forced reading. The test then waits until the end of
            // the alarm is stored as AlarmEnd0.
            new WebClient().DownloadString("http://127.0.0.1:" + port + "/tv2?set&port=1&ch=0&value=");
            ServiceFixture.WaitFor(() => ChannelAlarms(session, "TV2000999").Any(a => a.alarmType == AlarmType.AlarmEnd0));

            // the high alert, the alarm start and its end reach the contact whose high flags ask for them, none the one that is off
            ServiceFixture.WaitFor(() => sink.CountTo("on@test") >= 3);
            // The count alone could be met by other mails, so the end mail is found by its "Alarm
            // End" text.
            Assert.Contains(sink.Mails.ToList(), m => m.Key == "on@test" && m.Value.Contains("Alarm End"));
            Assert.Equal(0, sink.CountTo("off@test"));
        }

        [Fact]
        public void NotificationFollowsTheContactsModeAndFlags()
        {
            long session = service.Logon();
            SmtpSink sink = UseSmtpSink(session);
            // The entry is stored for a serial with no registered device. SendNotifications still
            // finds its contacts, because it is given that serial on each alarm instance.
            TViewTV2DeviceNotification entry = new TViewTV2DeviceNotification { serialNumber = "RULES" };
            entry.contactList.Add(Contact("yes@test", NotificationMode.All, true));
            entry.contactList.Add(Contact("no@test", NotificationMode.All, false));
            entry.contactList.Add(Contact("off@test", NotificationMode.Off, true));
            Assert.True(((TViewDeviceNotificationUpdated)service.Send(new TViewUpdateDeviceNotificationRequest { SessionId = session, newNotifications = entry })).response);

            // The counts are asserted right after these calls with no wait, so the mails must
            // already be in the sink when SendNotifications returns.
            TViewAlarmNotifificationService notify = TViewAlarmNotifificationService.Instance;
            // Of the seven alarms sent here, only three match what Contact sets for the contact
            // with flags: AC on, the disconnect of sensor 00A1234 and the high alarm start. AC off
            // has no flag, sensor OTHER has no settings, and the alert given for channel 1 must
            // not count either.
            notify.SendNotifications(new TViewDBDeviceAlarmInstance { deviceSerial = "RULES", alarmType = AlarmType.ACOn });
            notify.SendNotifications(new TViewDBDeviceAlarmInstance { deviceSerial = "RULES", alarmType = AlarmType.ACOff });
            notify.SendNotifications(new TViewDBSensorAlarmInstance { deviceSerial = "RULES", sensorSerial = "00A1234", alarmType = AlarmType.SensorDisconnect });
            notify.SendNotifications(new TViewDBSensorAlarmInstance { deviceSerial = "RULES", sensorSerial = "OTHER", alarmType = AlarmType.SensorDisconnect });
            // a start at the high level is a high alarm; at the low level a low one, whose flag is clear
            notify.SendNotifications(new TViewDBChannelAlarmInstance { deviceSerial = "RULES", sensorSerial = "00A1234", alarmType = AlarmType.AlarmStart0, sample = 70, maxAlarm = 60 });
            // With sample -50 at or below minAlarm -40, this start counts as a low alarm. No
            // contact asked for low alarms, so it sends nothing.
            notify.SendNotifications(new TViewDBChannelAlarmInstance { deviceSerial = "RULES", sensorSerial = "00A1234", alarmType = AlarmType.AlarmStart0, sample = -50, minAlarm = -40, maxAlarm = 60 });
            notify.SendNotifications(new TViewDBChannelAlarmInstance { deviceSerial = "RULES", sensorSerial = "00A1234", channelNumber = 1, alarmType = AlarmType.AlertHigh, sample = 70 });

            // Mode All with every flag clear still gets nothing, and Off gets nothing despite its
            // flags. So the mode and the flags must both allow a mail.
            Assert.Equal(3, sink.CountTo("yes@test"));
            Assert.Equal(0, sink.CountTo("no@test") + sink.CountTo("off@test"));
            // Mails[0] is the first mail since this test's sink started, so the assertion relies
            // on the sink keeping mails in arrival order with the AC-on mail first.
            Assert.Contains("fired an alarm caused by the AC being connected", sink.Mails[0].Value);
        }

        [Fact]
        public void AlarmsAreAcknowledgedAndDeleted()
        {
            long session = service.Logon();
            TViewDBChannelAlarmInstance channel = new TViewDBChannelAlarmInstance { deviceSerial = "EDIT", sensorSerial = "S1", channelNumber = 1, alarmType = AlarmType.AlarmStart1 };
            TViewDBSensorAlarmInstance sensor = new TViewDBSensorAlarmInstance { deviceSerial = "EDIT", sensorSerial = "S1", alarmType = AlarmType.SensorDisconnect };
            TViewDBDeviceAlarmInstance device = new TViewDBDeviceAlarmInstance { deviceSerial = "EDIT", alarmType = AlarmType.ACOff };
            // The alarms go straight into the store. Each uniqueID is read after AddAlarms, and
            // the edits name each alarm by that ID together with its device, sensor and channel.
            TViewAlarmDatabase.Instance.AddAlarms(new List<TViewDataElement> { channel, sensor, device });

            DateTime ackTime = new DateTime(2026, 1, 2, 3, 4, 5);
            // One request mixes an acknowledge of the channel alarm, a delete of the sensor alarm
            // and an acknowledge of the device alarm. edited.response reports on the batch as a
            // whole.
            TViewDeviceAlarmsEdited edited = Assert.IsType<TViewDeviceAlarmsEdited>(service.Send(new TViewEditDeviceAlarms { SessionId = session, edits = new List<AlarmEditItem> {
                new AlarmEditItem { deviceSerial = "EDIT", sensorSerial = "S1", channelNum = 1, alarmID = channel.uniqueID, acknowledge = true, ackTime = ackTime },
                new AlarmEditItem { deviceSerial = "EDIT", sensorSerial = "S1", alarmID = sensor.uniqueID, delete = true },
                new AlarmEditItem { deviceSerial = "EDIT", alarmID = device.uniqueID, acknowledge = true, ackTime = ackTime } } }));
            Assert.True(edited.response);

            // Reading the alarms back shows that ackTime is stored exactly as sent, the sensor's
            // alarm list is empty after the delete, and the device alarm kept its acknowledgement.
            TViewDBDeviceAlarmList stored = ((TViewDeviceAlarms)service.Send(new TViewGetDeviceAlarms { SessionId = session, SerialNumber = "EDIT" })).deviceAlarms;
            TViewDBChannelAlarmInstance acknowledged = stored.sensorList.Single().channelList.Single(c => c.channelNum == 1).alarmList.Single();
            Assert.True(acknowledged.acknowledged);
            Assert.Equal(ackTime, acknowledged.acknowledgedTime);
            Assert.Empty(stored.sensorList.Single().sensorAlarmList);
            Assert.True(stored.deviceAlarmList.Single().acknowledged);

            // An edit whose alarmID matches no stored alarm makes the response false rather than
            // being skipped.
            Assert.False(((TViewDeviceAlarmsEdited)service.Send(new TViewEditDeviceAlarms { SessionId = session, edits = new List<AlarmEditItem> {
                new AlarmEditItem { deviceSerial = "EDIT", alarmID = "missing", delete = true } } })).response);
        }

        [Fact]
        public void ContactsAreAddedEditedRemovedAndKept()
        {
            // RegisterDevice returns a session for the fixture's own device. Its notification
            // entry already exists before any contact is added, so Notifications is not null.
            long session = service.RegisterDevice();
            string serial = service.Device.Serial;
            Assert.NotNull(((TViewDeviceNotificationsResponse)service.Send(new TViewGetDeviceNotification { SessionId = session, deviceSerial = serial })).Notifications);
            TV2ContactNotificationSettings contact = Contact("first@test", NotificationMode.Default, false);
            Assert.True(((TViewContactAdded)service.Send(new TViewAddNotificationContact { SessionId = session, deviceSerial = serial, contactSettings = contact })).response);
            // Adding the same contact object a second time answers false.
            Assert.False(((TViewContactAdded)service.Send(new TViewAddNotificationContact { SessionId = session, deviceSerial = serial, contactSettings = contact })).response);
            contact.ContactName = "Edited";
            // The edit carries the same contactSerialNumber as the add, with only the name
            // changed.
            Assert.True(((TViewContactEdited)service.Send(new TViewEditNotificationContact { SessionId = session, deviceSerial = serial, contactSettings = contact })).response);

            List<TViewTV2DeviceNotification> saved;
            // Notifications.sdb in the data folder holds a BinaryFormatter-serialized list of
            // TViewTV2DeviceNotification. Reading it proves that the edited name was written to
            // disk and is not only held in memory.
            using (FileStream file = File.OpenRead(Path.Combine(service.DataFolder, "Notifications.sdb")))
                saved = (List<TViewTV2DeviceNotification>)new BinaryFormatter().Deserialize(file);
            Assert.Equal("Edited", saved.Single(n => n.serialNumber == serial).contactList.Single(c => c.contactSerialNumber == contact.contactSerialNumber).ContactName);

            Assert.True(((TViewContactRemoved)service.Send(new TViewRemoveNotificationContact { SessionId = session, deviceSerial = serial, contactSerial = contact.contactSerialNumber })).response);
            // A second remove answers false, since the contact is already gone.
            Assert.False(((TViewContactRemoved)service.Send(new TViewRemoveNotificationContact { SessionId = session, deviceSerial = serial, contactSerial = contact.contactSerialNumber })).response);
            Assert.DoesNotContain(((TViewDeviceNotificationsResponse)service.Send(new TViewGetDeviceNotification { SessionId = session, deviceSerial = serial })).Notifications.contactList,
                c => c.contactSerialNumber == contact.contactSerialNumber);
        }

        [Fact]
        public void ServerConfigIsReadAndSaved()
        {
            long session = service.Logon();
            // UseSmtpSink sets FromAddress. The value is then read back by request and found in
            // Config.xml, so a config update is both served and saved as XML.
            UseSmtpSink(session);
            SMTPEmailConfig config = ((TViewServerConfigResponse)service.Send(new TViewServerConfigRequest { SessionId = session })).response;
            Assert.Equal("tview@test", config.FromAddress);
            Assert.Contains("<FromAddress>tview@test</FromAddress>", File.ReadAllText(Path.Combine(service.DataFolder, "Config.xml")));
        }
    }
}
