using System.Windows;
using System.Windows.Controls;
using MireNia.ViewModel;

namespace MireNia.View
{
    /// <summary>
    /// The gateway screen: the toolbar above the Content view, both over the Content's ContentVm.
    /// </summary>
    public partial class DcaView : UserControl
    {
        public DcaView()
        {
            InitializeComponent();
            // The Content is taken each time the screen is shown, since MyEtsApp replaces it
            // while the screen is hidden.
            IsVisibleChanged += (sender, e) =>
            {
                if (IsVisible)
                    ContentHost.Content = DcaVm._contentBinding;
            };
        }
    }
}
