using MahApps.Metro.Controls;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;

namespace MireNia.View
{
	public partial class DeviceReplaceView : Window
	{
		public DeviceReplaceView()
		{
			// Loads the XAML; the grids, buttons and BindingProgressBar are null before this call.
			InitializeComponent();
		}
	}
}
