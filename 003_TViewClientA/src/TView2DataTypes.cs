/*
 * Declares shared client types: an interface through which an object reports, per property name,
 * its standard values and whether it is read-only or visible, plus several enums and constants for
 * two alarm channels.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Xml.Serialization;
using TViewClient_A.Utilities;

namespace TViewClient_A
{
    public interface IDynamicPropertyStateProvider
    {
        bool GetPropertyHasStandardValues(string propertyName);

        bool GetPropertyReadOnly(string propertyName);

        IEnumerable<object> GetPropertyStandardValues(string propertyName);

        bool GetPropertyVisibility(string propertyName);
    }

    /// <summary>
    /// Off is 0, the enum's default, while Channel1 and Channel2 carry the values 1 and 2.
    /// </summary>
    public enum OffZeroOne
    {
        Off = 0,
        Channel1 = 1,
        Channel2 = 2,
    }

    public enum SimpleInputType
    {
        None = 0,
        Email = 1,
        IPAddress = 2,
    }

    /// <summary>The alarm types that start a channel's alarm, shaded on the charts.</summary>
    public static class TViewAlarmType
    {
        /// <summary>
        /// Because these are const fields, callers compile in AlarmStart0 and AlarmStart1 directly.
        /// </summary>
        public const TViewService.AlarmType Channel0 = TViewService.AlarmType.AlarmStart0;
        public const TViewService.AlarmType Channel1 = TViewService.AlarmType.AlarmStart1;
    }

    public enum DateChangeType
    {
        LastDay = 0,
        LastCalendarWeek = 1,
        LastWeek = 2,
        LastMonth = 3,
        LastCalendarMonth = 4
    }

    /// <summary>
    /// Explicit values keep each member's number stable if members are reordered.
    /// </summary>
    public enum TV2ItemType
    {
        TV2 = 0,
        TV2Serial = 1,
        DeviceType = 2,
        Firmware = 3,
        IPAddress = 4,
        IPPort = 5,
        LastDownload = 6,
        Sensor = 7,
        SensorPort = 8,
        SensorSerial = 9,
        SensorName = 10,
        StorePeriod = 11,
        SensorLastDownload = 12,
        Channel = 13,
        ChannelMinMeasurement = 14,
        ChannelMaxMeasurement = 15,
        ChannelLastReading = 16,
        Submenu = 17,
        Alarm = 18,
    }
}
