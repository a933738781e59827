using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


using System.Net.Sockets;
using System.Timers;

using TViewService;

namespace TViewClient_A
{
    public class TV2Item
    {
        public TV2ItemType Type { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Computed on every read from the last fetched device, so it changes after each refresh.
        /// </summary>
        public string Value { get { return TV2Structure.GetTV2ItemData(this.Name); } }
    }

    /// <summary>
    /// Holds one device at a time. RefreshTV2Info must run first, because GetTV2Items and
    /// GetTV2ItemData both read currentDevice.
    /// </summary>
    public static class TV2Structure
    {
        static private TViewDBDeviceInfo currentDevice;

        static public List<TV2Item> GetTV2Items()
        {
            List <TV2Item> tv2list = new List<TV2Item>();

            TV2Item serialnumber = new TV2Item() { Name = currentDevice.SerialNumber, Type = TV2ItemType.TV2Serial };
            tv2list.Add(serialnumber);
            return tv2list;
        }
        public static void RefreshTV2Info(string SNumber)
        {
            TViewGetCurrentReadings current = new TViewService.TViewGetCurrentReadings() { SessionId = TViewSessionParameters.Instance.SessionId, SerialNumber = SNumber };
            // The reply is cast directly, so a reply of any other type throws
            // InvalidCastException.
            TViewCurrentInfo tempInfo = (TViewCurrentInfo)TViewServerCommHandler.Instance.SendRecieve(current);

            currentDevice = tempInfo.Info;
        }

        public static string GetTV2ItemData(string name)
        {
            string data_val;

            data_val = currentDevice.LastConnection.ToString();

            return data_val;
        }
    }
}
