namespace TViewClient_A
{
    /// <summary>
    /// Members are unnumbered, so their values follow declaration order. Inserting a member shifts
    /// every later value.
    /// </summary>
    public enum TV2ItemType
    {
        TV2,
        TV2Serial,
        DeviceType,
        Firmware,
        IPAddress,
        IPPort,
        LastDownload,
        Sensor,
        SensorPort,
        SensorSerial,
        SensorName,
        StorePeriod,
        SensorLastDownload,
        Channel,
        ChannelMinMeasurement,
        ChannelMaxMeasurement,
        ChannelLastReading,
        Submenu,
        Alarm
    }
}
