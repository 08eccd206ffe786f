using System.Windows.Controls;

namespace Dratanor.Library.Extensions
{
    public static class TreeViewItemExtensions
    {
        /// <summary>
        /// The number of TreeViewItems above the item in its tree: a root item has depth 0.
        /// </summary>
        public static int GetDepth(this TreeViewItem item)
        {
            int depth = 0;
            for (var parent = ItemsControl.ItemsControlFromItemContainer(item) as TreeViewItem;
                 parent != null;
                 parent = ItemsControl.ItemsControlFromItemContainer(parent) as TreeViewItem)
            {
                depth++;
            }
            return depth;
        }
    }
}
