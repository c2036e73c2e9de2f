using System.Windows.Media;

namespace MireNia.ViewModel.PropertyGridTemp
{
    /// <summary>
    /// Caption part of a property-grid row: the (localised) section it is grouped under, its label
    /// and help text, and the colours the code uses to mark it (background LightYellow = differs
    /// from the default, foreground SaddleBrown = not written to the device yet).
    /// </summary>
    public class DisplayProperty : PropertyNotifier
    {
        #region Fields

        private Brush _backGroundColor = Brushes.White;
        private Brush _foreGroundColor = Brushes.DarkBlue;

        #endregion

        /// <summary>
        /// Caption of a row; callers pass the texts already localised.
        /// </summary>
        public DisplayProperty(string category, string displayName, string description)
        {
            Category = category;
            DisplayName = displayName;
            Description = description;
        }

        #region Properties

        /// <summary>
        /// Group label; consecutive rows with the same category are shown under one heading.
        /// </summary>
        public string Category { get; }

        /// <summary>
        /// Label of the row.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// Help text, shown as the label's tool tip.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Row background; White normally, LightYellow when the value differs from its default.
        /// </summary>
        public Brush BackGroundColor
        {
            get { return _backGroundColor; }
            set { SetField(ref _backGroundColor, value); }
        }

        /// <summary>
        /// Label colour; DarkBlue normally, SaddleBrown when the value is not written yet.
        /// </summary>
        public Brush ForeGroundColor
        {
            get { return _foreGroundColor; }
            set { SetField(ref _foreGroundColor, value); }
        }

        #endregion
    }
}
