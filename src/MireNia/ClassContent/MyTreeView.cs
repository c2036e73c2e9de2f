/*
 * A TreeView that copies its read-only SelectedItem into a registered dependency property,
 * MySelectItem, which can be bound. The copy is made before the base handler raises
 * SelectedItemChanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace MireNia.ClassContent
{
    public class MyTreeView : TreeView
    {
        public MyTreeView()
        {
        }

        public object MySelectItem
        {
            get { return (object)this.GetValue(MySelectItemProperty); }
            set { this.SetValue(MySelectItemProperty, value); }
        }

        /// <summary>
        /// Registered with no metadata, so MySelectItem starts as null and has no change callback.
        /// </summary>
        public static DependencyProperty MySelectItemProperty =
            DependencyProperty.Register("MySelectItem", typeof(object), typeof(MyTreeView));

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            // A null selection is not copied, so MySelectItem keeps the last non-null item after
            // the selection clears.
            if (SelectedItem != null) MySelectItem = SelectedItem;
            base.OnSelectedItemChanged(e);
        }
    }
}
