using System;
using System.ComponentModel;

namespace MireNia.ClassContent
{
    /// <summary>
    /// A special day of a timer: a date range, active or not, with a description.
    /// </summary>
    public class TimerSpecialDay : INotifyPropertyChanged
    {
        #region Fields
        private bool _active;
        private DateTime _startDate;
        private DateTime _endDate;
        private string _description = "";
        #endregion

        #region Properties
        /// <summary>
        /// Position of the entry in the timer's list, 0-based.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Id of the timer (MainEquipment) the entry belongs to.
        /// </summary>
        public int BelongToMain { get; set; }

        /// <summary>
        /// Id of the project the entry belongs to.
        /// </summary>
        public int BelongToProject { get; set; }

        public bool Active
        {
            get { return _active; }
            set { _active = value; OnPropertyChanged("Active"); }
        }

        /// <summary>
        /// First day of the range.
        /// </summary>
        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; OnPropertyChanged("StartDate"); }
        }

        /// <summary>
        /// Last day of the range.
        /// </summary>
        public DateTime EndDate
        {
            get { return _endDate; }
            set { _endDate = value; OnPropertyChanged("EndDate"); }
        }

        /// <summary>
        /// Text describing the special day.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; OnPropertyChanged("Description"); }
        }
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
