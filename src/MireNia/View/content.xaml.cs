/*
 * Runs the screen for one gateway's DALI devices: a tree of all devices beside group, scene and
 * device-number trees, with drag-and-drop between them, context menus, and a change of a device's
 * short address. Handlers share state through static members of ContentVm (DragDevice,
 * IsTreeViewDrag, IsDragging, selectDaliDeviceItem, ToDeleteNum and the existing short-address
 * lists), so one event sets a value and a later event reads it. A drag starts when the left button
 * goes down on a device's text, which records DragDevice. DragEnter handlers then accept or refuse
 * a copy onto the node under the pointer, and Drop handlers pass the target node to the view model
 * and clear DragDevice. Changing a short address may first connect to the device through KNX
 * device management on a worker thread, then writes the new address to the bus and updates the
 * project entry and the address lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.IO.DaliClient;
using System.IO.DaliInfo;
using AcceptanceTest;
using Knx.Ets.Sdk.Network;
using Knx.Ets.Sdk.Dialogs;
using MireNia.ClassContent;
using MireNia.ViewModel;

namespace MireNia.View
{
    /// <summary>
    /// Content.xaml 的交互逻辑
    /// </summary>
    /// 
    public partial class Content : UserControl
    {
        /// <summary>
        /// Click count of the last left press on the scene tree; TreeViewDeviceScene_Collapsed
        /// reads it to tell a double click from a single one.
        /// </summary>
        private int cnt = 0;
        /// <summary>
        /// Connection used by ChangeShortAddr, which disposes and replaces it each time it
        /// reconnects; it is null when the two-argument constructor is used.
        /// </summary>
        public DeviceManagement deviceManagement;
        /// <summary>
        /// Project and device from which ChangeShortAddr creates device management, addressed by
        /// the device's individual address.
        /// </summary>
        private Knx.Ets.Sdk.Project.Project etsProject;
        private Knx.Ets.Sdk.Project.Device etsDevice;

        /// <summary>
        /// Stores the project, device and management but leaves DataContext unset; the two-argument
        /// constructor chains here and then sets it.
        /// </summary>
        public Content(Knx.Ets.Sdk.Project.Project proj, Knx.Ets.Sdk.Project.Device device, DeviceManagement management)
        {
            InitializeComponent();
            // The property expander starts collapsed.
            this.ExpanderProperties.IsExpanded = false;
            this.etsProject = proj;
            this.etsDevice = device;
            this.deviceManagement = management;
        }


        /// <summary>
        /// The gateway screen's content for one gateway device: its ContentVm is the DataContext,
        /// and loading the view loads the device's data.
        /// </summary>
        public Content(Knx.Ets.Sdk.Project.Project proj, Knx.Ets.Sdk.Project.Device device) : this(proj, device, null)
        {
            DataContext = new ContentVm(proj, device);
            // The command runs on every Loaded event, and WPF raises Loaded again whenever the
            // control is put back into a visual tree.
            Loaded += (sender, e) => ((ContentVm)DataContext).ContentViewLoaded.Execute(null);
        }

        /// <summary>
        /// Leaves the project, device, management and DataContext all unset.
        /// </summary>
        public Content()
        {
            InitializeComponent();
            this.ExpanderProperties.IsExpanded = false;

        }

        // if find child or child of child return it
        public static T GetFirstVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            // Depth-first search in pre-order: each child is tested before its own descendants,
            // and the whole subtree of an earlier sibling is searched before a later sibling. A
            // null start, or a tree with no match, gives null.
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); ++i)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        return (T)child;
                    }

                    T childItem = GetFirstVisualChild<T>(child);
                    if (childItem != null) return childItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Handles a left press on the grid that holds the all-devices tree. The device whose text
        /// is under the pointer becomes the drag source, and drag loops start at once.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // mouse left button pressed?
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // get position and find textblock from tree
                Point position = e.GetPosition(TreeViewAllItems);
                HitTestResult result = VisualTreeHelper.HitTest(TreeViewAllItems, position);
                // The hit visual may be a part inside the text, so the walk goes up to the
                // enclosing TextBlock.
                TextBlock textBlock = Utils.FindVisualParent<TextBlock>(result.VisualHit);
                DaliDevice tvitem = null;
                // Any TextBlock found here is cast to a DaliDevice through its DataContext.
                if (textBlock != null) tvitem = (DaliDevice)textBlock.DataContext;
                if(tvitem != null)
                {
                    // understand: mouse drag and drop feature start point
                    // => save reference to item
                    ((UIElement)e.OriginalSource).CaptureMouse();
                    // False marks a drag that started in the all-devices tree; the TextBlock
                    // handlers of the other three trees set it to true.
                    ContentVm.IsTreeViewDrag = false;
                    ContentVm.DragDevice = tvitem;
                    // DoDragDrop runs a modal drag loop, and each loop offers all three trees.
                    // A drop on any of them clears DragDevice, so no further loop starts after it.
                    DragDrop.DoDragDrop(TreeViewDeviceGroup, sender, DragDropEffects.Copy);
                    if(ContentVm.DragDevice != null)
                        DragDrop.DoDragDrop(TreeViewDeviceScene, sender, DragDropEffects.Copy);
                    if(ContentVm.DragDevice != null)
                        DragDrop.DoDragDrop(TreeViewDeviceNumber, sender, DragDropEffects.Copy);
                }
            }
        }

        private void StackPanel_DragEnter(object sender, DragEventArgs e)
        {

        }

        /// <summary>
        /// Scrolls during a drag: a pointer within 60 units of the top moves the view up 20, and
        /// one within 60 of the bottom moves it down 20, once per DragOver event. Example: with
        /// ActualHeight 400, a pointer at Y 350 is past 340, so the offset grows by 20.
        /// </summary>
        private void GroupStackPanel_DragOver(object sender, DragEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            if (fe == null) return;
            // Find the top-level Scrollview
            ScrollViewer sv = GetFirstVisualChild<ScrollViewer>(fe);
            // A panel with no ScrollViewer inside has nothing to scroll.
            if (sv == null) return;

            double tolerance = 60;
            double verticalPos = e.GetPosition(fe).Y;
            double offset = 20; // but you can adjust this

            if (verticalPos < tolerance) // Top of visible list
            {
                sv.ScrollToVerticalOffset(sv.VerticalOffset - offset);
            }
            else if (verticalPos > fe.ActualHeight - tolerance) //Bottom of visible list
            {
                sv.ScrollToVerticalOffset(sv.VerticalOffset + offset);
            }
        }

        /// <summary>
        /// While the left button is held over the group tree with a device selected, each mouse
        /// move starts a new drag loop as long as DragDevice is still set. A pointer over a Thumb
        /// (a scroll-bar knob) is left alone, so dragging the scroll bar starts no drag.
        /// </summary>
        private void GroupStackPanel_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {

                TreeView tv = sender as TreeView;
                DaliDevice tvi = tv?.SelectedItem as DaliDevice;
                if (tvi != null && !(e.MouseDevice.Target is Thumb) )
                { 
                    if(ContentVm.DragDevice != null)
                        DragDrop.DoDragDrop(TreeViewDeviceGroup, sender, DragDropEffects.Copy);
                }
            }
        }

        /// <summary>
        /// Selects the node under the pointer and decides whether it takes a copy. A GroupDataItem
        /// node is accepted only when its header text contains the localized group label and it has
        /// no items yet. A node whose header is not a GroupDataItem is accepted as well. Example:
        /// an empty group gives Copy, a group holding devices gives None. Off any node, the effect
        /// is None and the event is left unhandled.
        /// </summary>
        private void GroupStackPanel_DragEnter(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            Point position = e.GetPosition(TreeViewDeviceGroup);
            HitTestResult result = VisualTreeHelper.HitTest(TreeViewDeviceGroup, position);
            TreeViewItem tvitem;
            tvitem = Utils.FindVisualParent<TreeViewItem>(result.VisualHit);
            if (tvitem != null)
            {
                // Selecting the node while dragging highlights the place the drop would go.
                tvitem.IsSelected = true;
            }
            else
            {
                e.Effects = DragDropEffects.None;
                return ;
            }
            GroupDataItem groupitem = tvitem.Header as GroupDataItem;
            // The check is a substring match on localized text, so it follows the current
            // language's label.
            if (groupitem != null && !groupitem.Header.Contains(LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_GROUP")))
            {
                e.Effects = DragDropEffects.None;
            }
            else if (groupitem != null && groupitem.Items.Count != 0)
            {
                e.Effects = DragDropEffects.None;
            }
            else
            {
                e.Effects = DragDropEffects.Copy;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Same as the group tree's mouse-move handler, for the scene tree.
        /// </summary>
        private void TreeViewDeviceScene_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {

                TreeView tv = sender as TreeView;
                DaliDevice tvi = tv?.SelectedItem as DaliDevice;
                if (tvi != null && !(e.MouseDevice.Target is Thumb) )
                {
                    if(ContentVm.DragDevice != null)
                        DragDrop.DoDragDrop(TreeViewDeviceScene, sender, DragDropEffects.Copy);
                }
            }
        }

        /// <summary>
        /// Same test as the group tree's DragEnter, but a scene is full when its DaliDeviceItems is
        /// non-empty, and the header must contain the localized scene label.
        /// </summary>
        private void TreeViewDeviceScene_DragEnter(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            Point position = e.GetPosition(TreeViewDeviceScene);
            HitTestResult result = VisualTreeHelper.HitTest(TreeViewDeviceScene, position);
            TreeViewItem tvitem;
            tvitem = Utils.FindVisualParent<TreeViewItem>(result.VisualHit);
            if (tvitem != null)
            {
                tvitem.IsSelected = true;
            }
            else
            {
                e.Effects = DragDropEffects.None;
                return ;
            }
            SceneDataItem sceneitem = tvitem.Header as SceneDataItem;
            if (sceneitem != null && !sceneitem.Header.Contains(LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_SCENE")))
            {
                e.Effects = DragDropEffects.None;
            }
            else if (sceneitem != null && sceneitem.DaliDeviceItems.Count != 0)
            {
                e.Effects = DragDropEffects.None;
            }
            else
            {
                e.Effects = DragDropEffects.Copy;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Same as the group tree's mouse-move handler, for the device-number tree.
        /// </summary>
        private void TreeViewDeviceNumber_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {

                TreeView tv = sender as TreeView;
                DaliDevice tvi = tv?.SelectedItem as DaliDevice;
                if (tvi != null && !(e.MouseDevice.Target is Thumb) )
                {
                    if(ContentVm.DragDevice != null)
                        DragDrop.DoDragDrop(TreeViewDeviceNumber, sender, DragDropEffects.Copy);
                }
            }
        }

        /// <summary>
        /// Same test as the group tree's DragEnter, with the localized device label and the
        /// device-number node's Items.
        /// </summary>
        private void TreeViewDeviceNumber_DragEnter(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            Point position = e.GetPosition(TreeViewDeviceNumber);
            HitTestResult result = VisualTreeHelper.HitTest(TreeViewDeviceNumber, position);
            TreeViewItem tvitem;
            tvitem = Utils.FindVisualParent<TreeViewItem>(result.VisualHit);
            if (tvitem != null)
            {
                tvitem.IsSelected = true;
            }
            else
            {
                e.Effects = DragDropEffects.None;
                return;
            }
            DeviceNumDataItem devicenumitem = tvitem.Header as DeviceNumDataItem;
            if (devicenumitem != null && !devicenumitem.Header.Contains(LanguageSwitch.XmlLangDictionary.Get("LNG_DEVICE")))
            {
                e.Effects = DragDropEffects.None;
            }
            else if (devicenumitem != null && devicenumitem.Items.Count != 0)
            {
                e.Effects = DragDropEffects.None;
            }
            else
            {
                e.Effects = DragDropEffects.Copy;
            }
            e.Handled = true;
        }

        /// <summary>
        /// A drop on the group, scene or device-number tree ends the drag: the dragged device goes
        /// into the group, scene or device number the drop point is on.
        /// </summary>
        private void TreeViewDeviceGroup_Drop(object sender, DragEventArgs e)
        {
            ((ContentVm)DataContext).DropDeviceToGroup(DropTarget<GroupDataItem>(TreeViewDeviceGroup, e));
            // Clearing DragDevice after the view-model call keeps the later DoDragDrop calls in
            // Grid_MouseLeftButtonDown from starting, and keeps the PreviewMouseMove handlers from
            // opening new loops.
            ContentVm.DragDevice = null;
            e.Handled = true;
        }

        private void TreeViewDeviceScene_Drop(object sender, DragEventArgs e)
        {
            ((ContentVm)DataContext).DropDeviceToScene(DropTarget<SceneDataItem>(TreeViewDeviceScene, e));
            // Cleared for the same reason as after a group drop.
            ContentVm.DragDevice = null;
            e.Handled = true;
        }

        private void TreeViewDeviceNumber_Drop(object sender, DragEventArgs e)
        {
            ((ContentVm)DataContext).DropDeviceToDeviceNum(DropTarget<DeviceNumDataItem>(TreeViewDeviceNumber, e));
            // Cleared for the same reason as after a group drop.
            ContentVm.DragDevice = null;
            e.Handled = true;
        }

        /// <summary>
        /// The node of type T the drop point is on, or the one holding the device node it is on.
        /// </summary>
        private static T DropTarget<T>(TreeView tree, DragEventArgs e) where T : class
        {
            // Takes the TreeViewItem nearest the drop point, then climbs ancestor TreeViewItems
            // until one's DataContext is a T. Example: a drop on a device inside a group yields
            // that group. No hit, or no matching ancestor, yields null, and that null goes to the
            // view model.
            HitTestResult result = VisualTreeHelper.HitTest(tree, e.GetPosition(tree));
            TreeViewItem item = result == null ? null : Utils.FindVisualParent<TreeViewItem>(result.VisualHit);
            while (item != null && !(item.DataContext is T))
            {
                // The search restarts from the item's visual parent because FindVisualParent
                // returns its argument when it already matches, and the loop would otherwise find
                // the same item again.
                item = Utils.FindVisualParent<TreeViewItem>(VisualTreeHelper.GetParent(item));
            }
            return item?.DataContext as T;
        }

        /// <summary>
        /// A right click selects the node under the mouse, so that its menu acts on that node.
        /// </summary>
        private void TreeView_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // An original source that is not a Visual, such as a text run, gives null here, so
            // nothing is selected.
            TreeViewItem item = Utils.FindVisualParent<TreeViewItem>(e.OriginalSource as Visual);
            if (item != null)
            {
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// The group and scene trees and the device-number tree are filled from the devices each
        /// time their view is chosen.
        /// </summary>
        private void RadioButtonDaliSet_Checked(object sender, RoutedEventArgs e)
        {
            (DataContext as ContentVm)?.UpdateGroupSceneTrees();
        }

        /// <summary>
        /// A double click on a scene shows its devices in the scene settings.
        /// </summary>
        private void TreeViewDeviceScene_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ((ContentVm)DataContext).OpenSceneSetting(TreeViewDeviceScene.SelectedItem as SceneDataItem);
        }

        #region Device menu

        /// <summary>
        /// Acts on the static selectDaliDeviceItem, the device last chosen in the device tree.
        /// </summary>
        private void MenuItemDeviceControl_Click(object sender, RoutedEventArgs e)
        {
            ((ContentVm)DataContext).OpenDeviceControl(ContentVm.selectDaliDeviceItem);
        }

        /// <summary>
        /// Each service-command entry carries its command string in Tag. The same tags decide which
        /// entries ContextMenuStripControl_Loaded shows.
        /// </summary>
        private void MenuItemSpecialCommand_Click(object sender, RoutedEventArgs e)
        {
            ((ContentVm)DataContext).SendSpecialCommand(ContentVm.selectDaliDeviceItem, (string)((MenuItem)sender).Tag);
        }

        #endregion

        /// <summary>
        /// A button release ends any drag state and releases the capture taken on the press.
        /// </summary>
        private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ContentVm.IsDragging = false;
            ContentVm.DragDevice = null;
            ((UIElement)e.OriginalSource).ReleaseMouseCapture();
        }

        /// <summary>
        /// A left press on a device's text in the group tree records it as the drag source with
        /// IsTreeViewDrag true. No loop starts here; the tree's PreviewMouseMove starts one once
        /// the pointer moves with the button down.
        /// </summary>
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // mouse left button pressed?
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // get position and find textblock from tree
                Point position = e.GetPosition(TreeViewDeviceGroup);
                HitTestResult result = VisualTreeHelper.HitTest(TreeViewDeviceGroup, position);
                TextBlock textBlock = Utils.FindVisualParent<TextBlock>(result.VisualHit);
                DaliDevice tvitem = null;
                if (textBlock != null) tvitem = (DaliDevice)textBlock.DataContext;
                if (tvitem != null)
                {
                    // understand: mouse drag and drop feature start point
                    // => save reference to item
                    ((UIElement)e.OriginalSource).CaptureMouse();
                    ContentVm.IsTreeViewDrag = true;
                    ContentVm.DragDevice = tvitem;
                }
            }
            else
            {
                // If the button is not down by the time this runs, the drag state is reset and the
                // event is marked handled.
                ContentVm.IsDragging = false;
                ContentVm.DragDevice = null;
                ((UIElement)e.OriginalSource).ReleaseMouseCapture();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same as the group tree's handler, for the scene tree, but with no reset when the button
        /// is already up.
        /// </summary>
        private void TextBolckScene_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // mouse left button pressed?
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // get position and find textblock from tree
                Point position = e.GetPosition(TreeViewDeviceScene);
                HitTestResult result = VisualTreeHelper.HitTest(TreeViewDeviceScene, position);
                TextBlock textBlock = Utils.FindVisualParent<TextBlock>(result.VisualHit);
                DaliDevice tvitem = null;
                if (textBlock != null) tvitem = (DaliDevice)textBlock.DataContext;
                if (tvitem != null)
                {
                    // understand: mouse drag and drop feature start point
                    // => save reference to item
                    ((UIElement)e.OriginalSource).CaptureMouse();
                    ContentVm.IsTreeViewDrag = true;
                    ContentVm.DragDevice = tvitem;
                }
            }

        }

        /// <summary>
        /// Same as the scene tree's handler, for the device-number tree.
        /// </summary>
        private void TextBlockDeviceNum_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // mouse left button pressed?
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // get position and find textblock from tree
                Point position = e.GetPosition(TreeViewDeviceNumber);
                HitTestResult result = VisualTreeHelper.HitTest(TreeViewDeviceNumber, position);
                TextBlock textBlock = Utils.FindVisualParent<TextBlock>(result.VisualHit);
                DaliDevice tvitem = null;
                if (textBlock != null) tvitem = (DaliDevice)textBlock.DataContext;
                if (tvitem != null)
                {
                    // understand: mouse drag and drop feature start point
                    // => save reference to item
                    ((UIElement)e.OriginalSource).CaptureMouse();
                    ContentVm.IsTreeViewDrag = true;
                    ContentVm.DragDevice = tvitem;
                }
            }

        }

        /// <summary>
        /// Runs before the group tree's menu opens and decides its entries from the selected node.
        /// </summary>
        private void ContextMenu_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            TreeView tv = sender as TreeView;
            GroupDataItem tvi = tv?.SelectedItem as GroupDataItem;
            // A group offers its identify, a device in a group its removal.
            ContentVm vm = (ContentVm)DataContext;
            vm.ContextMenuGroupIdentifyVisibility = tvi != null ? Visibility.Visible : Visibility.Collapsed;
            vm.ContextMenuGroupDeleteVisibility = tvi != null ? Visibility.Collapsed : Visibility.Visible;
            if(tvi != null)
            {
            }
            else
            {

                // The node under the pointer at opening time decides the target; a right click has
                // already selected it in TreeView_PreviewMouseRightButtonDown.
                Point p = Mouse.GetPosition(TreeViewDeviceGroup);
                HitTestResult result = VisualTreeHelper.HitTest(TreeViewDeviceGroup, p);
                TreeViewItem tvitem;
                tvitem = Utils.FindVisualParent<TreeViewItem>(result?.VisualHit);
                // The TreeViewItem's visual parent is expected to be a StackPanel whose
                // DataContext is the owning GroupDataItem. Its Num is recorded as the deletion
                // target; a top-level node has no owning item and records -1, which removes nothing.
                if(tvitem != null)
                {
                    StackPanel sp = VisualTreeHelper.GetParent(tvitem) as StackPanel;
                    GroupDataItem pitem = sp?.DataContext as GroupDataItem;
                    ContentVm.ToDeleteNum = pitem != null ? pitem.Num : -1;
                }
            }
        }

        /// <summary>
        /// A selected scene node cancels the menu by marking the event handled. Otherwise the
        /// owning scene's Num, or -1, becomes ToDeleteNum, in the same way as in the group tree.
        /// </summary>
        private void TreeViewDeviceScene_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            TreeView tv = sender as TreeView;
            SceneDataItem tvi = tv?.SelectedItem as SceneDataItem;
            if(tvi != null)
            {
                e.Handled = true;
            }
            else
            {

                Point p = Mouse.GetPosition(TreeViewDeviceScene);
                HitTestResult result = VisualTreeHelper.HitTest(TreeViewDeviceScene, p);
                TreeViewItem tvitem;
                tvitem = Utils.FindVisualParent<TreeViewItem>(result?.VisualHit);
                if (tvitem != null)
                {
                    StackPanel sp = VisualTreeHelper.GetParent(tvitem) as StackPanel;
                    SceneDataItem pitem = sp?.DataContext as SceneDataItem;
                    ContentVm.ToDeleteNum = pitem != null ? pitem.Num : -1;
                }
            }
        }

        /// <summary>
        /// Same as the scene tree: a selected device-number node gets no menu, and any other node
        /// records its owner's Num, or -1, for removal.
        /// </summary>
        private void TreeViewDeviceNumber_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            TreeView tv = sender as TreeView;
            DeviceNumDataItem tvi = tv?.SelectedItem as DeviceNumDataItem;
            if(tvi != null)
            {
                e.Handled = true;
            }
            else
            {

                Point p = Mouse.GetPosition(TreeViewDeviceNumber);
                HitTestResult result = VisualTreeHelper.HitTest(TreeViewDeviceNumber, p);
                TreeViewItem tvitem;
                tvitem = Utils.FindVisualParent<TreeViewItem>(result?.VisualHit);
                if(tvitem != null)
                {
                    StackPanel sp = VisualTreeHelper.GetParent(tvitem) as StackPanel;
                    DeviceNumDataItem pitem = sp?.DataContext as DeviceNumDataItem;
                    ContentVm.ToDeleteNum = pitem != null ? pitem.Num : -1;
                }
            }
        }

        /// <summary>
        /// Refreshes the device menu each time it loads. Entries are chosen by fixed positions, and
        /// the short-address submenu is rebuilt from the addresses still free.
        /// </summary>
        private void ContextMenuStripControl_Loaded(object sender, RoutedEventArgs e)
        {

            ///<summary>选择短地址右键菜单</summary>
            ///
            if (ContentVm.selectDaliDeviceItem == null) return;
            List<int> addrlist = new List<int>();
            // A non-CG device on new-hardware gateways gets addresses 0–15 with the CD addresses
            // already used removed. Any other case gets 0–63 with both the CG and CD addresses
            // removed. Example: 0–15 with CD list {2, 5} leaves 14 entries. Removing a value that
            // is not in the range does nothing.
            if(ContentVm.IsSelectGatewayNewHw && !ContentVm.selectDaliDeviceItem.IsCgDevice)
            {
                for (var i = 0; i < 16; i++)
                {
                    addrlist.Add(i);
                }
                for (var j = 0; j < ContentVm.ExistingCdShortAddrList.Count; j++)
                {
                    addrlist.Remove(ContentVm.ExistingCdShortAddrList[j]);
                }
            }
            else
            {
                for (var i = 0; i < 64; i++)
                {
                    addrlist.Add(i);
                }
                for (var j = 0; j < ContentVm.ExistingCgShortAddrList.Count; j++)
                {
                    addrlist.Remove(ContentVm.ExistingCgShortAddrList[j]);
                }
                for (var j = 0; j < ContentVm.ExistingCdShortAddrList.Count; j++)
                {
                    addrlist.Remove(ContentVm.ExistingCdShortAddrList[j]);
                }
            }

            // Positions 0, 1 and 13 are fixed, so the order of the menu's items in XAML must stay
            // as it is.
            ContextMenu menu = (ContextMenu)sender;
            // Colour-light and emergency-light control only for those devices, and of the service
            // commands (the entries with a Tag) only those ModSpecialCommand offers the device.
            List<string> commands = new ModSpecialCommand(ContentVm.selectDaliDeviceItem).Commands;
            ((MenuItem)menu.Items[0]).Visibility = ContentVm.selectDaliDeviceItem.IsColorControl ? Visibility.Visible : Visibility.Collapsed;
            ((MenuItem)menu.Items[1]).Visibility = ContentVm.selectDaliDeviceItem.device_type == (int)daliDev.EmergencyLight ? Visibility.Visible : Visibility.Collapsed;
            foreach (MenuItem item in menu.Items.OfType<MenuItem>().Where(i => i.Tag is string))
            {
                item.Visibility = commands.Contains((string)item.Tag) ? Visibility.Visible : Visibility.Collapsed;
            }
            // The submenu is emptied before refilling so that entries from an earlier opening do
            // not stay.
            MenuItem menuitem = menu.Items[13] as MenuItem;
            menuitem.Items.Clear();
            foreach(var i in addrlist)
            {
                MenuItem item = new MenuItem();
                // The header text doubles as the command parameter; ChangeShortAddr drops its
                // first character and parses the rest, so "A7" gives 7.
                item.Header = $"A{i}";
                item.Command = this.ChangeShortAddrCommand;
                item.CommandParameter = item.Header;
                menuitem.Items.Add(item);
            }
        }

        /// <summary>
        /// Created on first use and reused by every submenu entry.
        /// </summary>
        ICommand _changeShortAddrCommand = null;

        public ICommand ChangeShortAddrCommand
        {
            get
            {
                if (_changeShortAddrCommand == null)
                {
                    // Exceptions from ChangeShortAddr are caught here and ignored, so the menu
                    // action ends without any notice.
                    _changeShortAddrCommand = new RelayCommand(async o =>
                    {
                        try
                        {
                            await ChangeShortAddr(o.ToString());
                        }
                        catch (Exception)
                        {

                        }
                    });
                }
                return _changeShortAddrCommand;
            }
        }

        /// <summary>
        /// Makes sure a DALI connection exists, then writes the new short address to the bus,
        /// updates the device entry, and moves the address between the lists.
        /// </summary>
        private async Task ChangeShortAddr(string shortAddr)
        {
            // Any status other than "Ok" counts as not connected. Only when the IsDca setting is
            // on does it try to connect, through KNX device management on a worker thread.
            if (AcceptanceBase.GetDaliCommStatus(Comm.ConnectedComm) != "Ok")
            {
                if (MireNia.Properties.Settings.Default.IsDca)
                {
                    // <summary>if user click trigger button on UI, we must run on new thread to prevent UI anr</summary>
                    await Task.Run(new Action(() =>
                    {
                        try
                        {
                            // The old management object is disposed before a new one is created
                            // for the device's individual address.
                            deviceManagement?.Dispose();
                            deviceManagement = (etsProject as Knx.Ets.Sdk.DomObject).Root.CreateDeviceManagement(etsDevice.IndividualAddress.Value, uint.MaxValue, false);
                            if(deviceManagement != null)
                            {
                                deviceManagement.Connect();
                                // A non-zero access level needs the BCU key. The dialog must run
                                // on the UI thread, and Invoke blocks this worker until it closes.
                                // A cancelled dialog passes key 0.
                                if (deviceManagement.AccessLevel != 0)
                                {
                                    Application.Current.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                                    {
                                        BcuKeyDialog dialog = new BcuKeyDialog();

                                        bool? bcuKeyDialog = dialog.ShowDialog();
                                        uint bcuKeyReading = 0;
                                        if (bcuKeyDialog.HasValue && bcuKeyDialog.Value)
                                        {
                                            bcuKeyReading = dialog.BcuKey;
                                        }
                                        deviceManagement.TryChangeAuthorization(bcuKeyReading, 0xff);
                                    }));
                                }
                                // Read again after the key attempt; only at access level 0 is the
                                // DALI connection created over this management.
                                if (deviceManagement.AccessLevel == 0)
                                {
                                    Comm.ConnectedComm = AcceptanceBase.CreateDaliEtsComm(deviceManagement);
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }));
                }
                // Checked again after any attempt. It also covers the case with IsDca off, where
                // no attempt is made: the user sees the disconnect message and nothing changes.
                if (AcceptanceBase.GetDaliCommStatus(Comm.ConnectedComm) != "Ok")
                {
                    MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_DEVICE_DISCONNECT"));
                    return;
                }
            }
            // The old address is removed from its list so it counts as free; the new one is added
            // at the end.
            if(ContentVm.selectDaliDeviceItem.IsCgDevice)
            {
                ContentVm.ExistingCgShortAddrList.Remove(ContentVm.selectDaliDeviceItem.short_address);
            }
            else
            {
                ContentVm.ExistingCdShortAddrList.Remove(ContentVm.selectDaliDeviceItem.short_address);
            }
            int changingAddr = int.Parse(shortAddr.Remove(0, 1));
            // A device without an address (255) has none to change on the bus; only its project
            // entry takes the new one.
            if (AcceptanceBase.GetDaliCommStatus(Comm.ConnectedComm) == "Ok" && ContentVm.selectDaliDeviceItem.short_address < 64)
            {
                // Control gear takes the address in the DALI form (address << 1) | 1, so A7 sends
                // 15, while control devices take the plain value 7.
                if (ContentVm.selectDaliDeviceItem.IsCgDevice)
                {
                    Comm.ConnectedComm?.WriteToCGStandard(ContentVm.selectDaliDeviceItem.belongto_ch, (CGAddr)(byte)ContentVm.selectDaliDeviceItem.short_address, CGStdCmd.StoreDtrAsShortAddr, (byte)((changingAddr << 1) | 1));
                }
                else
                {
                    Comm.ConnectedComm?.WriteToCDDevice(ContentVm.selectDaliDeviceItem.belongto_ch, (CDAddr)(byte)ContentVm.selectDaliDeviceItem.short_address, CDDevCmd.StoreDtrAsShortAddr, (byte)(changingAddr), 0);
                }
            }
            // A non-zero device_number means the device is assigned to a device number. Changing
            // the address clears that assignment: device_number 3 maps to tree item index 2, which
            // is emptied only while the device-number view is checked.
            if(ContentVm.selectDaliDeviceItem.device_number != 0)
            {
                // The device-number tree is empty until its view or a channel is first chosen.
                DeviceNumDataItem devicenumitem = TreeViewDeviceNumber.Items.Count >= ContentVm.selectDaliDeviceItem.device_number
                    ? TreeViewDeviceNumber.Items[ContentVm.selectDaliDeviceItem.device_number-1] as DeviceNumDataItem : null;
                if (RadioButtonDaliSetDeviceNum.IsChecked == true && devicenumitem != null) devicenumitem.Items.Clear();
                ContentVm.selectDaliDeviceItem.device_number = 0;
            }
            // The project entry takes the new address even when no bus write was made.
            ContentVm.selectDaliDeviceItem.short_address = changingAddr;
            if (ContentVm.selectDaliDeviceItem.IsCgDevice)
            {
                ContentVm.ExistingCgShortAddrList.Add(ContentVm.selectDaliDeviceItem.short_address);
            }
            else
            {
                ContentVm.ExistingCdShortAddrList.Add(ContentVm.selectDaliDeviceItem.short_address);
            }
        }

        /// <summary>
        /// Marks every double click on the scene tree handled in the tunnelling phase.
        /// </summary>
        private void TreeViewDeviceScene_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// With a scene selected, a collapse is marked handled unless the last press was a double
        /// click. Handled only stops the Collapsed event from routing further; the node still
        /// collapses.
        /// </summary>
        private void TreeViewDeviceScene_Collapsed(object sender, RoutedEventArgs e)
        {
            var selectedItem = (TreeViewDeviceScene.SelectedItem as SceneDataItem);
            if (selectedItem == null) return;
            if (cnt > 1) e.Handled = false;
            else e.Handled = true;
        }

        private void TreeViewDeviceScene_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // ClickCount is 1 for a single press and 2 for a double click.
                cnt = e.ClickCount;
            }
        }


        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Entering the expander moves keyboard focus to the all-devices tree, which ends up with
        /// it after the second call.
        /// </summary>
        private void Expander_MouseEnter(object sender, MouseEventArgs e)
        {
            ExpanderTreeDevices.Focus();
            TreeViewAllItems.Focus();
        }

        //屏蔽expander中tree内部wheel事件 向父级发出
        private void ExpanderTreeDevices_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Re-raises the wheel as a bubbling MouseWheel from the expander with the same delta,
            // and marks the original handled, so the inner tree's ScrollViewer does not consume it
            // and an outer one scrolls instead.
            MouseWheelEventArgs mwEventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            mwEventArg.RoutedEvent = UIElement.MouseWheelEvent;
            mwEventArg.Source = sender;
            (sender as Expander).RaiseEvent(mwEventArg);
            e.Handled = true;
        }

        private void TreeViewAllItems_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Same re-raise for the device tree itself, which must be a MyTreeView.
            MouseWheelEventArgs mwEventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            mwEventArg.RoutedEvent = UIElement.MouseWheelEvent;
            mwEventArg.Source = sender;
            (sender as MyTreeView).RaiseEvent(mwEventArg);
            e.Handled = true;
        }

        /// <summary>
        /// The device chosen in the device tree is the selected device, whose parameters the
        /// property grid shows.
        /// </summary>
        private void TreeViewAllItems_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            (DataContext as ContentVm)?.SelectDaliDevice(e.NewValue as DaliDevice);
        }

        /// <summary>
        /// The raw node object goes to the view model, which decides by its type.
        /// </summary>
        private void TreeViewProject_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            (DataContext as ContentVm)?.SelectProjectNode(e.NewValue);
        }
        internal static class Utils
        {
            /// <summary>
            /// Returns obj itself when it is already a T, otherwise its nearest visual ancestor of
            /// type T, or null when obj is null or there is none.
            /// </summary>
            public static T FindVisualParent<T>(DependencyObject obj) where T : class
            {
                while (obj != null)
                {
                    if (obj is T)
                        return obj as T;
                    obj = VisualTreeHelper.GetParent(obj);
                }
                return null;
            }
        }
    }
}
