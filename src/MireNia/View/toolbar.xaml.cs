/*
 * Toolbar control whose About menu item opens the About window as a modal dialog owned by the
 * containing window.
 */
using System.Windows;
using System.Windows.Controls;

namespace MireNia.View
{
    /// <summary>
    /// ToolBar.xaml 的交互逻辑
    /// </summary>
    public partial class ToolBar : UserControl
    {
        public ToolBar()
        {
            InitializeComponent();
        }

        private void MenuItemAbout_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the About window closes; Owner keeps it above the window
            // hosting this toolbar.
            new About { Owner = Window.GetWindow(this) }.ShowDialog();
        }
    }
}
