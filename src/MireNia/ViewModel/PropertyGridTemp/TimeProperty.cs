namespace MireNia.ViewModel.PropertyGridTemp
{
    /// <summary>
    /// Time-of-day editor part of a property-grid row (hours and minutes); the row's Value is a
    /// DateTime and the parameter stores minutes since midnight. TimeSecondsProperty, the
    /// duration editor part, is the same in seconds.
    /// </summary>
    public class TimeProperty : PropertyNotifier
    {
        #region Fields

        private bool _paraEnabled = true;

        #endregion

        protected TimeProperty(uint min, uint max)
        {
            Min = min;
            Max = max;
        }

        #region Properties

        /// <summary>
        /// Earliest time accepted, in minutes since midnight.
        /// </summary>
        public uint Min { get; }

        /// <summary>
        /// Latest time accepted, in minutes since midnight.
        /// </summary>
        public uint Max { get; }

        /// <summary>
        /// Whether the time can be changed; the timer rules switch it.
        /// </summary>
        public bool ParaEnabled
        {
            get { return _paraEnabled; }
            set { SetField(ref _paraEnabled, value); }
        }

        #endregion

        #region Builders

        /// <summary>
        /// An editable time between min and max minutes since midnight.
        /// </summary>
        public static TimeProperty BuildReadWrite(uint min, uint max)
        {
            return new TimeProperty(min, max);
        }

        #endregion
    }
}
