// Stand-in for PropertyTools.Wpf (UI library): a drop-down colour picker with a slider for each of
// red, green and blue.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;

namespace PropertyTools.Wpf
{
    /// <summary>
    /// A button showing SelectedColor; it drops down three sliders (R, G, B) that change it.
    /// DropDownClosed is raised when the drop-down closes.
    /// </summary>
    public class ColorPicker : UserControl
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color?), typeof(ColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        private readonly ToggleButton _button;
        private readonly Rectangle _buttonSwatch;
        private readonly Popup _popup;
        private readonly Slider _red;
        private readonly Slider _green;
        private readonly Slider _blue;
        private bool _showing;

        public ColorPicker()
        {
            _buttonSwatch = new Rectangle { Height = 14, Stroke = Brushes.Gray, HorizontalAlignment = HorizontalAlignment.Stretch };
            _button = new ToggleButton { Content = _buttonSwatch, HorizontalContentAlignment = HorizontalAlignment.Stretch, Padding = new Thickness(3) };

            var sliders = new StackPanel { Margin = new Thickness(6), Width = 200 };
            _red = AddSlider(sliders, "R");
            _green = AddSlider(sliders, "G");
            _blue = AddSlider(sliders, "B");

            _popup = new Popup
            {
                PlacementTarget = _button,
                Placement = PlacementMode.Bottom,
                StaysOpen = false,
                Child = new Border { Background = SystemColors.WindowBrush, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Child = sliders }
            };
            _button.Checked += (s, e) => _popup.IsOpen = true;
            _button.Unchecked += (s, e) => _popup.IsOpen = false;
            // While the drop-down is open the button takes no clicks, so the click that closes the
            // drop-down does not open it again.
            _popup.Opened += (s, e) => _button.IsHitTestVisible = false;
            _popup.Closed += OnPopupClosed;

            var panel = new Grid();
            panel.Children.Add(_button);
            panel.Children.Add(_popup);
            Content = panel;
            ShowColor();
        }

        /// <summary>
        /// Raised when the drop-down closes.
        /// </summary>
        public event EventHandler DropDownClosed;

        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ColorPicker)d).ShowColor();
        }

        private Slider AddSlider(Panel panel, string label)
        {
            var slider = new Slider { Minimum = 0, Maximum = 255, SmallChange = 1, LargeChange = 16, IsSnapToTickEnabled = true, TickFrequency = 1 };
            slider.ValueChanged += OnSliderValueChanged;
            var row = new DockPanel { Margin = new Thickness(0, 1, 0, 1) };
            var text = new TextBlock { Text = label, Width = 14, VerticalAlignment = VerticalAlignment.Center };
            DockPanel.SetDock(text, Dock.Left);
            row.Children.Add(text);
            row.Children.Add(slider);
            panel.Children.Add(row);
            return slider;
        }

        private void ShowColor()
        {
            var color = SelectedColor;
            _showing = true;
            _red.Value = color.HasValue ? color.Value.R : 0;
            _green.Value = color.HasValue ? color.Value.G : 0;
            _blue.Value = color.HasValue ? color.Value.B : 0;
            _showing = false;
            _buttonSwatch.Fill = color.HasValue ? new SolidColorBrush(color.Value) : null;
        }

        private void OnSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_showing)
            {
                return;
            }
            // Unlike PropertyTools' ColorPicker, which lets alpha be edited too, there is no alpha
            // slider here. The current alpha is kept, or 255 is used when no colour is set.
            byte alpha = SelectedColor.HasValue ? SelectedColor.Value.A : (byte)255;
            SelectedColor = Color.FromArgb(alpha, (byte)_red.Value, (byte)_green.Value, (byte)_blue.Value);
        }

        private void OnPopupClosed(object sender, EventArgs e)
        {
            _button.IsChecked = false;
            _button.IsHitTestVisible = true;
            DropDownClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
