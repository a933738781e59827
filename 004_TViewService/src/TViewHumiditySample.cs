using System;

namespace TViewService
{
    /// <summary>
    /// Serializable object representing a humidity sample in a DogBoneReader, SHT75, and SHT31 device.
    /// </summary>
    [Serializable]
    public class TViewHumiditySample : TViewSample
    {
        public override string ToString()
        {
            // Whole-number value in the current culture, unlike TViewSample, which formats with
            // invariant culture.
            return TViewTimeStamp.ToString() + "," + this.Channel.ToString() + "," + String.Format("{0:0}", this.Sample);
        }

        /// <summary>
        /// index is ignored; humidity always shows as a whole percent.
        /// </summary>
        public string FormattedSample(int index = 0)
        {
            string tempUnit = " %";
            return String.Format("{0:0}{1}", this.Sample, tempUnit);
        }
    }
}
