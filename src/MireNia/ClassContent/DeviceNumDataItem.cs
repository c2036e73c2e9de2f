using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MireNia.ClassContent
{
    /// <summary>
    /// A node of the device-number tree: one device-number slot and the device assigned to it.
    /// </summary>
    public class DeviceNumDataItem : INotifyPropertyChanged
    {
        #region Fields
        private string _header;
        #endregion

        #region Properties
        /// <summary>
        /// Device-number slot the node stands for.
        /// </summary>
        public int Num { get; set; }

        /// <summary>
        /// Text of the node, containing the localised device label.
        /// </summary>
        public string Header
        {
            get { return _header; }
            set { _header = value; OnPropertyChanged("Header"); }
        }

        /// <summary>
        /// Devices assigned to the slot.
        /// </summary>
        public ObservableCollection<DaliDevice> Items { get; } = new ObservableCollection<DaliDevice>();
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
