using System;

namespace TViewService
{
    /// <summary>
    /// Serializable object which represents a missing sample at a point
    /// in time from the device. A missed sample occurs when the BasicStamp tries
    /// to sample the temperature sensor at its regular interval, but the device
    /// doesn't respond. Therefore, the sample was lost, and shows up here.
    /// </summary>
    [Serializable]
    public class TViewMissingSample : TViewAlarm
    {
        public long SampleCode { get; set; }

        public TViewMissingSample()
        {

        }

        public override string ToString()
        {
            // This is the same M line TViewSample writes for channel -1, which FromString parses
            // back with Channel -1.
            return TViewTimeStamp.ToString() + ",M,Missing Sample";
        }
    }
}
