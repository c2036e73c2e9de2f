// Stand-in for MahApps.Metro (UI library): a colour chooser with a slider for each of red, green
// and blue.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// Chooses SelectedColor with three sliders (R, G, B) and shows it in a swatch.
    /// </summary>
    public class ColorCanvas : UserControl
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color?), typeof(ColorCanvas),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        private readonly Slider _red;
        private readonly Slider _green;
        private readonly Slider _blue;
        private readonly Rectangle _swatch;
        private bool _showing;

        public ColorCanvas()
        {
            _swatch = new Rectangle { Height = 24, Margin = new Thickness(0, 0, 0, 4), Stroke = Brushes.Gray };
            var panel = new StackPanel();
            panel.Children.Add(_swatch);
            _red = AddSlider(panel, "R");
            _green = AddSlider(panel, "G");
            _blue = AddSlider(panel, "B");
            Content = panel;
            ShowColor();
        }

        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ColorCanvas)d).ShowColor();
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
            _swatch.Fill = color.HasValue ? new SolidColorBrush(color.Value) : null;
        }

        private void OnSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_showing)
            {
                return;
            }
            // Unlike MahApps' ColorCanvas, which also offers an alpha slider, alpha has no slider
            // here. A slider change keeps the current alpha, or uses 255 when no colour is set.
            byte alpha = SelectedColor.HasValue ? SelectedColor.Value.A : (byte)255;
            SelectedColor = Color.FromArgb(alpha, (byte)_red.Value, (byte)_green.Value, (byte)_blue.Value);
        }
    }
}
