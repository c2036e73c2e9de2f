// Stand-in for PropertyTools.Wpf (UI library): the property grid the add-in's XAML places. The
// add-in uses no member of it, so it is an empty control.
using System.Windows.Controls;

namespace PropertyTools.Wpf
{
    /// <summary>
    /// An empty control standing where the add-in's XAML puts a property grid.
    /// </summary>
    public class PropertyGrid : Control
    {
    }
}
