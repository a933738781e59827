/*
 * Keeps the per-device view of channels shown by the grid: a list of devices, each wrapping its
 * channels with show/hide flags, and the channel list of the one selected device. updateWindow is
 * the refresh handler. It rebuilds the device list from the main window model's devices, carrying
 * each device's and channel's visibility flag over from the previous list, then refreshes the
 * selected device's channels. Only the two-argument SwitchCurrentDevice records the selected
 * index. TV2CVisibilityChecked writes the device flag at that index, and the next refresh
 * preserves it.
 */
using ActiproSoftware.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;


namespace TViewClient_A
{
    public class TV2GridViewViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// While true, updateWindow changes nothing, and DeviceList and CurrentChannelList stay as
        /// they are until a refresh runs with it false.
        /// </summary>
        public bool lockUpdates = false;
        ObservableCollection<VisibleTV2ChannelListByTV2Model> _deviceList;

        public event PropertyChangedEventHandler PropertyChanged;

        ObservableCollection<VisibleChannelViewItem> _currentChannelList;

        Dictionary<String, bool> _itemVisibility;


        public ObservableCollection<VisibleTV2ChannelListByTV2Model> DeviceList
        {
            get
            {
                return _deviceList;
            }
            set
            {
                _deviceList = value;
                NotifyPropertyChanged("DeviceList");
                OnPropertyChanged();
            }
        }

        public ObservableCollection<VisibleChannelViewItem> CurrentChannelList
        {
            get
            {
                return _currentChannelList;
            }
            set
            {
                _currentChannelList = value;
                NotifyPropertyChanged("CurrentChannelList");
            }
        }

        public Dictionary<String, bool> ItemVisibility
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



        public TV2GridViewViewModel()
        {
            _deviceList = new ObservableCollection<VisibleTV2ChannelListByTV2Model>();
            _currentChannelList = new ObservableCollection<VisibleChannelViewItem>();
            // Assigned through the property, so change events are raised, though nothing can be
            // subscribed yet.
            ItemVisibility = new Dictionary<string, bool>();
        }
        /// <summary>
        /// The sender must be a MainWindowViewModel; any other sender throws InvalidCastException
        /// at the cast.
        /// </summary>
        public void updateWindow(object sender, EventArgs e)
        {
            if (lockUpdates == false)
            {
                MainWindowViewModel senderGO = (MainWindowViewModel)sender;

                ObservableCollection<VisibleTV2ChannelListByTV2Model> newDeviceList = new ObservableCollection<VisibleTV2ChannelListByTV2Model>();

                foreach (TV2ChannelListByTV2Model device in senderGO.DeviceList)
                {
                    // Matches the previous entry by serial number. With duplicates the first match
                    // wins, and a device not seen before is shown.
                    VisibleTV2ChannelListByTV2Model firstPriorDevice = DeviceList.Where(dev => dev.SerialNumber == device.Device.SerialNumber).FirstOrDefault();

                    bool itemVis = true;
                    bool vis = true;
                    if (firstPriorDevice != null)
                    {
                        itemVis = firstPriorDevice.ItemVisibility;
                    }
                    else
                    {
                        itemVis = true;
                    }

                    var newVisibleDevice = new VisibleTV2ChannelListByTV2Model
                    {
                        DeviceID = device.Device.Location,
                        SerialNumber = device.Device.SerialNumber,
                        ItemVisibility = itemVis
                    };
                    foreach (TV2ChannelViewItem channel in device.ChannelList)
                    {
                        if (firstPriorDevice != null)
                        {
                            // Channels are matched by channelID only within the same prior device.
                            // Example: serial A was hidden and its channel X was hidden. If A now
                            // reports X and Y, A and X stay hidden and Y is shown, while a new
                            // serial B is shown with all its channels.
                            var firstPriorVisibleChannel = firstPriorDevice.ChannelList.Where(chan => chan.ChannelItem.channelID == channel.channelID).FirstOrDefault();
                            if (firstPriorVisibleChannel != null)
                            {
                                vis = firstPriorVisibleChannel.ItemVisibility;
                            }
                            else
                            {
                                vis = true;
                            }
                        }
                        else
                        {
                            vis = true;
                        }

                        // The wrapper is new on each refresh, but ChannelItem is the same channel
                        // object held in the main window model's list.
                        var newVisibleChannel = new VisibleChannelViewItem
                        {
                            ChannelItem = channel,
                            ItemVisibility = vis
                        };
                        newVisibleDevice.ChannelList.Add(newVisibleChannel);
                    }
                    newDeviceList.Add(newVisibleDevice);
                }
                // The whole list is swapped in one assignment, so listeners see one DeviceList
                // change. The current device's channels then show the new readings.
                DeviceList = newDeviceList;
                SwitchCurrentDevice(currentDevice);
            }

        }

        /// <summary>
        /// An index below zero or past the end leaves CurrentChannelList unchanged. The new
        /// collection holds the same wrapper objects as the device's ChannelList, so a flag changed
        /// through the current list is the one updateWindow reads next time.
        /// </summary>
        public void SwitchCurrentDevice(int index)
        {
            if (index >= 0 && DeviceList.Count() > index)
            {
                var devicesvisibleList = new ObservableCollection<VisibleChannelViewItem>();
                foreach (var visibleChannel in DeviceList[index].ChannelList)
                {
                    devicesvisibleList.Add(visibleChannel);
                }
                CurrentChannelList = devicesvisibleList;
            }
        }

        /// <summary>
        /// Set only by the two-argument SwitchCurrentDevice and starts at 0, so refreshes show the
        /// first device's channels until another is chosen. It can hold an out-of-range index,
        /// which the methods that read it skip.
        /// </summary>
        private int currentDevice;

        /// <summary>
        /// Shows the channels of the device at index and sets whether that TV2 is shown (the TV2 box
        /// of the configuration window).
        /// </summary>
        public void SwitchCurrentDevice(int index, bool? tv2Visible)
        {
            // Switching first and then recording the index makes the TV2 flag below go to the
            // newly chosen device.
            SwitchCurrentDevice(index);
            currentDevice = index;
            // A null argument leaves the device's visibility flag as it is.
            if (tv2Visible.HasValue)
                TV2CVisibilityChecked(tv2Visible.Value);
        }

        public void TV2CVisibilityChecked(bool visible)
        {
            // The bounds check covers an index recorded before the list shrank, or one that was
            // never valid.
            if (currentDevice >= 0 && currentDevice < DeviceList.Count)
                DeviceList[currentDevice].ItemVisibility = visible;
        }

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
