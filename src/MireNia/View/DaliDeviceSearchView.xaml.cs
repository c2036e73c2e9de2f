/*
 * Forwards the window's lifecycle, selection and arrow-key events to the ContentVm held in
 * DataContext. Loading and closing call SearchViewLoaded and SearchViewClosed. A selection change
 * in either grid runs that grid's selection command with the selected item. Up and Down run the
 * grid's move commands with the grid itself. Every handler does nothing when DataContext is no
 * ContentVm.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MireNia.ViewModel;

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

        /// <summary>
        /// Read anew on each use, so a DataContext set after construction is picked up; null when
        /// it is no ContentVm.
        /// </summary>
        private ContentVm ViewModel
        {
            get { return DataContext as ContentVm; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel?.SearchViewLoaded();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            ViewModel?.SearchViewClosed();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void DataGridSearchedDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null once the selection is cleared, and the command gets it as it
            // is.
            ViewModel?.SearchedDaliDevicesSelectionChangedCommand.Execute(DataGridSearchedDevices.SelectedItem);
        }

        private void DataGridProjectDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel?.TreeDaliDevicesSelectionChangedCommand.Execute(DataGridProjectDevices.SelectedItem);
        }

        /// <summary>
        /// Up and Down move the selection through the view model's commands, which take the grid.
        /// </summary>
        private void DataGridSearchedDevices_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (ViewModel == null)
                return;
            if (e.Key == Key.Up)
            {
                ViewModel.SearchedDaliDevicesUpCommand.Execute(DataGridSearchedDevices);
                // Handled in the preview stops the grid's own arrow navigation, so the selection
                // moves once, as the command sets it.
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                ViewModel.SearchedDaliDevicesDownCommand.Execute(DataGridSearchedDevices);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same as the searched grid, with the project grid's commands.
        /// </summary>
        private void DataGridProjectDevices_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (ViewModel == null)
                return;
            if (e.Key == Key.Up)
            {
                ViewModel.TreeDaliDevicesUpCommand.Execute(DataGridProjectDevices);
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                ViewModel.TreeDaliDevicesDownCommand.Execute(DataGridProjectDevices);
                e.Handled = true;
            }
        }
    }
}
