// Stand-in for MahApps.Metro (UI library): a number box with up and down buttons.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A text box for a number plus two buttons that step it by Interval. Value is kept within
    /// Minimum and Maximum; typed text is taken on Enter and when the box loses focus.
    /// </summary>
    public class NumericUpDown : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double?), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceToLimits));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(double), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(double.MinValue, OnLimitChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(double), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(double.MaxValue, OnLimitChanged));

        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register(
            "Interval", typeof(double), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(1.0));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double?>), typeof(NumericUpDown));

        private readonly TextBox _textBox;

        public NumericUpDown()
        {
            _textBox = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
            // Added with handledEventsToo so typed text is taken before the key or the focus loss
            // bubbles up to handlers on this control.
            _textBox.AddHandler(KeyDownEvent, new KeyEventHandler(OnTextBoxKeyDown), true);
            _textBox.AddHandler(LostFocusEvent, new RoutedEventHandler(OnTextBoxLostFocus), true);

            var up = new RepeatButton { Content = "\u25B2", FontSize = 7, Padding = new Thickness(3, 0, 3, 0), Focusable = false };
            up.Click += (s, e) => Step(1);
            var down = new RepeatButton { Content = "\u25BC", FontSize = 7, Padding = new Thickness(3, 0, 3, 0), Focusable = false };
            down.Click += (s, e) => Step(-1);

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            Grid.SetRowSpan(_textBox, 2);
            Grid.SetColumn(up, 1);
            Grid.SetColumn(down, 1);
            Grid.SetRow(down, 1);
            grid.Children.Add(_textBox);
            grid.Children.Add(up);
            grid.Children.Add(down);
            Content = grid;
        }

        /// <summary>
        /// Raised when Value changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<double?> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// The step of the up and down buttons.
        /// </summary>
        public double Interval
        {
            get { return (double)GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }

        private static object CoerceToLimits(DependencyObject d, object baseValue)
        {
            var box = (NumericUpDown)d;
            var value = (double?)baseValue;
            if (!value.HasValue)
            {
                return null;
            }
            return (double?)box.Clamp(value.Value);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (NumericUpDown)d;
            var oldValue = (double?)e.OldValue;
            var newValue = (double?)e.NewValue;
            box.ShowValue();
            box.RaiseEvent(new RoutedPropertyChangedEventArgs<double?>(oldValue, newValue, ValueChangedEvent));
        }

        private static void OnLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        private double Clamp(double value)
        {
            return Math.Max(Minimum, Math.Min(Maximum, value));
        }

        private void Step(int direction)
        {
            TakeText();
            if (Value.HasValue)
            {
                Value = Value.Value + direction * Interval;
            }
            else
            {
                Value = Clamp(0);
            }
        }

        private void ShowValue()
        {
            var value = Value;
            // This always uses the culture's default number format. MahApps' NumericUpDown formats
            // through its StringFormat property, which this stub does not have.
            _textBox.Text = value.HasValue ? value.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
        }

        /// <summary>
        /// Takes the typed text as the value: empty text clears it, text that is no number is
        /// replaced by the current value.
        /// </summary>
        private void TakeText()
        {
            var text = _textBox.Text.Trim();
            double parsed;
            if (text.Length == 0)
            {
                Value = null;
            }
            else if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out parsed))
            {
                Value = parsed;
            }
            ShowValue();
        }

        /// <summary>
        /// Only Enter is handled here. MahApps' NumericUpDown by default also steps the value with
        /// the up and down arrow keys, which this stub ignores.
        /// </summary>
        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                TakeText();
            }
        }

        private void OnTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            TakeText();
        }
    }
}
