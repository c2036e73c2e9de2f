namespace MireNia.ViewModel.PropertyGridTemp
{
    /// <summary>
    /// Duration editor part of a property-grid row, entered as minutes and seconds (the row's
    /// ValueMinute and ValueSecond); the parameter stores the total in seconds, and Min and Max
    /// are in seconds.
    /// </summary>
    public class TimeSecondsProperty : TimeProperty
    {
        private TimeSecondsProperty(uint min, uint max) : base(min, max)
        {
        }

        #region Builders

        /// <summary>
        /// An editable duration between min and max seconds.
        /// </summary>
        public static new TimeSecondsProperty BuildReadWrite(uint min, uint max)
        {
            return new TimeSecondsProperty(min, max);
        }

        #endregion
    }
}
