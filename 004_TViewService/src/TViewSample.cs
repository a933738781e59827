using System;

namespace TViewService
{
    /// <summary>
    /// Serializable object representing a single sample of temperature 
    /// from the device at the point of time specified by TViewTimeStamp.
    /// </summary>
    [Serializable]
    public class TViewSample : TViewDataElement
    {
        public double Sample { get; set; }
        public int Channel { get; set; }

        public TViewSample()
        {
        }

        public override string ToString()
        {
            // Channel -1 marks a missing sample. Its line carries M in place of a channel and
            // value, which is the form FromString expects.
            if (this.Channel == -1)
            {
                return this.TViewTimeStamp.ToString() + ",M,Missing Sample";
            }
            else
            {
                // Invariant culture keeps a point as the decimal separator so the comma-split
                // parse works; for example, 21.5 is written "21.50".
                return this.TViewTimeStamp.ToString() + "," + this.Channel.ToString() + "," + String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.00}", this.Sample);
            }
        }

        /// <summary>
        /// Static method constructs a TViewSample class from a
        /// serialized input string. Used to parse from log files
        /// and message lines.
        /// </summary>
        /// <param name="input">the input string to parse</param>
        /// <returns>TViewSample the new sample from the incoming string</returns>
        public static TViewSample FromString(string input)
        {
            TViewSample sample = new TViewSample();
            string[] splitString = input.Split(new char[] { ',' });
            try
            {
                sample.TViewTimeStamp = Convert.ToDateTime(splitString[0]);
                // M in the second field gives Channel -1 and leaves Sample at 0.
                if(splitString[1] == "M")
                {
                    sample.Channel = -1;
                }
                else { 
                    // Missing fields or bad numbers throw, and the exception goes on to the
                    // caller.
                    sample.Channel = Convert.ToInt32(splitString[1]);
                    sample.Sample = Convert.ToDouble(splitString[2], System.Globalization.CultureInfo.InvariantCulture);
                }
            } catch(Exception e)
            {
                throw e;
            }

            return sample;
        }
    }
}
