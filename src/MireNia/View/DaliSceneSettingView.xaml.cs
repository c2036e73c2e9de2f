/*
 * Code-behind for a WPF window whose layout and behavior come entirely from its XAML.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Application = System.Windows.Application;

namespace MireNia.View
{
	public partial class DaliSceneSettingView : Window
	{
		public DaliSceneSettingView()
		{
			// Loads the XAML-defined controls, which do not exist until this returns.
			InitializeComponent();
		}
    }
}
