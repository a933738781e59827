/*
 * Represents one TV2 device in the grid: its serial number, a display ID, a show/hide flag and the
 * wrapped list of its channels. The grid view model builds a new instance per device on each
 * refresh. It sets DeviceID from the device's location and copies ItemVisibility from the previous
 * instance with the same serial number.
 */
using ActiproSoftware.Windows;


using System.ComponentModel;

using System.Collections.ObjectModel;

using System.Windows;
using System.Runtime.CompilerServices;


namespace TViewClient_A
{
    public class VisibleTV2ChannelListByTV2Model : INotifyPropertyChanged
    {

        /// <summary>
        /// The key that refreshes match on. Unlike the other properties, it raises no change event
        /// when set.
        /// </summary>
        public string SerialNumber { get; set; }
        string _deviceID;
        public string DeviceID
        {
            get
            {
                return _deviceID;
            }
            set
            {
                _deviceID = value;
                NotifyPropertyChanged("DeviceID");
                OnPropertyChanged();
            }
        }

        bool _itemVisibility;
        public bool ItemVisibility
        {
            get
            {
                return _itemVisibility;
            }
            set
            {
                _itemVisibility = value;
                NotifyPropertyChanged("ItemVisibility");
                OnPropertyChanged();
            }
        }

        ObservableCollection<VisibleChannelViewItem> _channelList;
        public ObservableCollection<VisibleChannelViewItem> ChannelList
        {
            get
            {
                return _channelList;
            }
            set
            {
                _channelList = value;
                NotifyPropertyChanged("ChannelList");
                OnPropertyChanged();
            }
        }

        public VisibleTV2ChannelListByTV2Model()
        {
            // Created here so refresh code can add channels straight away. Adding raises
            // CollectionChanged on the collection, not PropertyChanged on this object.
            _channelList = new ObservableCollection<VisibleChannelViewItem>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }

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
