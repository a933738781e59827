using ActiproSoftware.Windows.Controls.Grids.PropertyData;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xaml;

namespace TViewClient_A
{
    /// <summary>
    /// This class handles the settings configuration window view model. Directly references the 
    /// 'svae and update' and 'cancel' buttons in the settings menu of the tview client.
    /// Essentially the model for the view of the settings window (View model in MVVM structure)
    /// Most of the same calls to the ini files are utilized in this class as well with
    /// flags to control 'live' changes and when to keep settings changed.
    /// </summary>
    class SettingsWindowViewModel
    {

        /// <summary>
        /// Rather similar setup to the chart settings/property grid but
        /// this one has the extra category which is wrote in the property class.
        /// The events included in this class on the other hand are very important since
        /// these determine to keep or revert to old settings.
        /// </summary>
        SettingsProperties _properties;
        /// <summary>Event raised when a property on this object has a new value.</summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// These attributes are read through TypeDescriptor, which property grids use for the
        /// category, description and shown name.
        /// </summary>
        [CategoryAttribute("Settings")]
        [DescriptionAttribute("Test Settings object")]
        [DisplayName("test settings")]
        public SettingsProperties Properties
        {
            get
            {
                return _properties;
            }
            set
            {
                // Each assignment raises PropertyChanged twice. It fires once with the name
                // "Properties" and once with a null name, which WPF bindings treat as all
                // properties changed.
                _properties = value;
                this.NotifyPropertyChanged();   // see below, this invokes the PropertyChange handlers
                this.OnPropertyChanged();       // see below, this invokes the PropertyChange handlers

            }
        }

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Called without an argument it passes null rather than a member name.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }


    }
}
