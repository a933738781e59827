using System;


namespace TViewService
{
    /// <summary>
    /// Serializable base class of sample or alarm data. This is used to display
    /// either type of data in a timeline on the client side.
    /// </summary>
    [Serializable]
    public class TViewDataElement
    {
        public DateTime TViewTimeStamp { get; set; }
        public TViewDataElement()
        {

        }

        /// <summary>
        /// Only the timestamp is printed here; the sample classes override this to write their own
        /// comma-separated lines.
        /// </summary>
        public override string ToString()
        {
            return TViewTimeStamp.ToString() + " base class";
        }
    }
}
