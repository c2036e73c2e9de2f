using System.Windows;
using System.Windows.Controls;
using System.IO.DaliClient;
using System.ComponentModel;

namespace MireNia.View
{
    /// <summary>
    /// Interaction logic for DaliDeviceReplaceMethodView.xaml
    /// </summary>
    public partial class DaliDeviceReplaceMethodView : Window
    {
        public DaliDeviceReplaceMethodView()
        {
            InitializeComponent();
            // OK starts disabled, so the window cannot be confirmed until a choice enables it.
            ButtonOk.IsEnabled = false;
        }

        /// <summary>
        /// Closing and the button and selection handlers do nothing, so OK stays disabled.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ComboBoxShareAddress_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
