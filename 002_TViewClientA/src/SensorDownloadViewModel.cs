/*
 * Holds the settings and time span of one sensor's data download for display, and answers a
 * property editor's per-name questions about which properties to show and which to lock. The time
 * and sample-count setters raise PropertyChanged twice: once with the property's name and once
 * with a null name. The IsVis setter raises only the named event. The channel list is created on
 * first read, so a caller never gets null from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TomsToolbox.Wpf.Composition.AttributedModel;

using TViewService;

namespace TViewClient_A
{
    internal class SensorDownloadViewModel : INotifyPropertyChanged, IDynamicPropertyStateProvider
    {
        bool isvis = false;

        public bool IsVis
        {
            get
            {
                return isvis;
            }
            set
            {
                isvis = value;
                NotifyPropertyChanged("IsVis");
            }
        }

        public int SampleRate { get; set; }

        public string SensorName { get; set; }

        public int PortNum { get; set; }

        private List<TViewDeviceChannelType> _deviceChannels = null;
        public List<TViewDeviceChannelType> DeviceChannels
        {
            get
            {
                // The first get, or any get after null was assigned, stores and returns a new
                // empty list, and later gets return that same instance.
                if (_deviceChannels == null)
                {
                    _deviceChannels = new List<TViewDeviceChannelType>();
                }
                return _deviceChannels;

            }
            set
            {
                _deviceChannels = value;
            }
        }

        public string SerialNum { get; set; }

        private DateTime _startTime { get; set; }
        public DateTime StartTime
        {
            get
            {
                return _startTime;
            }

            set
            {
                _startTime = value;
                // After the named event, OnPropertyChanged runs with no argument. Its parameter
                // has no CallerMemberName, so this second event carries a null name, which WPF
                // bindings read as every property having changed. The setters below repeat this
                // pattern.
                NotifyPropertyChanged("StartTime");
                OnPropertyChanged();
            }
        }

        private DateTime _firstAvailable;
        public DateTime FirstAvailable
        {
            get
            {
                return _firstAvailable;
            }

            set
            {
                _firstAvailable = value;
                NotifyPropertyChanged("FirstAvailable");
                OnPropertyChanged();
            }
        }

        private DateTime _lastAvailable;
        public DateTime LastAvailable
        {
            get
            {
                return _lastAvailable;
            }

            set
            {
                _lastAvailable = value;
                NotifyPropertyChanged("LastAvailable");
                OnPropertyChanged();
            }
        }

        private DateTime _endTime { get; set; }
        public DateTime EndTime
        {
            get
            {
                return _endTime;
            }

            set
            {
                _endTime = value;
                NotifyPropertyChanged("EndTime");
                OnPropertyChanged();
            }
        }




        private int _numberSamples { get; set; }
        public int NumberSamples
        {
            get
            {
                return _numberSamples;
            }

            set
            {
                _numberSamples = value;
                NotifyPropertyChanged("NumberSamples");
                OnPropertyChanged();
            }
        }




        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling member's name when the argument is left out,
        /// although the setters here pass it explicitly.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Copies the handler to a local before the null check, so the check and the call use the
        /// same handler list. Called with no argument, it sends a null property name.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }



        public bool GetPropertyHasStandardValues(string propertyName)
        {
            // No property offers standard values, and GetPropertyStandardValues returns null for
            // every name.
            return false;
        }

        public bool GetPropertyReadOnly(string propertyName)
        {
            // Every listed case and the fallback return true, so every property name reports
            // read-only.
            switch (propertyName)
            {
                case "PortNum":
                    return true;
                case "SampleRate":
                    return true;
                case "SerialNum":
                    return true;
                case "NumSamples":
                    return true;
                case "SensorName":
                    return true;
                case "StartTime":
                    return true;
                case "EndTime":
                    return true;
            }

            return true;
        }

        public IEnumerable<object> GetPropertyStandardValues(string propertyName)
        {
            return null;

        }

        public bool GetPropertyVisibility(string propertyName)
        {
            // PortNum, SampleRate and SerialNum are hidden, and any other name, listed or not, is
            // reported visible.
            switch (propertyName)
            {
                case "PortNum":
                    return false;
                case "SampleRate":
                    return false;
                case "SerialNum":
                    return false;
                case "SensorName":
                    return true;
                case "StartTime":
                    return true;
                case "EndTime":
                    return true;
                case "NumSamples":
                    return true;

            }

            return true;
        }
    }
}
