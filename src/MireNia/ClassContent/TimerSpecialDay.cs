namespace MireNia.ClassContent
{
    /// <summary>
    /// A special day of a timer: a date range, active or not, with a description.
    /// </summary>
    public class TimerSpecialDay : TimerHoliday
    {
        #region Fields
        private string _description = "";
        #endregion

        #region Properties
        /// <summary>
        /// Text describing the special day.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; OnPropertyChanged("Description"); }
        }
        #endregion
    }
}
