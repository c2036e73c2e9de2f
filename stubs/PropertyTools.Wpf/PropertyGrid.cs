// Stand-in for PropertyTools.Wpf (UI library): the property grid the add-in's XAML places. It
// shows the public properties of SelectedObject that are of a simple type (text, number, bool,
// enum), one row each with the property's name and its value, editable where the property can be
// written. PropertyTools' [Browsable(false)] hides a property here too.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PropertyTools.Wpf
{
    /// <summary>
    /// Rows of name and value for the simple-typed properties of SelectedObject.
    /// </summary>
    public class PropertyGrid : ContentControl
    {
        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register(
            "SelectedObject", typeof(object), typeof(PropertyGrid), new PropertyMetadata(null, OnSelectedObjectChanged));

        /// <summary>
        /// The object whose properties are shown; null shows nothing.
        /// </summary>
        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        private static void OnSelectedObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Grid rows = new Grid();
            rows.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            rows.ColumnDefinitions.Add(new ColumnDefinition());
            if (e.NewValue != null)
            {
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(e.NewValue))
                {
                    Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    if (!property.IsBrowsable || !(type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))) continue;
                    FrameworkElement value = property.IsReadOnly ? (FrameworkElement)new TextBlock() : new TextBox();
                    value.SetBinding(property.IsReadOnly ? TextBlock.TextProperty : TextBox.TextProperty,
                        new Binding(property.Name) { Source = e.NewValue, Mode = property.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay });
                    TextBlock name = new TextBlock { Text = property.DisplayName, Margin = new Thickness(0, 1, 6, 1) };
                    rows.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    Grid.SetRow(name, rows.RowDefinitions.Count - 1);
                    Grid.SetRow(value, rows.RowDefinitions.Count - 1);
                    Grid.SetColumn(value, 1);
                    rows.Children.Add(name);
                    rows.Children.Add(value);
                }
            }
            ((PropertyGrid)d).Content = rows;
        }
    }
}
