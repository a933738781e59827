/*
 * Defines the base reply the service sends to clients and the many reply kinds derived from it.
 * Serialize turns any reply into bytes with BinaryFormatter, and Deserialize returns it as the
 * base type, so the receiver tests the runtime type to learn which reply arrived. Most subclasses
 * carry no data, because their type alone is the answer. Every class is marked Serializable, and
 * so must be every type reachable from their fields, such as device info, readings, alarm lists
 * and samples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace TViewService
{
    [Serializable]
    public class TViewServerResponse
    {
        /// <summary>
        /// Stays 0 unless the creator sets it; TViewSessionExpired from the request handler is sent
        /// without one.
        /// </summary>
        public long SessionId { get; set; }

        public static byte[] Serialize(TViewServerResponse message)
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream memStream = new MemoryStream();

            bf.Serialize(memStream, message);
            // ToArray copies exactly the bytes written, whatever the stream position.
            return memStream.ToArray();
        }

        public static TViewServerResponse Deserialize(byte[] byteArray)
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream memStream = new MemoryStream();
            memStream.Write(byteArray, 0, byteArray.Length);
            // Deserialize reads from the current position, so without rewinding it would start at
            // the end and find no data. The cast throws InvalidCastException if the bytes hold any
            // other type.
            memStream.Seek(0, SeekOrigin.Begin);
            TViewServerResponse message = (TViewServerResponse)bf.Deserialize(memStream);

            return message;
        }
    }

    [Serializable]
    public class TViewServerUnreachable : TViewServerResponse
    {
        /// <summary>
        /// The exception travels inside the reply, so it must itself be serializable.
        /// </summary>
        public Exception Ex;
    }

    [Serializable]
    public class TViewServerError : TViewServerResponse
    {
        /// <summary>
        /// The request handler fills this with a new Exception carrying only the failed request's
        /// message.
        /// </summary>
        public Exception Ex;
    }

    [Serializable]
    public class TViewUnknownRequest : TViewServerResponse
    {

    }

    [Serializable]
    public class TViewLogonSuccessful : TViewServerResponse
    {

    }

    [Serializable]
    public class TViewLogonUnsuccessful : TViewServerResponse
    {

    }

    [Serializable]
    public class TViewAddUserSuccessful : TViewServerResponse
    {

    }

    [Serializable]
    public class TViewAddUserUnsuccessful : TViewServerResponse
    {

    }

    [Serializable]
    public class TViewLogoffAck : TViewServerResponse
    {
    }

    [Serializable]
    public class TViewSessionExpired : TViewServerResponse
    {
    }

    [Serializable]
    public class TViewIPRegistered : TViewServerResponse
    {
    }

    [Serializable]
    public class TViewFastDownload : TViewServerResponse
    {
    }

    [Serializable]
    public class TViewDeviceInfo : TViewServerResponse
    {
        public TViewDBDeviceInfo Info { get; set; }
    }

    [Serializable]
    public class TViewDeviceOffline : TViewServerResponse
    {

    }

    [Serializable]
    public class TViewRegisteredTV2s : TViewServerResponse
    {
        /// <summary>
        /// Initialized so a reply with no devices serializes as an empty list rather than null.
        /// </summary>
        public List<string> TV2s = new List<string>();
    }
    [Serializable]
    public class TViewRegisteredTV2sFullInfo : TViewServerResponse
    {
        
        public DateTime LastConfigChange;
        /// <summary>
        /// Initialized for the same reason, so an empty device list arrives as empty, not null.
        /// </summary>
        public List<TViewDBDeviceInfo> deviceList = new List<TViewDBDeviceInfo>();
    }

    [Serializable]
    public class TViewCurrentInfo : TViewServerResponse
    {
        public TViewDBDeviceInfo Info { get; set; }
        public TViewTV2CurrentReadings Readings { get; set; }
    }

    [Serializable]
    public class TViewUpdateSuccessful : TViewServerResponse
    {

    }

    [Serializable]
    public class TViewUpdateUnsuccessful : TViewServerResponse
    {
        /// <summary>
        /// Unlike the other failure replies, this one carries text explaining the failure.
        /// </summary>
        public string errorReason;
    }

    [Serializable]
    public class TViewUserList : TViewServerResponse
    {
        /// <summary>
        /// This field has no initializer and stays null unless the sender fills it.
        /// </summary>
        public List<TViewUserDatabase.TViewUserEntry> allUsers;
    }

    [Serializable]
    public class TViewFastDownloadStatus : TViewServerResponse
    {
        public int samplesToDownload;
        public int currentSamples;
    }

    [Serializable]
    public class TViewContactAdded : TViewServerResponse
    {
        /// <summary>
        /// Contact replies report their outcome in this flag rather than through separate success
        /// and failure types.
        /// </summary>
        public bool response;
    }

    [Serializable]
    public class TViewContactEdited : TViewServerResponse
    {
        public bool response;
    }

    [Serializable]
    public class TViewContactRemoved : TViewServerResponse
    {
        public bool response;
    }

    [Serializable]
    public class TViewDeviceNotificationUpdated : TViewServerResponse
    {
        public bool response;
    }

    [Serializable]
    public class TViewDeviceNotificationsResponse : TViewServerResponse
    {
        public TViewTV2DeviceNotification Notifications;
    }

    [Serializable]
    public class TViewDeviceAlarms : TViewServerResponse
    {
        public TViewDBDeviceAlarmList deviceAlarms;
    }

    [Serializable]
    public class TViewDeviceAlarmsDoNotExist : TViewServerResponse
    {

    }

    [Serializable]
    public class TViewDeviceAlarmsEdited : TViewServerResponse
    {
        public bool response;
    }

    [Serializable]
    public class TViewRequestDataResponse : TViewServerResponse
    {
        /// <summary>
        /// Null unless set, so an unfilled reply differs from one holding an empty list.
        /// </summary>
        public List<TViewSample> samples;
    }

    [Serializable]
    public class TViewServerConfigResponse : TViewServerResponse
    {
        public SMTPEmailConfig response;
    }

    [Serializable]
    public class TViewServerConfigUpdateSuccessful : TViewServerResponse
    {

    }

    [Serializable]
    public class TViewServerConfigUpdateFailed : TViewServerResponse
    {

    }

    [Serializable]
    public class TViewDeviceRemoved : TViewServerResponse
    {
        /// <summary>
        /// The outcome is carried as a flag, as in the contact replies.
        /// </summary>
        public bool success;
    }

    [Serializable]
    public class TViewActivityLog : TViewServerResponse
    {
        /// <summary>
        /// Null unless the sender assigns the log lines.
        /// </summary>
        public List<string> lines;
    }



}
