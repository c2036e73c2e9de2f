using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using MireNia.ViewModel;
using MireNia.ViewModel.PropertyGridTemp;
using ColorPicker = PropertyTools.Wpf.ColorPicker;

/// <summary>
/// The parameter grid of the content screen (content.xaml, LocalPropertyGrid): one row per
/// <see cref="Property"/> of ItemsSource, with the row's label and an editor fitting its
/// PropertyType, under a heading for each run of rows of the same category. Everything the code
/// changes on a row (value, enabled state, visibility, colours, group label) is bound, so the grid
/// follows it; edits go into the row, whose PropertyChanged ContentVm.paraChanged handles.
/// Without a source set, ItemsSource is bound to PropertyCollection of the DataContext (the
/// screen's ContentVm).
/// </summary>
public class PropertyGrid : UserControl
{
    #region Fields

    /// <summary>
    /// Shared-size group of the label column, so all labels line up.
    /// </summary>
    private const string LabelColumnGroup = "PropertyGridLabel";

    private readonly StackPanel _rows;
    private INotifyCollectionChanged _observedSource;
    private bool _rebuildPending;

    #endregion

    public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
        "ItemsSource", typeof(IEnumerable), typeof(PropertyGrid), new PropertyMetadata(null, OnItemsSourceChanged));

    public PropertyGrid()
    {
        _rows = new StackPanel();
        Grid.SetIsSharedSizeScope(_rows, true);
        Content = new ScrollViewer
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            Content = _rows,
        };
        SetBinding(ItemsSourceProperty, new Binding("PropertyCollection"));
    }

    #region Properties

    /// <summary>
    /// The rows shown; a collection that notifies changes (ObservableCollection) is followed.
    /// </summary>
    public IEnumerable ItemsSource
    {
        get { return (IEnumerable)GetValue(ItemsSourceProperty); }
        set { SetValue(ItemsSourceProperty, value); }
    }

    #endregion

    #region Rows

    private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        PropertyGrid grid = (PropertyGrid)d;
        if (grid._observedSource != null)
        {
            CollectionChangedEventManager.RemoveHandler(grid._observedSource, grid.OnSourceCollectionChanged);
        }
        grid._observedSource = e.NewValue as INotifyCollectionChanged;
        if (grid._observedSource != null)
        {
            CollectionChangedEventManager.AddHandler(grid._observedSource, grid.OnSourceCollectionChanged);
        }
        grid.ScheduleRebuild();
    }

    private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        ScheduleRebuild();
    }

    /// <summary>
    /// The collection is filled one row at a time, so the rows are built once, after the changes
    /// of the current dispatcher turn.
    /// </summary>
    private void ScheduleRebuild()
    {
        if (_rebuildPending)
        {
            return;
        }
        _rebuildPending = true;
        Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(Rebuild));
    }

    private void Rebuild()
    {
        _rebuildPending = false;
        _rows.Children.Clear();
        IEnumerable source = ItemsSource;
        if (source == null)
        {
            return;
        }

        List<Property> properties = new List<Property>();
        foreach (object item in source)
        {
            Property property = item as Property;
            if (property != null)
            {
                properties.Add(property);
            }
        }

        string category = null;
        for (int i = 0; i < properties.Count; i++)
        {
            string rowCategory = properties[i].DisplayProperty != null ? properties[i].DisplayProperty.Category : null;
            if ((i == 0 || rowCategory != category) && !string.IsNullOrEmpty(rowCategory))
            {
                _rows.Children.Add(BuildHeader(rowCategory));
            }
            category = rowCategory;
            _rows.Children.Add(BuildRow(properties[i]));
        }
    }

    private static FrameworkElement BuildHeader(string category)
    {
        return new Border
        {
            Background = SystemColors.ControlBrush,
            Margin = new Thickness(0, 4, 0, 1),
            Padding = new Thickness(4, 2, 4, 2),
            Child = new TextBlock { Text = category, FontWeight = FontWeights.Bold },
        };
    }

    /// <summary>
    /// Label and editor of one row; the row hides with IsShow, its background and label colour
    /// follow DisplayProperty, and the label's tool tip is the help text.
    /// </summary>
    private static FrameworkElement BuildRow(Property property)
    {
        Grid row = new Grid();
        row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto, SharedSizeGroup = LabelColumnGroup });
        row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

        TextBlock label = new TextBlock
        {
            Margin = new Thickness(4, 0, 8, 0),
            VerticalAlignment = VerticalAlignment.Center,
            MaxWidth = 320,
            TextWrapping = TextWrapping.Wrap,
        };
        Border border = new Border { Child = row, Padding = new Thickness(0, 1, 0, 1) };
        DisplayProperty display = property.DisplayProperty;
        if (display != null)
        {
            label.Text = display.DisplayName ?? property.Name;
            if (!string.IsNullOrEmpty(display.Description))
            {
                label.ToolTip = display.Description;
            }
            label.SetBinding(TextBlock.ForegroundProperty, OneWay(display, "ForeGroundColor"));
            border.SetBinding(Border.BackgroundProperty, OneWay(display, "BackGroundColor"));
        }
        else
        {
            label.Text = property.Name;
        }
        row.Children.Add(label);

        FrameworkElement editor = BuildEditor(property);
        editor.Margin = new Thickness(0, 0, 4, 0);
        editor.VerticalAlignment = VerticalAlignment.Center;
        Grid.SetColumn(editor, 1);
        row.Children.Add(editor);

        border.SetBinding(VisibilityProperty, OneWay(property, "IsShow"));
        return border;
    }

    #endregion

    #region Editors

    private static FrameworkElement BuildEditor(Property property)
    {
        switch (property.PropertyType)
        {
            case PropertyType.BooleanType:
            case PropertyType.MultiChoiceType:
                return BuildBooleanEditor(property);
            case PropertyType.TimeType:
                return BuildTimeEditor(property);
            case PropertyType.TimeSecondsType:
                return BuildTimeSecondsEditor(property);
            case PropertyType.PercentType:
                return BuildPercentEditor(property);
            case PropertyType.SwitchPctType:
                return BuildSwitchPctEditor(property);
            case PropertyType.DecimalType:
                return BuildDecimalEditor(property);
            case PropertyType.DecimalDictionaryType:
                return BuildDecimalDictionaryEditor(property);
            case PropertyType.ComboValueType:
                return BuildComboValueEditor(property);
            case PropertyType.ColorType:
                return BuildColorEditor(property);
            default:
                return new TextBlock { Text = Convert.ToString(property.Value, CultureInfo.CurrentCulture) };
        }
    }

    /// <summary>
    /// Check box on Value, with the group label (CheckBoxText) beside it when the row shows one.
    /// </summary>
    private static FrameworkElement BuildBooleanEditor(Property property)
    {
        StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
        CheckBox checkBox = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
        checkBox.SetBinding(ToggleButton.IsCheckedProperty, TwoWay(property, "Value", BooleanConverter()));
        panel.Children.Add(checkBox);

        TextBlock groupLabel = new TextBlock { Margin = new Thickness(8, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
        groupLabel.SetBinding(TextBlock.TextProperty, OneWay(property, "CheckBoxText"));
        if (property.BooleanProperty != null)
        {
            groupLabel.SetBinding(VisibilityProperty, OneWay(property.BooleanProperty, "TextBlockVisibility"));
            panel.SetBinding(IsEnabledProperty, OneWay(property.BooleanProperty, "ParaEnabled"));
        }
        else
        {
            groupLabel.Visibility = Visibility.Collapsed;
        }
        panel.Children.Add(groupLabel);
        return panel;
    }

    /// <summary>
    /// Time of day as HH:mm on Value, kept within the editor's range of minutes.
    /// </summary>
    private static FrameworkElement BuildTimeEditor(Property property)
    {
        TimeProperty time = property.TimeProperty;
        TextBox entry = BuildEntry(property, "Value", TimeConverter(property), 60);
        entry.HorizontalAlignment = HorizontalAlignment.Left;
        if (time != null)
        {
            entry.SetBinding(IsEnabledProperty, OneWay(time, "ParaEnabled"));
        }
        return entry;
    }

    /// <summary>
    /// Duration as minutes (ValueMinute) and seconds (ValueSecond, 0 to 59).
    /// </summary>
    private static FrameworkElement BuildTimeSecondsEditor(Property property)
    {
        TimeSecondsProperty time = property.TimeSecondsProperty;
        StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
        long maxMinutes = time != null ? time.Max / 60 : 0;
        panel.Children.Add(BuildEntry(property, "ValueMinute", IntegerConverter(0, maxMinutes), 50));
        panel.Children.Add(BuildUnit("min"));
        panel.Children.Add(BuildEntry(property, "ValueSecond", IntegerConverter(0, 59), 40));
        panel.Children.Add(BuildUnit("s"));
        if (time != null)
        {
            panel.SetBinding(IsEnabledProperty, OneWay(time, "ParaEnabled"));
        }
        return panel;
    }

    /// <summary>
    /// Slider and entry on ScrollValue within the editor's range, with the value's text
    /// (ValueString) beside them.
    /// </summary>
    private static FrameworkElement BuildPercentEditor(Property property)
    {
        PercentProperty percent = property.PercentProperty;
        DockPanel panel = new DockPanel();
        double min = percent != null ? percent.Min : 0;
        double max = percent != null ? percent.Max : 100;
        int step = percent != null ? percent.Step : 1;

        TextBox entry = BuildEntry(property, "ScrollValue", NumberConverter(min, max), 60);
        DockPanel.SetDock(entry, Dock.Left);
        panel.Children.Add(entry);

        TextBlock valueText = new TextBlock
        {
            Margin = new Thickness(6, 0, 0, 0),
            MinWidth = 40,
            VerticalAlignment = VerticalAlignment.Center,
        };
        valueText.SetBinding(TextBlock.TextProperty, OneWay(property, "ValueString"));
        if (!string.IsNullOrEmpty(property.MultipleString))
        {
            valueText.ToolTip = property.MultipleString;
        }
        DockPanel.SetDock(valueText, Dock.Right);
        panel.Children.Add(valueText);

        panel.Children.Add(BuildSlider(property, min, max, step));
        if (percent != null)
        {
            panel.SetBinding(IsEnabledProperty, OneWay(percent, "ParaEnabled"));
        }
        return panel;
    }

    /// <summary>
    /// Active check box (SceneChecked) with the level slider and entry (ScrollValue, enabled while
    /// active); below them the colour-mode choice, colour temperature, RGB, white and slat entries
    /// the editor shows, enabled as it says.
    /// </summary>
    private static FrameworkElement BuildSwitchPctEditor(Property property)
    {
        SwitchPctProperty switchPct = property.SwitchPctProperty;
        double min = switchPct != null ? switchPct.Min : 0;
        double max = switchPct != null ? switchPct.Max : 100;
        StackPanel panel = new StackPanel();

        DockPanel levelLine = new DockPanel();
        CheckBox active = new CheckBox { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 6, 0) };
        active.SetBinding(ToggleButton.IsCheckedProperty, TwoWay(property, "SceneChecked", null));
        DockPanel.SetDock(active, Dock.Left);
        levelLine.Children.Add(active);
        TextBox levelEntry = BuildEntry(property, "ScrollValue", NumberConverter(min, max), 60);
        levelEntry.SetBinding(IsEnabledProperty, OneWay(property, "SceneChecked"));
        DockPanel.SetDock(levelEntry, Dock.Left);
        levelLine.Children.Add(levelEntry);
        Slider slider = BuildSlider(property, min, max, 1);
        slider.SetBinding(IsEnabledProperty, OneWay(property, "SceneChecked"));
        levelLine.Children.Add(slider);
        panel.Children.Add(levelLine);

        WrapPanel colourLine = new WrapPanel { Margin = new Thickness(0, 2, 0, 0) };

        // Without entries the combo box would clear the chosen index, so it is bound only to a
        // list it can choose from.
        ComboBox colourMode = new ComboBox { MinWidth = 120, Margin = new Thickness(0, 0, 6, 0) };
        bool hasColourModes = property.ColorComboboxItems != null && property.ColorComboboxItems.Count > 0;
        if (hasColourModes)
        {
            colourMode.ItemsSource = property.ColorComboboxItems;
            colourMode.SetBinding(Selector.SelectedIndexProperty, TwoWay(property, "ColorComboboxValue", null));
        }
        colourLine.Children.Add(colourMode);

        StackPanel tc = new StackPanel { Orientation = Orientation.Horizontal };
        int tcMin = switchPct != null ? switchPct.TcMin : 0;
        int tcMax = switchPct != null ? switchPct.TcMax : 0;
        tc.Children.Add(BuildEntry(property, "TcValue", OptionalIntegerConverter(tcMin, tcMax), 60));
        tc.Children.Add(BuildUnit("K"));
        colourLine.Children.Add(tc);

        ColorPicker rgb = BuildColorPicker(property);
        colourLine.Children.Add(rgb);

        StackPanel white = BuildLabelledEntry(property, "WValue", "W", 0, 255);
        colourLine.Children.Add(white);

        StackPanel slat = BuildLabelledEntry(property, "SlatValue", LanguageSwitch.XmlLangDictionary.Get("Slat", "Slat"), 0, 255);
        colourLine.Children.Add(slat);
        panel.Children.Add(colourLine);

        if (switchPct != null)
        {
            panel.IsEnabled = switchPct.ParaEnabled;
            colourMode.Visibility = hasColourModes ? switchPct.ColorComboboxVisibility : Visibility.Collapsed;
            tc.Visibility = switchPct.TcVisibility;
            rgb.Visibility = switchPct.RgbVisibility;
            white.Visibility = switchPct.WVisibility;
            slat.Visibility = switchPct.SlatVisibility;
            tc.SetBinding(IsEnabledProperty, OneWay(switchPct, "TcRgbValueEnabled"));
            rgb.SetBinding(IsEnabledProperty, OneWay(switchPct, "TcRgbValueEnabled"));
            white.SetBinding(IsEnabledProperty, OneWay(switchPct, "TcRgbValueEnabled"));
            slat.SetBinding(IsEnabledProperty, OneWay(switchPct, "SbaSlatEnable"));
        }
        else
        {
            colourLine.Visibility = Visibility.Collapsed;
        }
        return panel;
    }

    /// <summary>
    /// Whole number on Value within the editor's range.
    /// </summary>
    private static FrameworkElement BuildDecimalEditor(Property property)
    {
        DecimalProperty number = property.DecimalProperty;
        long min = number != null ? (long)number.Min : int.MinValue;
        long max = number != null ? (long)number.Max : int.MaxValue;
        TextBox entry = BuildEntry(property, "Value", IntegerConverter(min, max), 80);
        entry.HorizontalAlignment = HorizontalAlignment.Left;
        return entry;
    }

    /// <summary>
    /// Combo box of the editor's choices; the chosen choice's value is Value.
    /// </summary>
    private static FrameworkElement BuildDecimalDictionaryEditor(Property property)
    {
        DecimalDictionaryProperty dictionary = property.DecimalDictionaryProperty;
        ComboBox comboBox = new ComboBox
        {
            MinWidth = 120,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            DisplayMemberPath = "Value",
            SelectedValuePath = "Key",
        };
        if (dictionary != null)
        {
            comboBox.ItemsSource = dictionary.Values;
            comboBox.SetBinding(IsEnabledProperty, OneWay(dictionary, "ParaEnabled"));
        }
        comboBox.SetBinding(Selector.SelectedValueProperty, TwoWay(property, "Value", ChoiceConverter()));
        return comboBox;
    }

    /// <summary>
    /// SBA reaction: the reaction value (Value), the blind position (BlindValue) and the slat
    /// position (SlatValue), the two positions enabled as the editor says.
    /// </summary>
    private static FrameworkElement BuildComboValueEditor(Property property)
    {
        ComboValueProperty comboValue = property.ComboValueProperty;
        WrapPanel panel = new WrapPanel();
        TextBox reaction = BuildEntry(property, "Value", IntegerConverter(int.MinValue, int.MaxValue), 60);
        panel.Children.Add(reaction);
        StackPanel blind = BuildLabelledEntry(property, "BlindValue", LanguageSwitch.XmlLangDictionary.Get("Blind", "Blind"), 0, 255);
        panel.Children.Add(blind);
        StackPanel slat = BuildLabelledEntry(property, "SlatValue", LanguageSwitch.XmlLangDictionary.Get("Slat", "Slat"), 0, 255);
        panel.Children.Add(slat);
        if (comboValue != null)
        {
            blind.SetBinding(IsEnabledProperty, OneWay(comboValue, "SbaBlindEnable"));
            slat.SetBinding(IsEnabledProperty, OneWay(comboValue, "SbaSlatEnable"));
        }
        return panel;
    }

    /// <summary>
    /// Colour: RGB (RgbValue) and white channel (WValue).
    /// </summary>
    private static FrameworkElement BuildColorEditor(Property property)
    {
        StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
        panel.Children.Add(BuildColorPicker(property));
        panel.Children.Add(BuildLabelledEntry(property, "WValue", "W", 0, 255));
        return panel;
    }

    #endregion

    #region Editor parts

    /// <summary>
    /// Text entry bound to path of source; the edit is taken when the entry loses focus or on
    /// Enter.
    /// </summary>
    private static TextBox BuildEntry(object source, string path, IValueConverter converter, double width)
    {
        TextBox entry = new TextBox
        {
            Width = width,
            Margin = new Thickness(0, 0, 2, 0),
            VerticalContentAlignment = VerticalAlignment.Center,
        };
        entry.SetBinding(TextBox.TextProperty, new Binding(path)
        {
            Source = source,
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
            Converter = converter,
        });
        entry.KeyDown += OnEntryKeyDown;
        return entry;
    }

    private static void OnEntryKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key != Key.Enter)
        {
            return;
        }
        BindingExpression expression = ((TextBox)sender).GetBindingExpression(TextBox.TextProperty);
        if (expression != null)
        {
            expression.UpdateSource();
        }
    }

    /// <summary>
    /// Text label followed by a whole-number entry on path, from min to max.
    /// </summary>
    private static StackPanel BuildLabelledEntry(Property property, string path, string label, long min, long max)
    {
        StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(6, 0, 0, 0) };
        panel.Children.Add(new TextBlock { Text = label, Margin = new Thickness(0, 0, 3, 0), VerticalAlignment = VerticalAlignment.Center });
        panel.Children.Add(BuildEntry(property, path, IntegerConverter(min, max), 45));
        return panel;
    }

    private static TextBlock BuildUnit(string unit)
    {
        return new TextBlock { Text = unit, Margin = new Thickness(0, 0, 6, 0), VerticalAlignment = VerticalAlignment.Center };
    }

    /// <summary>
    /// Slider on ScrollValue; dragging hands the value over after a short pause, so the row is not
    /// changed at every pixel. The range is widened to the row's value when that lies outside, so
    /// showing the row never moves the slider and with it the value.
    /// </summary>
    private static Slider BuildSlider(Property property, double min, double max, int step)
    {
        Slider slider = new Slider
        {
            Minimum = Math.Min(min, property.ScrollValue),
            Maximum = Math.Max(Math.Max(min, max), property.ScrollValue),
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(4, 0, 0, 0),
        };
        if (step > 0)
        {
            slider.SmallChange = step;
            slider.LargeChange = step * 10;
            slider.TickFrequency = step;
            slider.IsSnapToTickEnabled = true;
        }
        slider.SetBinding(RangeBase.ValueProperty, new Binding("ScrollValue")
        {
            Source = property,
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            Delay = 250,
        });
        return slider;
    }

    private static ColorPicker BuildColorPicker(Property property)
    {
        ColorPicker picker = new ColorPicker { Width = 80, Margin = new Thickness(6, 0, 0, 0) };
        picker.SetBinding(ColorPicker.SelectedColorProperty, TwoWay(property, "RgbValue", null));
        return picker;
    }

    private static Binding OneWay(object source, string path)
    {
        return new Binding(path) { Source = source, Mode = BindingMode.OneWay };
    }

    private static Binding TwoWay(object source, string path, IValueConverter converter)
    {
        return new Binding(path)
        {
            Source = source,
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            Converter = converter,
        };
    }

    #endregion

    #region Converters

    /// <summary>
    /// Keeps value within min and max; a range whose max is not above min sets no limit.
    /// </summary>
    private static double Clamp(double value, double min, double max)
    {
        if (max <= min)
        {
            return value;
        }
        return Math.Max(min, Math.Min(max, value));
    }

    /// <summary>
    /// bool value to and from a check box.
    /// </summary>
    private static IValueConverter BooleanConverter()
    {
        return new DelegateConverter(
            value => value is bool && (bool)value,
            value => (object)(value is bool && (bool)value));
    }

    /// <summary>
    /// Whole number to and from text, kept within min and max; text that is no number is refused.
    /// </summary>
    private static IValueConverter IntegerConverter(long min, long max)
    {
        return new DelegateConverter(
            value => Convert.ToString(value, CultureInfo.CurrentCulture),
            value =>
            {
                long number;
                if (!long.TryParse(Convert.ToString(value, CultureInfo.CurrentCulture), NumberStyles.Integer, CultureInfo.CurrentCulture, out number))
                {
                    return DependencyProperty.UnsetValue;
                }
                return (int)Clamp(number, Math.Max(min, int.MinValue), Math.Min(max, int.MaxValue));
            });
    }

    /// <summary>
    /// Like IntegerConverter, for an int? where empty text is null.
    /// </summary>
    private static IValueConverter OptionalIntegerConverter(long min, long max)
    {
        IValueConverter integer = IntegerConverter(min, max);
        return new DelegateConverter(
            value => Convert.ToString(value, CultureInfo.CurrentCulture),
            value =>
            {
                if (string.IsNullOrWhiteSpace(value as string))
                {
                    return null;
                }
                return integer.ConvertBack(value, typeof(int), null, CultureInfo.CurrentCulture);
            });
    }

    /// <summary>
    /// Number to and from text, kept within min and max; text that is no number is refused.
    /// </summary>
    private static IValueConverter NumberConverter(double min, double max)
    {
        return new DelegateConverter(
            value => value is double ? ((double)value).ToString("0.###", CultureInfo.CurrentCulture) : Convert.ToString(value, CultureInfo.CurrentCulture),
            value =>
            {
                double number;
                if (!double.TryParse(Convert.ToString(value, CultureInfo.CurrentCulture), NumberStyles.Float, CultureInfo.CurrentCulture, out number))
                {
                    return DependencyProperty.UnsetValue;
                }
                return Clamp(number, min, max);
            });
    }

    /// <summary>
    /// A DateTime value as HH:mm text and back, on the date the row's value has; the time is kept
    /// within the editor's range of minutes since midnight. Text that is no time is refused.
    /// </summary>
    private static IValueConverter TimeConverter(Property property)
    {
        return new DelegateConverter(
            value => value is DateTime ? ((DateTime)value).ToString("HH:mm", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.CurrentCulture),
            value =>
            {
                TimeSpan time;
                if (!TimeSpan.TryParseExact(Convert.ToString(value, CultureInfo.CurrentCulture), new[] { @"h\:mm", @"hh\:mm" }, CultureInfo.InvariantCulture, out time)
                    || time.TotalMinutes >= 24 * 60)
                {
                    return DependencyProperty.UnsetValue;
                }
                double minutes = time.TotalMinutes;
                if (property.TimeProperty != null)
                {
                    minutes = Clamp(minutes, property.TimeProperty.Min, property.TimeProperty.Max);
                }
                DateTime date = property.Value is DateTime ? ((DateTime)property.Value).Date : DateTime.Today;
                return date.AddMinutes(minutes);
            });
    }

    /// <summary>
    /// Matches Value with a choice's int key (a Value of another number type is compared as int);
    /// the chosen key goes back as it is.
    /// </summary>
    private static IValueConverter ChoiceConverter()
    {
        return new DelegateConverter(
            value =>
            {
                if (value == null || value is string || !(value is IConvertible))
                {
                    return value;
                }
                try
                {
                    return Convert.ToInt32(value, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    return value;
                }
            },
            value => value ?? Binding.DoNothing);
    }

    /// <summary>
    /// Converter made of two functions, from the row's value to the control and back.
    /// </summary>
    private sealed class DelegateConverter : IValueConverter
    {
        private readonly Func<object, object> _toControl;
        private readonly Func<object, object> _toValue;

        public DelegateConverter(Func<object, object> toControl, Func<object, object> toValue)
        {
            _toControl = toControl;
            _toValue = toValue;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return _toControl(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return _toValue(value);
        }
    }

    #endregion
}
