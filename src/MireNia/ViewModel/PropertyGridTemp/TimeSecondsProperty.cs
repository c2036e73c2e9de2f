namespace MireNia.ViewModel.PropertyGridTemp
{
    /// <summary>
    /// Duration editor part of a property-grid row, entered as minutes and seconds (the row's
    /// ValueMinute and ValueSecond); the parameter stores the total in seconds.
    /// </summary>
    public class TimeSecondsProperty : PropertyNotifier
    {
        #region Fields

        private bool _paraEnabled = true;

        #endregion

        private TimeSecondsProperty(uint min, uint max)
        {
            Min = min;
            Max = max;
        }

        #region Properties

        /// <summary>
        /// Shortest duration accepted, in seconds.
        /// </summary>
        public uint Min { get; }

        /// <summary>
        /// Longest duration accepted, in seconds.
        /// </summary>
        public uint Max { get; }

        /// <summary>
        /// Whether the duration can be changed; the availability rules switch it.
        /// </summary>
        public bool ParaEnabled
        {
            get { return _paraEnabled; }
            set { SetField(ref _paraEnabled, value); }
        }

        #endregion

        #region Builders

        /// <summary>
        /// An editable duration between min and max seconds.
        /// </summary>
        public static TimeSecondsProperty BuildReadWrite(uint min, uint max)
        {
            return new TimeSecondsProperty(min, max);
        }

        #endregion
    }
}
