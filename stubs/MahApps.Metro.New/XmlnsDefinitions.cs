// Stand-in for MahApps.Metro (UI library): maps the XML namespace the add-in's XAML uses to the
// controls' CLR namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
