using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MireNia.ClassContent
{
    /// <summary>
    /// A channel of a timer and its switching times.
    /// </summary>
    public class TimerChannel : INotifyPropertyChanged
    {
        #region Fields
        private string _displayName;
        #endregion

        #region Properties
        /// <summary>
        /// Name of the channel as shown and printed.
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; OnPropertyChanged("DisplayName"); }
        }

        /// <summary>
        /// Switching times of the channel.
        /// </summary>
        public ObservableCollection<TimerTime> ItemTimerTime { get; } = new ObservableCollection<TimerTime>();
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
