using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Media;

using Dratanor.Library.MVVM;
using Dratanor.Library.Extensions;

namespace Dratanor.Library.Extensions
{
    /// <summary>
    /// Extensions that use the <see cref="System.Windows.FrameworkElement"/> class.
    /// </summary>
    public static class FrameworkElementExtensions
    {
        /// <summary>
        /// Retrieves the leaf of the visual tree when you give up DataContext objects in descending order.
        /// </summary>
        /// <param name="elem">The root node.</param>
        /// <param name="viewmodels">The DataContext viewmodels that the <paramref name="elem">root node</paramref> has. So you should provide the root nodes viewmodel, and then
        /// the children to that root nodes viewmodel, and then the root nodes grandchildren viewmodel, and so forth.</param>
        /// <returns>The node whose DataContext is the last of the given viewmodels.</returns>
        public static FrameworkElement GetLeafByDataContexts(this FrameworkElement elem, params IViewModel[] viewmodels)
        {
            // Each view model is searched for below the element found for the previous one. An
            // empty list returns elem unchanged. Any view model that is not found throws
            // ArgumentException from GetNodeByDataContext.
            for (var i = 0; i < viewmodels.Length; i++)
            {
                elem = GetNodeByDataContext(elem, viewmodels[i]);
            }

            return elem;
        }

        /// <summary>
        /// Gets a child node with the specified DataContext. Used in the method of GetLeafByDataContexts.
        /// </summary>
        /// <param name="elem">The root node.</param>
        /// <param name="dataContext">The DataContext the node has.</param>
        /// <returns>The child that has the DataContext.</returns>
        /// <exception cref="ArgumentException">Thrown if no child has the DataContext.</exception>
        public static FrameworkElement GetNodeByDataContext(this FrameworkElement elem, object dataContext)
        {
            // Breadth-first, so the shallowest matching element wins. elem itself is never tested,
            // only its descendants.
            var queue = new Queue<FrameworkElement>();
            queue.Enqueue(elem);

            //we'll just assume that methods from frameworkelement exists if the object is a frameworkelement
            while (queue.Any())
            {
                var frm = queue.Dequeue();

                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(frm); i++)
                {
                    //we'll just assume that methods from frameworkelement exists if the object is a frameworkelement
                    if (!(VisualTreeHelper.GetChild(frm, i) is FrameworkElement child))
                    {
                        // A child that is not a FrameworkElement is skipped together with its
                        // whole subtree.
                        continue;
                    }

                    // If the child's DataContext object reference is the ViewModel, then return the child.
                    if (child.DataContext != dataContext)
                    {
                        // The comparison is by reference. DataContext is inherited down the tree,
                        // so descendants of a match often carry the same object. That is why the
                        // breadth-first order decides which element is returned.
                        queue.Enqueue(child);
                        continue;
                    }

                    return child;
                }
            }

            throw new ArgumentException("The ViewModel was not a DataContext for any child of this FrameworkElement.");
        }
    }
}
