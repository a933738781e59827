/*
 * Groups one device with the channel rows shown under it, and raises PropertyChanged when the
 * group's device, rows or visibility is replaced through a property. MainWindowViewModel fills
 * ChannelList with the same row objects it puts in its flat channel list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TViewService;

namespace TViewClient_A
{
    public class TV2ChannelListByTV2Model : INotifyPropertyChanged
    {
        private ObservableCollection<TV2ChannelViewItem> _channelList;
        private TViewDBDeviceInfo _device;

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<TV2ChannelViewItem> ChannelList
        {
            get => _channelList;
            set
            {
                _channelList = value;
                this.NotifyPropertyChanged("ChannelList");
                this.OnPropertyChanged(null);
            }
        }

        public TViewDBDeviceInfo Device
        {
            get => _device;
            set
            {
                _device = value;
                this.NotifyPropertyChanged("Device");
                this.OnPropertyChanged(null);
            }
        }
        public bool IsVisible
        {
            get => isVisible;
            set
            {
                isVisible = value;
                this.NotifyPropertyChanged("IsVisible");
                this.OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Public field defaulting to true; writing it directly skips the notifications that
        /// IsVisible raises.
        /// </summary>
        public bool isVisible = true;

        public TV2ChannelListByTV2Model()
        {
            // Starts with an empty row collection, so callers can add rows without creating one.
            _channelList = new ObservableCollection<TV2ChannelViewItem>();
        }

        /// <summary>The device and a line for each of its channels, for the views that list devices without a template.</summary>
        public override string ToString()
        {
            // Example: location L, serial S and two rows give "L : S", then each row's own
            // ToString text on a new line indented four spaces. Device must be set, since its
            // members are read unconditionally.
            return Device.Location + " : " + Device.SerialNumber + string.Concat(ChannelList.Select(channel => Environment.NewLine + "    " + channel));
        }

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
