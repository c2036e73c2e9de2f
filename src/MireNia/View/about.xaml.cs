using System.Windows;

namespace MireNia.View
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
            // Each About window gets its own view model instance.
            DataContext = new ViewModel.AboutVm();
        }
    }
}
