using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dratanor.Library.Extensions
{
    /// <summary>
    /// Extensions that uses the <see cref="System.Windows.DependencyObject"/> class.
    /// </summary>
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Retrieves the first child of the type <typeparamref name="T"/>
        /// </summary>
        /// <typeparam name="T">The object type you wish to look for in the hierarchy.</typeparam>
        /// <param name="depObj">The caller. Should be a <see cref="FrameworkElement"/> or a derivative thereof.</param>
        /// <returns>The first instance of <typeparamref name="T"/> found in your hierarchy.</returns>
        public static T GetChildOfType<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null)
            {
                return null;
            }

            // Depth-first in child order: each child's whole subtree is searched before the next
            // sibling. A deep match under an early child therefore beats a direct match under a
            // later one. A child that is itself a T is returned without searching below it.
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                var result = child as T ?? child.GetChildOfType<T>();
                if (result != null)
                {
                    return result;
                }
            }

            // Reached when no descendant is a T.
            return null;
        }
        /// <summary>
        /// Retrieves the first parent of the type <typeparamref name="T"/>
        /// </summary>
        /// <typeparam name="T">The object type you wish to look for in the hierarchy.</typeparam>
        /// <param name="depObj">The caller. Should be a <see cref="FrameworkElement"/> or a derivative thereof.</param>
        /// <returns>The first instance of <typeparamref name="T"/> found in your hierarchy.</returns>
        public static T GetParentOfType<T>(this DependencyObject depObj) where T : DependencyObject
        {
            var currentParent = depObj;
            while (currentParent != null)
            {
                // The walk starts at the parent, so depObj itself is never returned even when it
                // is a T. Reaching the visual root yields null and ends the loop.
                currentParent = VisualTreeHelper.GetParent(currentParent);

                if (currentParent is T parent)
                {
                    return parent;
                }
            }

            return null;
        }
    }
}
