/*
 * Holds one sensor channel's identity, its latest and stored readings, its alarm limits and its
 * alarm state for display, plus a series of 100 doubles. The alarm state drives three computed
 * values: a three-level number, a message text and an is-alarming flag. Only LastReading raises
 * change notifications; every other settable property raises none when set. channelID is the key
 * the grid view model uses to match channels across refreshes.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TViewService;
using ActiproSoftware.Windows;
using TomsToolbox.Wpf.Composition.AttributedModel;


namespace TViewClient_A
{
    public class TV2ChannelViewItem :INotifyPropertyChanged
    {

        public string deviceSensorName { get; set; }
        /// <summary>Serial number of the TV2 the channel belongs to.</summary>
        public string DeviceSerial { get; set; }
        public string portNumber { get; set; }

        public string channelID
        {
            // The parts are joined with no separator: sensor "Tank", port "3" and type "Temp" give
            // "Tank3Temp". A null name or port counts as empty, but ChannelType must be set,
            // because ToString is called on it.
            get { return  deviceSensorName + portNumber + ChannelType.ToString() ; }
        }
        public DateTime lastConnection { get; set; }

        public DateTime lastStored { get; set; }
        public bool isConnected { get; set; }

        public string LatestReview { get; set; }

        string _lastReading;
        /// <summary>
        /// Raises PropertyChanged with "LastReading" and then with a null name; the second tells
        /// bindings that all properties may have changed.
        /// </summary>
        public string LastReading
        {
            get
            {
                return _lastReading;
            }
            set
            {
                _lastReading = value;
                NotifyPropertyChanged("LastReading");
                OnPropertyChanged();
            }
        }
        public ChannelAlarmState alarmType { get; set; }

        public double alarmNumber {
             get {
                // Maps the state to three levels: the two low states give 0, Nominal and
                // NoAlarmSet give 1, and every other state gives 2, including Disconnected and
                // both high states.
                switch (alarmType)
                {
                    case ChannelAlarmState.Nominal:
                    case ChannelAlarmState.NoAlarmSet:
                        return 1;
                    case ChannelAlarmState.LowAlert:
                    case ChannelAlarmState.LowAlarm:
                        return 0;
                 default:
                        return 2;
                }
            }
            
        }

        public string alarmName { 
            get {
                // The limit strings are appended as stored, so MaxAlarm "80" in HighAlarm gives
                // "Alarm: Reading is above 80". A state not listed here gives an empty string.
                switch (alarmType)
                {
                    case ChannelAlarmState.Nominal:
                        return "Nominal";
                    case ChannelAlarmState.Disconnected:
                        return "Disconnected";
                    case ChannelAlarmState.HighAlarm:
                        return "Alarm: Reading is above "+ MaxAlarm;
                    case ChannelAlarmState.HighAlert:
                        return "Alert: Reading is above " + MaxAlarm;
                    case ChannelAlarmState.LowAlarm:
                        return "Alarm:  Reading is below "+ MinAlarm;
                    case ChannelAlarmState.LowAlert:
                        return "Alert:  Reading is below "+ MinAlarm;
                    case ChannelAlarmState.NoAlarmSet:
                        return "Alarms Disabled";
                    default:
                        return "";
                }
            }
        }

        public bool IsAlarming{
            get {
                // Only the two alarm states count; the alert states and Disconnected return false.
                switch (alarmType)
                {
                    case ChannelAlarmState.HighAlarm:
                    case ChannelAlarmState.LowAlarm:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public string storePeriod { get; set; }

        public String ChannelType { get; set; }

        public string relayDuration { get; set; }

        public string MaxMeasurement { get; set; }

        public string MinMeasurement { get; set; }

        public string MinAlarm { get; set; }

        public string MaxAlarm { get; set; }

        public string MinLevelDuration { get; set; }

        public string MaxLevelDuration { get; set; }
        public char AlarmCode { get; set; }
        public int ReadingScale { get; set; }

        public string FiveMinMax { get; set; }

        public string FiveMinMin { get; set; }
        public ChannelAlarmState FiveMinMaxColor { get; set; }

        public ChannelAlarmState FiveMinMinColor { get; set; }

        DeferrableObservableCollection<double> data1 = new DeferrableObservableCollection<double>();

        public IList<double> Data1
        {
            get
            {
                return data1;
            }
            set
            {
                // The value must be a DeferrableObservableCollection<double> or null. Any other
                // IList<double> throws InvalidCastException at this cast.
                data1 = (DeferrableObservableCollection<double>)value; ;
            }
        }


        public TV2ChannelViewItem()
        {
            // Seeds the series with 100 zeros, so Data1 holds 100 values before any reading is
            // stored.
            for (int i = 0; i < 100; i++)
            {
                data1.Add(0);
            }
        }

        /// <summary>The text of the views that list channels without a template.</summary>
        public override string ToString()
        {
            return deviceSensorName + " " + ChannelType + ": " + LastReading;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Sends the given name, or the caller's name when the argument is omitted. It is
        /// protected, so subclasses can raise the event too.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Reads the event into a local once, so the null check and the call see the same handlers.
        /// With no argument, the event's name is null.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }

    }
}
