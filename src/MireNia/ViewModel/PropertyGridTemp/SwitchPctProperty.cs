using System.Windows;

namespace MireNia.ViewModel.PropertyGridTemp
{
    /// <summary>
    /// Editor part of a level row that can be switched off (scene, power-on and system-failure
    /// levels): a check box for "active" (the row's SceneChecked), the level slider (ScrollValue)
    /// and, where the device has them, colour-mode choice, colour temperature, RGB, white and SBA
    /// slat entries.
    /// </summary>
    public class SwitchPctProperty : PropertyNotifier
    {
        #region Fields

        private bool _tcRgbValueEnabled;
        private bool _sbaSlatEnable;

        #endregion

        private SwitchPctProperty()
        {
        }

        #region Properties

        /// <summary>
        /// Least level of the slider.
        /// </summary>
        public uint Min { get; private set; }

        /// <summary>
        /// Greatest level of the slider.
        /// </summary>
        public uint Max { get; private set; }

        /// <summary>
        /// Whether the row can be edited at all.
        /// </summary>
        public bool ParaEnabled { get; private set; }

        /// <summary>
        /// Least colour temperature accepted (K); with TcMax not above it, no limit applies.
        /// </summary>
        public int TcMin { get; private set; }

        /// <summary>
        /// Greatest colour temperature accepted (K).
        /// </summary>
        public int TcMax { get; private set; }

        /// <summary>
        /// Visibility of the colour-mode combo box (the row's ColorComboboxValue).
        /// </summary>
        public Visibility ColorComboboxVisibility { get; private set; }

        /// <summary>
        /// Visibility of the colour-temperature entry (the row's TcValue).
        /// </summary>
        public Visibility TcVisibility { get; private set; }

        /// <summary>
        /// Visibility of the RGB colour entry (the row's RgbValue).
        /// </summary>
        public Visibility RgbVisibility { get; private set; }

        /// <summary>
        /// Visibility of the white-channel entry (the row's WValue).
        /// </summary>
        public Visibility WVisibility { get; private set; }

        /// <summary>
        /// Visibility of the SBA slat entry (the row's SlatValue).
        /// </summary>
        public Visibility SlatVisibility { get; private set; }

        /// <summary>
        /// Whether the colour temperature, RGB and white entries can be changed; the light
        /// availability rules switch it with the level's active state and colour mode.
        /// </summary>
        public bool TcRgbValueEnabled
        {
            get { return _tcRgbValueEnabled; }
            set { SetField(ref _tcRgbValueEnabled, value); }
        }

        /// <summary>
        /// Whether the SBA slat entry can be changed; ContentVm.ParameterAvailable25 enables it for
        /// an active scene in work mode 0.
        /// </summary>
        public bool SbaSlatEnable
        {
            get { return _sbaSlatEnable; }
            set { SetField(ref _sbaSlatEnable, value); }
        }

        #endregion

        #region Builders

        /// <summary>
        /// A level editor from min to max; paraEnabled enables the row, tcMin/tcMax bound the
        /// colour temperature, the five visibilities show the colour-mode, colour-temperature, RGB,
        /// white and slat entries, and tcRgbValueEnabled is the starting state of the colour
        /// entries.
        /// </summary>
        public static SwitchPctProperty BuildReadWrite(uint min, uint max, bool paraEnabled, int tcMin, int tcMax,
            Visibility colorComboboxVisibility, Visibility tcVisibility, Visibility rgbVisibility,
            Visibility wVisibility, Visibility slatVisibility, bool tcRgbValueEnabled)
        {
            return new SwitchPctProperty
            {
                Min = min,
                Max = max,
                ParaEnabled = paraEnabled,
                TcMin = tcMin,
                TcMax = tcMax,
                ColorComboboxVisibility = colorComboboxVisibility,
                TcVisibility = tcVisibility,
                RgbVisibility = rgbVisibility,
                WVisibility = wVisibility,
                SlatVisibility = slatVisibility,
                TcRgbValueEnabled = tcRgbValueEnabled,
            };
        }

        #endregion
    }
}
