using System.Windows;

namespace MireNia.ViewModel.PropertyGridTemp
{
    /// <summary>
    /// Check-box editor part of a property-grid row. Besides the enabled state it carries the
    /// visibility of the group label shown next to the check box (the text is the row's
    /// CheckBoxText, set by ContentVm.GenerateMultiChannelGroup).
    /// </summary>
    public class BooleanProperty : PropertyNotifier
    {
        #region Fields

        private bool _paraEnabled = true;
        private Visibility _textBlockVisibility = Visibility.Collapsed;

        #endregion

        private BooleanProperty()
        {
        }

        #region Properties

        /// <summary>
        /// Whether the check box can be changed; the availability rules switch it.
        /// </summary>
        public bool ParaEnabled
        {
            get { return _paraEnabled; }
            set { SetField(ref _paraEnabled, value); }
        }

        /// <summary>
        /// Visibility of the group label next to the check box; hidden until the code shows it.
        /// </summary>
        public Visibility TextBlockVisibility
        {
            get { return _textBlockVisibility; }
            set { SetField(ref _textBlockVisibility, value); }
        }

        #endregion

        #region Builders

        /// <summary>
        /// An editable check box.
        /// </summary>
        public static BooleanProperty BuildReadWrite()
        {
            return new BooleanProperty();
        }

        #endregion
    }
}
