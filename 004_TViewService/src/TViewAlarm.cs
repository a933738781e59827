using System;

namespace TViewService
{
    public static class AlarmTypeShortName
    {
        /// <summary>
        /// Both start codes share one label, and both end codes share another.
        /// </summary>
        public static string ToFriendlyString(AlarmType alarmType)
        {
            switch (alarmType)
            {
                case AlarmType.AlarmStart0:
                case AlarmType.AlarmStart1:
                    return "Alarm Start";
                case AlarmType.AlarmEnd0:
                case AlarmType.AlarmEnd1:
                    return "Alarm End";
                case AlarmType.SensorDisconnect:
                    return "Sensor Disconnect";
                case AlarmType.LastReview:
                    return "Device Review";
                case AlarmType.ACOn:
                    return "AC Connected";
                case AlarmType.ACOff:
                    return "AC Dsconnected";
                case AlarmType.MissingSample:
                    return "Missing sample";
                case AlarmType.AlertLow:
                    return "Low Alert";
                case AlarmType.AlertHigh:
                    return "High Alert";
                case AlarmType.UserEndedAlarm:
                    return "Alarm Acknowledged";
                // Any AlarmType not listed gives null, so callers building text from this label
                // must handle null.
                default:
                    return null;
            }
        }
    }

    public static class AlarmTypeLongName
    {
        /// <summary>
        /// Longer wording for the same AlarmType values; the two start codes and the two end codes
        /// again share one phrase each.
        /// </summary>
        public static string ToFriendlyString(AlarmType alarmType)
        {
            switch (alarmType)
            {
                case AlarmType.AlarmStart0:
                case AlarmType.AlarmStart1:
                    return "an Alarm Start";
                case AlarmType.AlarmEnd0:
                case AlarmType.AlarmEnd1:
                    return "an Alarm End";
                case AlarmType.SensorDisconnect:
                    return "Sensor Disconnected";
                case AlarmType.LastReview:
                    return "the device being reviewed.";
                case AlarmType.ACOn:
                    return "the AC being connected";
                case AlarmType.ACOff:
                    return "the AC being disconnected";
                case AlarmType.MissingSample:
                    return "Missing sample";
                case AlarmType.AlertLow:
                    return "a reading below the low alarm level";
                case AlarmType.AlertHigh:
                    return "a reading above the high alarm level";
                case AlarmType.UserEndedAlarm:
                    return "the alarm ending after being acknowledged at the device";
                default:
                    // Unlisted types give null here as well.
                    return null;
            }
        }
    }

    /// <summary>
    /// Serializable Object symbolizing an alarm from the device. This class sends
    /// information of an alarm condition to the client, notifying them of
    /// the time of the alarm's condition at the device. The type member is the alarm type, and the
    /// lastSample member is the last sample taken before the start of the alarm.
    /// 
    /// 
    /// AlarmType: 0 = AlarmStart (lower bound)
    ///            1 = AlarmEnd (lower bound)
    ///            2 = Sensor Disconnect
    ///            3 = Last Device Review
    ///            four = AC on.
    ///            five =  AC Off
    ///            six = Missing Sample
    ///            seven = Alert low
    ///            eight = Alert high
    ///            nine = AlarmStart (Upper bound)
    ///            ten = AlarmEnd (Upper bound)
    ///            eleven = User ended Alarm
    /// </summary>
    [Serializable]
    public class TViewAlarm : TViewDataElement
    {
        /// <summary>
        /// This is a plain int, not AlarmType, so it must be cast before it is passed to the
        /// ToFriendlyString helpers.
        /// </summary>
        public int alarmType;

        public double lastSample { get; set; }

        public TViewAlarm()
        {
        }
    }
}
