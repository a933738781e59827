using System.Linq;

namespace TViewService
{
    /// <summary>
    /// TView internal alarm code representation
    /// </summary>
    public enum AlarmType
    {
        AlarmStart0 = -32766,// 0x8002
        AlarmStart1 = -32765,// 0x8003
        AlarmEnd0 = -32764,// 0x8004
        AlarmEnd1 = -32763,// 0x8005
        SensorDisconnect = -32762,// 0x8006
        LastReview = -32761,// 0x8007;     //Alarm screen just viewed
        /// <summary>
        /// ACOn and ACOff are listed out of numeric order: ACOff is 0x8008 and ACOn is 0x8009.
        /// </summary>
        ACOn = -32759,// 0x8009 
        ACOff = -32760,// 0x8008 
        MinMaxReset = -32758,        // Min max), historical channel info reset times
        /// <summary>
        /// MissingSample is 0 and so is also the enum's default value.
        /// </summary>
        MissingSample = 0,   // Warning Sample read didn't include a channel
        /// <summary>
        /// AlarmCodeMin and AlarmCodeMax bound the device codes 0x8001 to 0x8019 as signed 16-bit
        /// values; the small positive codes lie outside that range.
        /// </summary>
        AlarmCodeMax = -32743, //(0x8019)
        AlarmCodeMin = -32767, //(0x8001)

        /// <summary>
        /// Positive values are not device codes, so they don't overlap the negative range.
        /// </summary>
        AlertLow=1, //(1)
        AlertHigh=2,//(2)
        UserEndedAlarm = 3, //from 'alarm ends' button
    }

    /// <summary>
    /// State of a particular channel
    /// </summary>
    public enum ChannelAlarmState
    {
        /// <summary> No alerts/alarms. </summary>
        Nominal = 0,

        /// <summary> High Alert is in progress. </summary>
        HighAlert = 1,

        /// <summary> Low alert is in progress. </summary>
        LowAlert = 2,

        /// <summary> High alarm is in progress. </summary>
        HighAlarm = 3,

        /// <summary> Low alarm is in progress. </summary>
        LowAlarm = 4,

        /// <summary> Channel is not connected. </summary>
        Disconnected = 5,

        /// <summary> Channel is sampled and limits displayed, but may be outside parse bounds. </summary>
        Initializing = 6,

        /// <summary> No high and low limits being monitored. </summary>
        NoAlarmSet = 7
    }

    public enum TViewDeviceChannelType
    {
        /// <summary> The channel is a temperature. </summary>
        TEMPERATURE = 0,

        /// <summary> The channel is relative humidity. </summary>
        HUMIDITY = 1,

        /// <summary> The channel is a pressure. </summary>
        PRESSURE = 2,

        /// <summary> The channel type is not known. Normally invalid value or uninitialized. </summary>
        UNKNOWN = 3,

        /// <summary> Other channel kinds that the clients show. </summary>
        DigitalValue = 4,
        AnalogValue = 5,
        Distance = 6
    }

    /// <summary>
    /// Stored as a single byte: 0 for Celsius, 1 for Fahrenheit.
    /// </summary>
    public enum TViewTemperatureType : byte
    {
        C = 0,
        F = 1
    }

}// end of namespace TViewService
