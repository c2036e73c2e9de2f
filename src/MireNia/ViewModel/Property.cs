using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using MireNia.ViewModel.PropertyGridTemp;

namespace MireNia.ViewModel
{
    /// <summary>
    /// Editor a property-grid row is shown with; ContentVm.paraChanged reads it to map the row's
    /// value back to its Parameter.
    /// </summary>
    public enum PropertyType
    {
        /// <summary>Check box; Value is a bool.</summary>
        BooleanType,
        /// <summary>Time of day; Value is a DateTime.</summary>
        TimeType,
        /// <summary>Duration; ValueMinute and ValueSecond.</summary>
        TimeSecondsType,
        /// <summary>Slider; ScrollValue.</summary>
        PercentType,
        /// <summary>Level that can be switched off; SceneChecked, ScrollValue and the colour values.</summary>
        SwitchPctType,
        /// <summary>Whole number; Value is an int.</summary>
        DecimalType,
        /// <summary>Choice of a dictionary; Value is the chosen int.</summary>
        DecimalDictionaryType,
        /// <summary>One check box of a multiple choice; Value is a bool.</summary>
        MultiChoiceType,
        /// <summary>SBA reaction; Value is an int, with BlindValue and SlatValue.</summary>
        ComboValueType,
        /// <summary>Colour; RgbValue and WValue.</summary>
        ColorType,
    }

    /// <summary>
    /// One row of the parameter property grid (ContentVm.PropertyCollection), mirroring a
    /// Parameter: SectionName + Name is the parameter's key in the device's Paras. The value the
    /// grid edits sits in Value or in the view values its PropertyType names; the editor part
    /// matching PropertyType carries the range and the enabled state, and DisplayProperty the
    /// caption and colours. Every change is notified: the grid binds to the row, and
    /// ContentVm.paraChanged, subscribed to PropertyChanged, writes the edit back into the
    /// Parameter.
    /// </summary>
    public class Property : PropertyNotifier
    {
        #region Fields

        private object _value;
        private double _scrollValue;
        private string _valueString;
        private int _valueMinute;
        private int _valueSecond;
        private bool _sceneChecked;
        private int _colorComboboxValue;
        private int? _tcValue;
        private Color _rgbValue;
        private int _wValue;
        private int _blindValue;
        private int _slatValue;
        private Visibility _isShow = Visibility.Visible;
        private string _checkBoxText;

        #endregion

        #region Identity

        /// <summary>
        /// Id of the parameter the row was built from.
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// Parameter name (a language key, e.g. LNG_PARAM_MAX_LEVEL).
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Section of the parameter (a language key).
        /// </summary>
        public string SectionName { get; private set; }

        /// <summary>
        /// Editor the row is shown with.
        /// </summary>
        public PropertyType PropertyType { get; private set; }

        #endregion

        #region Parts

        /// <summary>
        /// Caption and colours; null for a row that was never built.
        /// </summary>
        public DisplayProperty DisplayProperty { get; private set; }

        /// <summary>
        /// Editor part of a BooleanType row.
        /// </summary>
        public BooleanProperty BooleanProperty { get; private set; }

        /// <summary>
        /// Editor part of a TimeType row.
        /// </summary>
        public TimeProperty TimeProperty { get; private set; }

        /// <summary>
        /// Editor part of a TimeSecondsType row.
        /// </summary>
        public TimeSecondsProperty TimeSecondsProperty { get; private set; }

        /// <summary>
        /// Editor part of a PercentType row.
        /// </summary>
        public PercentProperty PercentProperty { get; private set; }

        /// <summary>
        /// Editor part of a SwitchPctType row.
        /// </summary>
        public SwitchPctProperty SwitchPctProperty { get; private set; }

        /// <summary>
        /// Editor part of a DecimalType row.
        /// </summary>
        public DecimalProperty DecimalProperty { get; private set; }

        /// <summary>
        /// Editor part of a DecimalDictionaryType row.
        /// </summary>
        public DecimalDictionaryProperty DecimalDictionaryProperty { get; private set; }

        /// <summary>
        /// Editor part of a ComboValueType row.
        /// </summary>
        public ComboValueProperty ComboValueProperty { get; private set; }

        #endregion

        #region Values

        /// <summary>
        /// The row's value: bool for check boxes, DateTime for times, int for numbers, choices and
        /// durations (in seconds) and for the level of percent and switch rows as built.
        /// </summary>
        public object Value
        {
            get { return _value; }
            set { SetField(ref _value, value); }
        }

        /// <summary>
        /// Slider position of percent and switch rows.
        /// </summary>
        public double ScrollValue
        {
            get { return _scrollValue; }
            set { SetField(ref _scrollValue, value); }
        }

        /// <summary>
        /// Text of the value as the parameter renders it (e.g. with its unit), shown by the slider.
        /// </summary>
        public string ValueString
        {
            get { return _valueString; }
            set { SetField(ref _valueString, value); }
        }

        /// <summary>
        /// The parameter's multiplier text (e.g. "x 10 ms"), shown as the value text's tool tip.
        /// </summary>
        public string MultipleString { get; private set; }

        /// <summary>
        /// Minutes of a duration.
        /// </summary>
        public int ValueMinute
        {
            get { return _valueMinute; }
            set { SetField(ref _valueMinute, value); }
        }

        /// <summary>
        /// Seconds of a duration (0 to 59).
        /// </summary>
        public int ValueSecond
        {
            get { return _valueSecond; }
            set { SetField(ref _valueSecond, value); }
        }

        /// <summary>
        /// Whether the level of a switch row is active.
        /// </summary>
        public bool SceneChecked
        {
            get { return _sceneChecked; }
            set { SetField(ref _sceneChecked, value); }
        }

        /// <summary>
        /// Entries of the colour-mode combo box of a switch row.
        /// </summary>
        public List<string> ColorComboboxItems { get; private set; }

        /// <summary>
        /// Chosen colour mode of a switch row (0 = level only).
        /// </summary>
        public int ColorComboboxValue
        {
            get { return _colorComboboxValue; }
            set { SetField(ref _colorComboboxValue, value); }
        }

        /// <summary>
        /// Colour temperature in K; null when not set.
        /// </summary>
        public int? TcValue
        {
            get { return _tcValue; }
            set { SetField(ref _tcValue, value); }
        }

        /// <summary>
        /// RGB colour.
        /// </summary>
        public Color RgbValue
        {
            get { return _rgbValue; }
            set { SetField(ref _rgbValue, value); }
        }

        /// <summary>
        /// White channel (0 to 255).
        /// </summary>
        public int WValue
        {
            get { return _wValue; }
            set { SetField(ref _wValue, value); }
        }

        /// <summary>
        /// Blind position of an SBA reaction.
        /// </summary>
        public int BlindValue
        {
            get { return _blindValue; }
            set { SetField(ref _blindValue, value); }
        }

        /// <summary>
        /// Slat position of an SBA reaction or scene.
        /// </summary>
        public int SlatValue
        {
            get { return _slatValue; }
            set { SetField(ref _slatValue, value); }
        }

        #endregion

        #region View state

        /// <summary>
        /// Whether the grid shows the row.
        /// </summary>
        public Visibility IsShow
        {
            get { return _isShow; }
            set { SetField(ref _isShow, value); }
        }

        /// <summary>
        /// Group label shown next to a check box (e.g. "G3"), visible per
        /// BooleanProperty.TextBlockVisibility.
        /// </summary>
        public string CheckBoxText
        {
            get { return _checkBoxText; }
            set { SetField(ref _checkBoxText, value); }
        }

        #endregion

        #region Builders

        /// <summary>
        /// A check box row.
        /// </summary>
        public static Property BuildBoolean(int id, string name, string sectionName, bool value, DisplayProperty displayProperty,
            BooleanProperty booleanProperty)
        {
            Property property = Build(id, name, sectionName, PropertyType.BooleanType, displayProperty, value);
            property.BooleanProperty = booleanProperty;
            return property;
        }

        /// <summary>
        /// A time-of-day row; value is in minutes since midnight (e.g. 465 is 07:45).
        /// </summary>
        public static Property BuildTime(int id, string name, string sectionName, int value, DisplayProperty displayProperty,
            TimeProperty timeProperty)
        {
            Property property = Build(id, name, sectionName, PropertyType.TimeType, displayProperty, DateTime.Today.AddMinutes(value));
            property.TimeProperty = timeProperty;
            return property;
        }

        /// <summary>
        /// A duration row; value is in seconds and is split into minutes and seconds (150 is 2:30).
        /// </summary>
        public static Property BuildTimeSeconds(int id, string name, string sectionName, int value, DisplayProperty displayProperty,
            TimeSecondsProperty timeSecondsProperty)
        {
            Property property = Build(id, name, sectionName, PropertyType.TimeSecondsType, displayProperty, value);
            property._valueMinute = value / 60;
            property._valueSecond = value % 60;
            property.TimeSecondsProperty = timeSecondsProperty;
            return property;
        }

        /// <summary>
        /// A slider row; valueString is the value's text and multipleString the parameter's
        /// multiplier text.
        /// </summary>
        public static Property BuildPercent(int id, string name, string sectionName, int value, string valueString, string multipleString,
            DisplayProperty displayProperty, PercentProperty percentProperty)
        {
            Property property = Build(id, name, sectionName, PropertyType.PercentType, displayProperty, value);
            property._scrollValue = value;
            property._valueString = valueString;
            property.MultipleString = multipleString;
            property.PercentProperty = percentProperty;
            return property;
        }

        /// <summary>
        /// A level row that can be switched off. A level of 101 or 255 means not active (the check
        /// box starts cleared); the slider starts at the level, kept within the editor's range.
        /// The colour-mode entries, colour-mode choice, colour temperature, RGB colour, white
        /// value and slat value are the starting values of the other entries.
        /// </summary>
        public static Property BuildSwitchPct(int id, string name, string sectionName, int value, DisplayProperty displayProperty,
            SwitchPctProperty switchPctProperty, List<string> colorComboboxItems, int colorComboboxValue, int tcValue, Color rgbValue,
            int wValue, int slatValue)
        {
            Property property = Build(id, name, sectionName, PropertyType.SwitchPctType, displayProperty, value);
            property._sceneChecked = value != 101 && value != 255;
            double scrollValue = value;
            if (switchPctProperty != null)
            {
                scrollValue = Math.Max(switchPctProperty.Min, Math.Min(switchPctProperty.Max, scrollValue));
            }
            property._scrollValue = scrollValue;
            property.ColorComboboxItems = colorComboboxItems;
            property._colorComboboxValue = colorComboboxValue;
            property._tcValue = tcValue;
            property._rgbValue = rgbValue;
            property._wValue = wValue;
            property._slatValue = slatValue;
            property.SwitchPctProperty = switchPctProperty;
            return property;
        }

        /// <summary>
        /// A whole-number row.
        /// </summary>
        public static Property BuildDecimal(int id, string name, string sectionName, int value, DisplayProperty displayProperty,
            DecimalProperty decimalProperty)
        {
            Property property = Build(id, name, sectionName, PropertyType.DecimalType, displayProperty, value);
            property.DecimalProperty = decimalProperty;
            return property;
        }

        /// <summary>
        /// A choice row; value is the chosen choice's Id.
        /// </summary>
        public static Property BuildDecimalDictionary(int id, string name, string sectionName, int value, DisplayProperty displayProperty,
            DecimalDictionaryProperty decimalDictionaryProperty)
        {
            Property property = Build(id, name, sectionName, PropertyType.DecimalDictionaryType, displayProperty, value);
            property.DecimalDictionaryProperty = decimalDictionaryProperty;
            return property;
        }

        /// <summary>
        /// An SBA reaction row: the reaction value with its blind and slat positions.
        /// </summary>
        public static Property BuildComboValue(int id, string name, string sectionName, int value, DisplayProperty displayProperty,
            ComboValueProperty comboValueProperty, int blindValue, int slatValue)
        {
            Property property = Build(id, name, sectionName, PropertyType.ComboValueType, displayProperty, value);
            property._blindValue = blindValue;
            property._slatValue = slatValue;
            property.ComboValueProperty = comboValueProperty;
            return property;
        }

        /// <summary>
        /// A colour row: RGB colour and white value.
        /// </summary>
        public static Property BuildColor(int id, string name, string sectionName, Color rgbValue, int wValue, DisplayProperty displayProperty)
        {
            Property property = Build(id, name, sectionName, PropertyType.ColorType, displayProperty, null);
            property._rgbValue = rgbValue;
            property._wValue = wValue;
            return property;
        }

        private static Property Build(int id, string name, string sectionName, PropertyType propertyType, DisplayProperty displayProperty,
            object value)
        {
            return new Property
            {
                Id = id,
                Name = name,
                SectionName = sectionName,
                PropertyType = propertyType,
                DisplayProperty = displayProperty,
                _value = value,
            };
        }

        #endregion
    }
}
