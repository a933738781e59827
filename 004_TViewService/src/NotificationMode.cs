/// <summary>
/// Values are All=0, Default=1, Off=3; 2 is unused.
/// </summary>
public enum NotificationMode
{
    /// <summary> All alarm events are reported. </summary>
    All,          // Anny alarm event

    /// <summary>Default mode. Reports new alarms to system.</summary>
    Default,     // Default reporting.

    /// <summary>Reporting suspended.</summary>
    Off = 3         // Suspend reporting
}
