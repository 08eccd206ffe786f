using System.Windows;
using System.Windows.Media;

namespace Dratanor.Library.WPF
{
    /// <summary>
    /// Extension methods for working with visual tree operations.
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// Gets the parent object of the specified child object in the visual tree.
        /// </summary>
        /// <param name="child">The child object.</param>
        /// <returns>The parent object if it exists; otherwise, null.</returns>
        public static DependencyObject GetParentObject(this DependencyObject child)
        {
            // A null child yields null, which ends every upward walk in this class.
            if (child == null)
            {
                return null;
            }

            // A ContentElement is not a Visual, so VisualTreeHelper.GetParent cannot be used for
            // it. Its content parent is tried first, then its logical parent.
            if (child is ContentElement contentElement)
            {
                var parentObject = ContentOperations.GetParent(contentElement);
                if (parentObject != null)
                {
                    return parentObject;
                }

                if (contentElement is FrameworkContentElement fce)
                {
                    return fce.Parent;
                }

                // Content elements have no further fallback.
                return null;
            }
            else if (child is FrameworkElement frameworkElement)
            {
                // The logical parent is preferred. The visual parent is used only when the logical
                // parent is null, as with template parts.
                var parentObject = frameworkElement.Parent;
                if (parentObject != null)
                {
                    return parentObject;
                }
            }

            return VisualTreeHelper.GetParent(child);
        }

        /// <summary>
        /// Checks if the specified child object is a descendant of the specified parent object in the visual tree.
        /// </summary>
        /// <typeparam name="T">The type of the parent object.</typeparam>
        /// <param name="child">The child object.</param>
        /// <param name="parent">The parent object.</param>
        /// <returns>True if the child is a descendant of the parent; otherwise, false.</returns>
        public static bool IsDescendantOf<T>(this DependencyObject child, T parent) where T : DependencyObject
        {
            // The result is true only when the nearest ancestor of type T is parent itself. A
            // closer ancestor of type T in between gives false.
            var result = child.TryFindParent<T>();
            return parent == result;
        }

        /// <summary>
        /// Attempts to find the nearest parent of the specified child object with the specified type.
        /// </summary>
        /// <typeparam name="T">The type of the parent object.</typeparam>
        /// <param name="child">The child object.</param>
        /// <param name="parent">The found parent object, if any.</param>
        /// <returns>True if the parent object is found; otherwise, false.</returns>
        public static bool TryFindParent<T>(this DependencyObject child, out T parent) where T : DependencyObject
        {
            var parentObject = child.GetParentObject();
            if (parentObject == null)
            {
                parent = null;
                return false;
            }

            // The walk starts at the parent, so the child itself is never matched. The recursion
            // depth equals the distance to the match or to the root.
            parent = parentObject as T;

            if (parent != null)
            {
                return true;
            }

            return parentObject.TryFindParent(out parent);
        }

        /// <summary>
        /// Finds the nearest parent of the specified child object with the specified type.
        /// </summary>
        /// <typeparam name="T">The type of the parent object.</typeparam>
        /// <param name="child">The child object.</param>
        /// <returns>The found parent object, or null if not found.</returns>
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var parentObject = child.GetParentObject();
            if (parentObject == null)
            {
                return null;
            }

            var parent = parentObject as T;
            // Same upward walk as the out overload: returns the nearest ancestor of type T, or
            // null at the top of the tree.
            return parent ?? parentObject.TryFindParent<T>();
        }
    }
}
