// Stand-in for the GongSolutions.Wpf.DragDrop library (see ../DragDrop.Interfaces.cs): the item
// lookups its drag and drop handling uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop.Utilities
{
    public static class ItemsControlExtensions
    {
        /// <summary>
        /// The item container under a point of the items control, or null where there is none.
        /// </summary>
        public static UIElement GetItemContainerAt(this ItemsControl itemsControl, Point position)
        {
            var hit = itemsControl.InputHitTest(position) as DependencyObject;

            while (hit != null && hit != itemsControl)
            {
                if (hit is UIElement element && itemsControl.ItemContainerGenerator.IndexFromContainer(hit) >= 0)
                {
                    return element;
                }

                hit = VisualTreeHelper.GetParent(hit);
            }

            return null;
        }
    }
}
