/*
 * Keeps a single static device snapshot. RefreshTV2Info requests current readings for a serial and
 * stores the returned device info. GetTV2Items and every TV2Item.Value read whatever snapshot the
 * last successful refresh stored, so a refresh is needed before they are used.
 */
using System;
using System.Collections.Generic;
using TViewService;

namespace TViewClient_A
{
    public class TV2Item
    {
        public TV2ItemType Type { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// This is computed on each read, so it follows later refreshes. GetTV2ItemData returns the
        /// same text whatever Name holds.
        /// </summary>
        public string Value
        {
            get
            {
                return TV2Structure.GetTV2ItemData(Name);
            }
        }
    }

    public static class TV2Structure
    {
        private static TViewDBDeviceInfo currentDevice;
        public static List<TV2Item> GetTV2Items()
        {
            List<TV2Item> TV2Items = new List<TV2Item>();

            // The list always holds exactly one item: the stored device's serial, typed TV2Serial.
            TV2Item Item = new TV2Item { Name = currentDevice.SerialNumber, Type = TV2ItemType.TV2Serial };
            TV2Items.Add(Item);
             
       
            return TV2Items;
        }

        public static void RefreshTV2Info(string SNumber)
        {
            TViewGetCurrentReadings getRequest = new TViewGetCurrentReadings();
            getRequest.SessionId = TViewSessionParameters.Instance.SessionId;
            getRequest.SerialNumber = SNumber;

            TViewServerResponse response = TViewServerCommHandler.Instance.SendRecieve(getRequest);

            // Any reply other than TViewCurrentInfo (an error, an expired session) keeps the device
            // as it was.
            currentDevice = (response as TViewCurrentInfo)?.Info ?? currentDevice;
        }


        /// <summary>
        /// Formats the snapshot's LastConnection with DateTime.ToString(), which uses the current
        /// culture's default date and time pattern.
        /// </summary>
        public static string GetTV2ItemData(string name)
        {
            return currentDevice.LastConnection.ToString();
        }
    }
}
