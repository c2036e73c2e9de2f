using System.Windows;

namespace MireNia.View
{
    /// <summary>
    /// The DALI device search window, over ContentVm's found-device and project-device lists.
    /// </summary>
    public partial class DaliDeviceSearchView : Window
    {
        public DaliDeviceSearchView()
        {
            InitializeComponent();
        }
    }
}
