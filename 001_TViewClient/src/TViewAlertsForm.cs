/*
 * Shows one device's alarms in a checkable list and sends acknowledgements for the checked ones.
 * LoadAlarms asks the service for the device's alarm tree, flattens it through AllAlarms and
 * stores each alarm in its row's Tag. Acknowledge turns the Tags of the checked rows into edit
 * items and sends them all in one request. It then reloads the list whatever the answer, so the
 * Acknowledged column always shows what the service now holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TViewService;

namespace TViewClient
{
    /// <summary>
    /// Lists a device's alarms and alerts; the checked ones are acknowledged at the service.
    /// </summary>
    public class TViewAlertsForm : TViewDialog
    {
        /// <summary>
        /// The serial is used both to fetch the alarms and as the deviceSerial of every edit item.
        /// </summary>
        private readonly string serial;
        private readonly ListView alarmList;

        public TViewAlertsForm(string serial) : base("Alerts of TV2 " + serial, 720, 400)
        {
            this.serial = serial;
            alarmList = Add(new ListView { View = View.Details, CheckBoxes = true, FullRowSelect = true, Height = 340 }, 10, 10, 700);
            alarmList.Columns.Add("Time", 140);
            alarmList.Columns.Add("Alarm", 420);
            alarmList.Columns.Add("Acknowledged", 130);
            Button acknowledge = AddOkCancel(365);
            acknowledge.Text = "Acknowledge";
            // AddOkCancel puts OK at 550 (720 − 170) with width 75. Moved to 525 with width 100,
            // it still ends at 625, left of Cancel at 635, and the longer caption fits.
            acknowledge.SetBounds(acknowledge.Left - 25, acknowledge.Top, 100, acknowledge.Height);
            // AddOkCancel gives OK no DialogResult, so the form stays open after acknowledging and
            // shows the reloaded list.
            acknowledge.Click += (sender, e) => Acknowledge();
            LoadAlarms();
        }

        /// <summary>Every alarm of the device: its own, its sensors' and their channels'.</summary>
        public static List<TViewDBAlarm> AllAlarms(TViewDBDeviceAlarmList device)
        {
            // Device alarms come first, then each sensor's own alarms followed by its channels'
            // alarms. OrderBy is stable, so alarms with equal times keep that order.
            return device.deviceAlarmList.Cast<TViewDBAlarm>()
                .Concat(device.sensorList.SelectMany(s => s.sensorAlarmList.Cast<TViewDBAlarm>()
                    .Concat(s.channelList.SelectMany(c => c.alarmList.Cast<TViewDBAlarm>()))))
                .OrderBy(a => a.alarmTime).ToList();
        }

        private void LoadAlarms()
        {
            // Clearing first keeps a reload after Acknowledge from doubling the rows. If the
            // service does not answer, the list stays empty.
            alarmList.Items.Clear();
            TViewDeviceAlarms response = TViewServerCommHandler.Instance.SendRecieve(
                new TViewGetDeviceAlarms { SessionId = TViewSessionParameters.Instance.SessionId, SerialNumber = serial }) as TViewDeviceAlarms;
            // The "as" cast gives null for a missing answer and also for an answer of any other
            // type.
            if (response == null)
            {
                return;
            }
            foreach (TViewDBAlarm alarm in AllAlarms(response.deviceAlarms))
            {
                // The third column is filled only for acknowledged alarms. Both times use the "g"
                // pattern of the current culture.
                alarmList.Items.Add(new ListViewItem(new[] { alarm.alarmTime.ToString("g"), alarm.ToString(),
                    alarm.acknowledged ? alarm.acknowledgedTime.ToString("g") : "" }) { Tag = alarm });
            }
        }

        private void Acknowledge()
        {
            // sensorSerial is set only when the alarm is a TViewDBSensorAlarmInstance and is null
            // otherwise. channelNum is set only for a TViewDBChannelAlarmInstance and is 0
            // otherwise. ackTime is the client's local clock.
            List<AlarmEditItem> edits = alarmList.CheckedItems.Cast<ListViewItem>().Select(item => (TViewDBAlarm)item.Tag).Select(alarm => new AlarmEditItem
            {
                deviceSerial = serial,
                sensorSerial = (alarm as TViewDBSensorAlarmInstance)?.sensorSerial,
                channelNum = (alarm as TViewDBChannelAlarmInstance)?.channelNumber ?? 0,
                alarmID = alarm.uniqueID,
                acknowledge = true,
                ackTime = DateTime.Now
            }).ToList();
            // With nothing checked, no request is sent and the list is not reloaded.
            if (edits.Count == 0)
            {
                return;
            }
            TViewDeviceAlarmsEdited response = TViewServerCommHandler.Instance.SendRecieve(
                new TViewEditDeviceAlarms { SessionId = TViewSessionParameters.Instance.SessionId, edits = edits }) as TViewDeviceAlarmsEdited;
            // On a refusal or no answer, the message is shown and the list is still reloaded.
            if (response == null || !response.response)
            {
                MessageBox.Show("The alarms were not acknowledged.", Text);
            }
            LoadAlarms();
        }
    }
}
