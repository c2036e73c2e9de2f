namespace MireNia.ViewModel.PropertyGridTemp
{
    /// <summary>
    /// Slider editor part of a property-grid row (the row's ScrollValue), with the range and step
    /// of the parameter.
    /// </summary>
    public class PercentProperty : PropertyNotifier
    {
        #region Fields

        private bool _paraEnabled = true;

        #endregion

        private PercentProperty(uint min, uint max, int step)
        {
            Min = min;
            Max = max;
            Step = step;
        }

        #region Properties

        /// <summary>
        /// Least value of the slider.
        /// </summary>
        public uint Min { get; }

        /// <summary>
        /// Greatest value of the slider.
        /// </summary>
        public uint Max { get; }

        /// <summary>
        /// Step the slider moves by.
        /// </summary>
        public int Step { get; }

        /// <summary>
        /// Whether the value can be changed; the availability rules switch it.
        /// </summary>
        public bool ParaEnabled
        {
            get { return _paraEnabled; }
            set { SetField(ref _paraEnabled, value); }
        }

        #endregion

        #region Builders

        /// <summary>
        /// An editable value from min to max in steps of step.
        /// </summary>
        public static PercentProperty BuildReadWrite(uint min, uint max, int step)
        {
            return new PercentProperty(min, max, step);
        }

        #endregion
    }
}
