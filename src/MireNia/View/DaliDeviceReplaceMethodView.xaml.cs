using System.Windows;
using System.Windows.Controls;
using System.IO.DaliClient;
using System.ComponentModel;
using MireNia.ViewModel;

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

        private ContentVm ViewModel
        {
            get { return DataContext as ContentVm; }
        }

        /// <summary>
        /// The method list shows, with no method chosen yet (ShareAdressIndex -1).
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel == null)
                return;
            ViewModel.IsShareAddressVisibile = Visibility.Visible;
            ViewModel.ShareAdressIndex = -1;
        }

        /// <summary>
        /// The list hides again and the choice is cleared, which leaves the device search enabled.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (ViewModel == null)
                return;
            ViewModel.IsShareAddressVisibile = Visibility.Collapsed;
            ViewModel.ShareAdressIndex = -1;
        }

        /// <summary>
        /// OK takes the chosen method into ContentVm's ReplaceAddrMethod; closing without OK leaves
        /// it at DEVICE_REPLACE_METHOD, so no replace window opens.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel == null || ViewModel.ShareAdressIndex < 0)
                return;
            ViewModel.SetReplaceAddrMethod(ViewModel.ShareAdressIndex == 0
                ? (uint)MireNia.View.DialogResult.DEVICE_REPLACE_COPY_ADDRESS
                : (uint)MireNia.View.DialogResult.DEVICE_REPLACE_KEEP_ADDRESS);
            DialogResult = true;
        }

        /// <summary>
        /// OK is enabled once a method is chosen.
        /// </summary>
        private void ComboBoxShareAddress_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.ShareAdressIndex = ComboBoxShareAddress.SelectedIndex;
            }
            ButtonOk.IsEnabled = ComboBoxShareAddress.SelectedIndex >= 0;
        }
    }
}
