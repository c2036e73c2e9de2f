using MahApps.Metro.Controls;
using System.Windows.Threading;
using MireNia.Common;
using System.Windows;
using MireNia.Util;
using MireNia.ViewModel;
using System.Windows.Controls;
using MireNia.Data;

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
