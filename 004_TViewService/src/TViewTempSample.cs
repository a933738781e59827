/*
 * Temperature sample that writes itself as timestamp, channel and two-decimal value, and can
 * format that value with a C or F unit letter.
 */
using System;

namespace TViewService
{
    /// <summary>
    /// Serializable object representing a temperature sample in a TempSensor device.
    /// </summary>
    [Serializable]
    public class TViewTempSample : TViewSample
    {
        public override string ToString()
        {
            return TViewTimeStamp.ToString() + "," + this.Channel.ToString() + "," + String.Format("{0:0.00}", this.Sample);
        }

        public string FormattedSample(int index = 0)
        {
            char tempUnit = 'C';
            // Index 1 selects F, while 0 and any other index keep C; only the letter changes, as
            // the value itself is never converted.
            if (index == 1)
                tempUnit = 'F';
            return String.Format("{0:0.00}{1}", this.Sample, tempUnit);
        }
    }
}
