namespace MireNia.ViewModel.PropertyGridTemp
{
    /// <summary>
    /// Editor part of an SBA reaction row: the reaction value with a blind position and a slat
    /// position, which ContentVm.ParameterAvailable25 enables only for the position reaction.
    /// </summary>
    public class ComboValueProperty : PropertyNotifier
    {
        #region Fields

        private bool _sbaSlatEnable;
        private bool _sbaBlindEnable;

        #endregion

        #region Properties

        /// <summary>
        /// Whether the slat position (the row's SlatValue) can be changed.
        /// </summary>
        public bool SbaSlatEnable
        {
            get { return _sbaSlatEnable; }
            set { SetField(ref _sbaSlatEnable, value); }
        }

        /// <summary>
        /// Whether the blind position (the row's BlindValue) can be changed.
        /// </summary>
        public bool SbaBlindEnable
        {
            get { return _sbaBlindEnable; }
            set { SetField(ref _sbaBlindEnable, value); }
        }

        #endregion
    }
}
