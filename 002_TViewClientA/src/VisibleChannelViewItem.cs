/*
 * Pairs one channel with a flag for whether the grid shows it, and both setters raise change
 * events so bound views follow either change. The grid view model creates a new wrapper on each
 * refresh and copies the flag from the previous wrapper whose channel has the same channelID.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace TViewClient_A
{
    public class VisibleChannelViewItem : INotifyPropertyChanged
    {
        bool _itemVisibility;
        TV2ChannelViewItem _channelItem;
        public event PropertyChangedEventHandler PropertyChanged;
        public bool ItemVisibility
        {
            get
            {
                return _itemVisibility;
            }
            set
            {
                // Raises "ItemVisibility" and then a null-named event, which bindings take as all
                // properties changed.
                _itemVisibility = value;
                NotifyPropertyChanged("ItemVisibility");
                OnPropertyChanged();
            }
        }

        public TV2ChannelViewItem ChannelItem
        {
            get
            {
                return _channelItem;
            }
            set
            {
                _channelItem = value;
                NotifyPropertyChanged("ChannelItem");
                OnPropertyChanged();
            }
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
