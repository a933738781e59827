/*
 * Holds one bindable row of an alarm list. Each property setter stores its field and raises
 * PropertyChanged with that property's name, so bound views refresh. The reviewed setter also
 * drives NewReview. lockReview is computed from those two flags every time it is read and is never
 * stored. AlarmViewItemList is a named observable collection of these rows.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;

using TViewService;

namespace TViewClient_A
{
    public class AlarmListViewItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts at 2, and only the ChanNum setter changes it.
        /// </summary>
        private int _chanNum = 2;
        private DateTime _alarmTime;
        private string _alarmType;
        private string _sensorChannel;
        private string _sensorSerial;
        private string _portNumber;
        private string _reading;
        private string _alarmSetting;
        private bool _delete;
        private bool _reviewed;
        private bool _newReview;
        private string _alarmID;
        private DateTime _ackTime;

        /// <summary>
        /// DisplayNameAttribute gives tools that read component-model metadata the header text
        /// "Alarm Time" in place of the property name.
        /// </summary>
        [DisplayName("Alarm Time")]
        public DateTime alarmTime
        {
            get
            {
                return _alarmTime;
            }
            set
            {
                _alarmTime = value;
                NotifyPropertyChanged("alarmTime");
            }
        }

        public string alarmType
        {
            get
            {
                return _alarmType;
            }
            set
            {
                _alarmType = value;
                NotifyPropertyChanged("alarmType");
            }
        }

        public string sensorChannel
        {
            get
            {
                return _sensorChannel;
            }
            set
            {
                _sensorChannel = value;
                NotifyPropertyChanged("sensorChannel");
            }
        }

        public string SensorSerial
        {
            get
            {
                return _sensorSerial;
            }
            set
            {
                _sensorSerial = value;
                NotifyPropertyChanged("SensorSerial");
            }
        }

        public string portNumber
        {
            get
            {
                return _portNumber;
            }
            set
            {
                _portNumber = value;
                NotifyPropertyChanged("portNumber");
            }
        }

        public int ChanNum
        {
            get
            {
                return _chanNum;
            }
            set
            {
                _chanNum = value;
                NotifyPropertyChanged("ChanNum");
            }
        }
        public string reading
        {
            get
            {
                return _reading;
            }
            set
            {
                _reading = value;
                NotifyPropertyChanged("reading");
            }
        }
        public string alarmSetting
        {
            get
            {
                return _alarmSetting;
            }
            set
            {
                _alarmSetting = value;
                NotifyPropertyChanged("alarmSetting");
            }
        }

        public bool reviewed
        {
            get
            {
                return _reviewed;
            }
            set
            {
                // NewReview follows only real changes. Going from false to true sets NewReview
                // true, and going from true to false clears it. Assigning the current value stores
                // nothing. For example, a row built with reviewed = true in an object initializer
                // starts from the constructor's false, so NewReview becomes true.
                if (value != _reviewed && value == true)
                {
                    NewReview = true;
                    _reviewed = value;
                }
                else if (value != _reviewed && _reviewed == true)
                {
                    NewReview = false;
                    _reviewed = value;
                }

                // This is raised on every assignment, even when the value did not change.
                NotifyPropertyChanged("reviewed");
            }
        }

        public bool delete
        {
            get
            {
                return _delete;
            }
            set
            {
                _delete = value;
                NotifyPropertyChanged("delete");
            }
        }
        public string AlarmID
        {
            get
            {
                return _alarmID;
            }
            set
            {
                _alarmID = value;
                NotifyPropertyChanged("AlarmID");
            }
        }
        public DateTime AckTime
        {
            get
            {
                return _ackTime;
            }
            set
            {
                _ackTime = value;
                NotifyPropertyChanged("AckTime");
            }
        }
        public bool NewReview
        {
            get
            {
                return _newReview;
            }
            set
            {
                _newReview = value;
                NotifyPropertyChanged("NewReview");
            }
        }
        /// <summary>
        /// Returns 0 only for a row that is reviewed and not newly reviewed, and 2 in every other
        /// case. It has no setter and raises no event of its own.
        /// </summary>
        public int lockReview
        {
            get
            {
                if (reviewed == true && NewReview == false)
                    return 0;
                else
                    return 2;
            }
        }
        /// <summary>
        /// Four of the text fields start as "" so a bound cell shows empty text. alarmType,
        /// SensorSerial and AlarmID stay null, and both DateTimes stay at DateTime.MinValue until
        /// they are set. Setting reviewed to false here leaves _reviewed unchanged.
        /// </summary>
        public AlarmListViewItem()
        {
            sensorChannel = "";
            portNumber = "";
            reading = "";
            alarmSetting = "";
            reviewed = false;
            NewReview = false;
            delete = false;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when a handler is subscribed. While the constructor runs there is
        /// none, so those assignments notify nobody.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    /// <summary>
    /// Adds nothing to ObservableCollection. It only gives the collection of rows a concrete type
    /// name.
    /// </summary>
    public class AlarmViewItemList : ObservableCollection<AlarmListViewItem>
    {
        public AlarmViewItemList()
            : base()
        {
        }
    }
}
