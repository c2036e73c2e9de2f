using MahApps.Metro.Controls;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;
using System;
using MireNia.ViewModel;

namespace MireNia.View
{
	/// <summary>
	/// The replace window (ContentVm's DaliDeviceReplaceView): a search lists the channel's lost
	/// project devices beside the new devices found on the bus, and Replace puts a new device in
	/// a lost one's place.
	/// </summary>
	public partial class DeviceReplaceView : Window
	{
		public DeviceReplaceView()
		{
			// Loads the XAML; the grids, buttons and BindingProgressBar are null before this call.
			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			(DataContext as ContentVm)?.ReplaceViewLoaded();
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			(DataContext as ContentVm)?.ReplaceViewClosed();
		}

		private void ButtonMainDeviceUnbinding_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
