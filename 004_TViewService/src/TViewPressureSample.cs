using System;

namespace TViewService
{
    /// <summary>
    /// Serializable object representing a pressure sample in the DogBoneReader device
    /// </summary>
    [Serializable]
    public class TViewPressureSample : TViewSample
    {
        public override string ToString()
        {
            // Three decimals in the current culture.
            return TViewTimeStamp.ToString() + "," + this.Channel.ToString() + "," + String.Format("{0:0.000}", this.Sample);
        }

        /// <summary>
        /// index is ignored; the unit shown is a double-quote character.
        /// </summary>
        public string FormattedSample(int index = 0)
        {
            string tempUnit = " \"";
            return String.Format("{0:0.000}{1}", this.Sample, tempUnit);
        }
    }
}
