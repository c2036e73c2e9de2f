using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MireNia.ClassContent
{
    /// <summary>
    /// A node of the DALI group tree: one of the 16 groups and the devices in it.
    /// </summary>
    public class GroupDataItem : INotifyPropertyChanged
    {
        #region Fields
        private string _header;
        #endregion

        #region Properties
        /// <summary>
        /// Group number, 0-15.
        /// </summary>
        public int Num { get; set; }

        /// <summary>
        /// Text of the node, containing the localised group label.
        /// </summary>
        public string Header
        {
            get { return _header; }
            set { _header = value; OnPropertyChanged("Header"); }
        }

        /// <summary>
        /// Devices in the group.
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
