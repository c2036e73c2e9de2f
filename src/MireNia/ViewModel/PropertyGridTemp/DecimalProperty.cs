namespace MireNia.ViewModel.PropertyGridTemp
{
    /// <summary>
    /// Whole-number editor part of a property-grid row (e.g. a time in hours), with the range of the
    /// parameter.
    /// </summary>
    public class DecimalProperty
    {
        private DecimalProperty(uint min, uint max)
        {
            Min = min;
            Max = max;
        }

        #region Properties

        /// <summary>
        /// Least value accepted.
        /// </summary>
        public uint Min { get; }

        /// <summary>
        /// Greatest value accepted.
        /// </summary>
        public uint Max { get; }

        #endregion

        #region Builders

        /// <summary>
        /// An editable whole number from min to max.
        /// </summary>
        public static DecimalProperty BuildReadWrite(uint min, uint max)
        {
            return new DecimalProperty(min, max);
        }

        #endregion
    }
}
