/*
 * Describes one sensor channel, built up from text lines through internal setters. Each setter
 * splits its line on single spaces, checks for the expected tokens and stores the parsed values.
 * On a mismatch it throws an Exception whose message gives the expected pattern and the text
 * found. SetBits has to run before SetMaxRange and SetMinRange, because both read Bits and Signed
 * to turn a hex code into a signed value.
 */
using System;
using System.Collections.Generic;

namespace TViewService
{
    [Serializable]
    public class TViewTV2SensorChannelInfo
    {
        public int Points { get; private set; }
        public List<TViewTV2CalibrationPoint> CalibrationPoint { get; private set; }
        public TViewDeviceChannelType ChannelType { get; private set; }
        public int Bits { get; set; }
        public bool Signed { get; set; }
        public int MaxCode { get; set; }
        public double MaxRange { get; set; }
        public int MinCode { get; set; }
        public double MinRange { get; set; }

        public string Units { get; set; }

        public string Filter { get; set; }

        /// <summary>
        /// Creating the list here lets AddCalibrationPoint append without a null check, and a fresh
        /// instance reports zero calibration points.
        /// </summary>
        public TViewTV2SensorChannelInfo()
        {
            CalibrationPoint = new List<TViewTV2CalibrationPoint>();
        }


        internal void SetPoints(string tokenLine)
        {
            // The error text is cleared only when the line matches. Any other shape falls through
            // to the throw, while a non-numeric count makes Convert.ToInt32 throw its own
            // FormatException.
            string reason = "Expected: <num> points\nFound: " + tokenLine;
            // Consecutive spaces produce empty pieces, so "12  points" splits into three and is
            // rejected.
            string[] pieces = tokenLine.Split(' ');
            if (pieces.Length == 2)
            {
                if (pieces[1] == "points")
                {
                    Points = Convert.ToInt32(pieces[0]);
                    reason = null;
                }
            }
            if (reason != null)
            {
                throw new Exception(reason);
            }

        }

        internal void AddCalibrationPoint(TViewTV2CalibrationPoint calibrationPoint)
        {
            CalibrationPoint.Add(calibrationPoint);
        }

        internal void SetChannelType(string tokenLine)
        {
     
            string[] pieces = tokenLine.Split(' ');
            string reason = "Expected: <num><type>\nFound " + tokenLine;
            if (pieces.Length == 1)
            {
                // Only the last character picks the type and any leading digit is discarded. For
                // example, "2T" gives TEMPERATURE, and "1X" gives UNKNOWN without throwing.
                if (pieces[0].Length == 1 || pieces[0].Length == 2)
                {
                    int suffix_index = pieces[0].Length - 1;
                    char suffix = pieces[0][suffix_index];
                    switch (suffix)
                    {
                        case 'H':
                            ChannelType = TViewDeviceChannelType.HUMIDITY;
                            break;
                        case 'P':
                            ChannelType = TViewDeviceChannelType.PRESSURE;
                            break;
                        case 'T':
                            ChannelType = TViewDeviceChannelType.TEMPERATURE;
                            break;
                        default:
                            ChannelType = TViewDeviceChannelType.UNKNOWN;
                            break;
                    }
                    reason = null;
                }
            }
            if (reason != null)
            {
                throw new Exception(reason);
            }
        }

        internal void SetBits(string tokenLine)
        {
            string[] pieces = tokenLine.Split(' ');
            string reason = "Expected: <num> bits [un]signed\nFound " + tokenLine;
            if (pieces.Length == 3)
            {
                if (pieces[1] == "bits")
                {
                    // The sign token must match "signed" or "unsigned" exactly, including case.
                    if (pieces[2] == "signed" || pieces[2] == "unsigned")
                    {
                        Bits = Convert.ToInt32(pieces[0]);
                        if (pieces[2] == "signed")
                        {
                            Signed = true;
                        }
                        else
                        {
                            Signed = false;
                        }
                        reason = null;
                    }
                }
            }
            if (reason != null)
            {
                throw new Exception(reason);
            }

        }

        internal void SetMaxRange(string tokenLine)
        {
            string[] pieces = tokenLine.Split(' ');
            string reason = "Expected: <hex> <float>\nFound " + tokenLine;
            if (pieces.Length == 2)
            {
                // The code is read as base 16 and then sign-extended when Signed is true and bit
                // (Bits - 1) is set. For example, with Bits 16 and "FFFF", 65535 has bit 15 set
                // and becomes 65535 - 65536 = -1. Unsigned channels keep 65535.
                MaxCode = Convert.ToInt32(pieces[0], 16);
                if (Signed && ((MaxCode & (1 << (Bits - 1))) != 0))
                {
                    MaxCode = -(1 << Bits) + MaxCode;
                }
                // Invariant culture makes "1.5" parse with a dot whatever the machine's locale.
                MaxRange = Convert.ToDouble(pieces[1], System.Globalization.CultureInfo.InvariantCulture);
                reason = null;
            }
            if (reason != null)
            {
                throw new Exception(reason);
            }
        }

        internal void SetMinRange(string tokenLine)
        {
            string[] pieces = tokenLine.Split(' ');
            string reason = "Expected: <hex> <float>\nFound " + tokenLine;
            if (pieces.Length == 2)
            {
                // This uses the same sign extension as SetMaxRange, so Bits and Signed must
                // already hold this channel's values.
                MinCode = Convert.ToInt32(pieces[0], 16);
                if (Signed && ((MinCode & (1 << (Bits - 1))) != 0))
                {
                    MinCode = -(1 << Bits) + MinCode;
                }
                MinRange = Convert.ToDouble(pieces[1], System.Globalization.CultureInfo.InvariantCulture);
                reason = null;
            }
            if (reason != null)
            {
                throw new Exception(reason);
            }

        }

        internal void SetUnits(string tokenLine)
        {
            string[] pieces = tokenLine.Split(' ');
            string reason = "Expected: <units>\nFound " + tokenLine;
            if (pieces.Length == 1)
            {
                // Units must be a single token; text containing a space is rejected.
                Units = pieces[0];
                reason = null;
            }
            if (reason != null)
            {
                throw new Exception(reason);
            }

        }

        internal void SetFilter(string tokenLine)
        {
            string[] pieces = tokenLine.Split(' ');
            string reason = "Expected: IIR Filter <num>% last output\nFound " + tokenLine;
            if (pieces.Length == 5)
            {
                // The percentage in pieces[2] is not checked. For example, "IIR filter 50% last
                // output" passes, and so does any other third word.
                if (pieces[0] == "IIR" && pieces[1] == "filter" && pieces[3] == "last" && pieces[4] == "output")
                {
                    // The whole line is kept as text rather than being parsed into a number.
                    Filter = tokenLine;
                    reason = null;
                }
            }
            if (reason != null)
            {
                throw new Exception(reason);
            }
        }
    }
}
