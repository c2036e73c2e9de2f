using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace MireNia.View
{
    /// <summary>
    /// Helpers for finding elements of the visual tree.
    /// </summary>
    public static class UIHelpers
    {
        /// <summary>
        /// Hit-tests reference at point and returns the element of type T that contains the hit,
        /// e.g. the DataGridRow under the mouse when a cell's text is hit; null when nothing of
        /// type T is there.
        /// </summary>
        /// <param name="reference">element the point is hit-tested in</param>
        /// <param name="point">point relative to reference</param>
        public static T TryFindFromPoint<T>(UIElement reference, Point point) where T : DependencyObject
        {
            if (reference == null) return null;

            DependencyObject element = reference.InputHitTest(point) as DependencyObject;
            while (element != null)
            {
                T found = element as T;
                if (found != null) return found;
                element = GetParent(element);
            }
            return null;
        }

        /// <summary>
        /// Parent of an element: its visual parent, or for a content element (a Run inside a
        /// TextBlock, which has no visual parent) the element that hosts it.
        /// </summary>
        private static DependencyObject GetParent(DependencyObject child)
        {
            if (child is Visual || child is Visual3D)
            {
                return VisualTreeHelper.GetParent(child);
            }

            ContentElement contentElement = child as ContentElement;
            if (contentElement != null)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;
                FrameworkContentElement frameworkContentElement = contentElement as FrameworkContentElement;
                return frameworkContentElement?.Parent;
            }

            return LogicalTreeHelper.GetParent(child);
        }
    }
}
