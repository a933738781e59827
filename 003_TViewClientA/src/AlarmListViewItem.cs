using System;
using System.ComponentModel;

namespace TViewClient_A
{
    /// <summary>
    /// Main list view prototype.Implements the view data model.
    /// </summary>
    public class AlarmListViewItem:INotifyPropertyChanged
    {
        // These fields hold the values for the public properties.
        private DateTime _alarmTime;
        private String _alarmType;
        private String _sensorChannel;
        private String _sensorSerial;
        private String _portNumber;
        private String _reading;
        private String _alarmSetting;
        private bool _delete;
        private bool _reviewed;
        private bool _newReview;
        private String _alarmID;
        private DateTime _ackTime;
        private int _chanNum = 2;

        // Constructor.
        public AlarmListViewItem() {
            sensorChannel = "";
            portNumber = "";
            reading = "";
            alarmSetting = "";
            reviewed = false;
            NewReview = false;
            delete = false;
        }

        // The PropertyChanged event is raised when the value of the property changes.
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [DisplayName("Alarm Time")]
        public DateTime alarmTime 
        {
            get { return _alarmTime; }
            set
            {
                _alarmTime = value;
                NotifyPropertyChanged("alarmTime");
            }
        }
        public String alarmType
        {
            get { return _alarmType; }
            set {
                _alarmType = value;
                NotifyPropertyChanged("alarmType");
            }
        }

        public String sensorChannel {
            get { return _sensorChannel; }
            set {
                _sensorChannel = value;
                NotifyPropertyChanged("sensorChannel");
            }
        }

        public String SensorSerial
        {
            get { return _sensorSerial; }
            set
            {
                _sensorSerial = value;
                NotifyPropertyChanged("SensorSerial");
            }
        }

        public String portNumber  
        {
            get { return _portNumber; }
            set {
                _portNumber = value;
                NotifyPropertyChanged("portNumber");
            }
        }

        public int ChanNum
        {
            get { return _chanNum; }
            set
            {
                _chanNum = value;
                NotifyPropertyChanged("ChanNum");
            }
        }

        public String reading
        {
            get { return _reading; }
            set {
                _reading = value;
                NotifyPropertyChanged("reading");
            }
        }

        public String alarmSetting 
        {
            get { return _alarmSetting; }
            set {
                _alarmSetting = value;
                NotifyPropertyChanged("alarmSetting");
            }
        }

        public bool reviewed
        {
            get { return _reviewed; }
            set
            {
                if (value != _reviewed && (value == true))
                {
                    NewReview = true;
                    _reviewed = value;

                }
                else if ((value != _reviewed) &&  (_reviewed== true))
                {
                    NewReview = false;
                    _reviewed = value;
                }
                NotifyPropertyChanged("reviewed");
            }
        }

        public bool delete
        {
            get { return _delete; }
            set {
                _delete = value;
                NotifyPropertyChanged("delete");
            }
        }

        public String AlarmID
        {
            get { return _alarmID; }
            set
            {
                _alarmID = value;
                NotifyPropertyChanged("AlarmID");
            }
        }

        public DateTime AckTime
        {
            get { return _ackTime; }
            set
            {
                _ackTime = value;
                NotifyPropertyChanged("AckTime");
            }
        }

        public bool NewReview
        {
            get { return _newReview; }
            set
            {
                _newReview = value;
                NotifyPropertyChanged("NewReview");
            }
        }


        public int lockReview
        {
            get { 
                if(this.reviewed==true && this.NewReview == false)
                {
                    return 0;
                }
                else
                {
                    return 2;
                }
            }
        }
    }
}
