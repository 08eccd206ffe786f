/*
 * Opens a popup at the cursor so that the centre of a descendant tagged with the string
 * "FloatingToolboxPlacementTarget" lands on the cursor. When no tagged element is found, the
 * popup's own centre lands there instead. SetPlacement anchors a zero-size rectangle at the cursor
 * and installs a lambda that passes the popup along, because the WPF callback signature does not
 * carry it.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Dratanor.ManagedWin32;

namespace Dratanor.Oak.Core.Positioning
{
    public sealed class FloatingToolboxTagTargetPlacement : IFloatingToolboxPlacement
    {
        /// <summary>
        /// Depth-first search in child order that checks the element itself before its children and
        /// returns the first match. Only FrameworkElement tags are compared, and children that are
        /// not UIElement are skipped along with their subtrees.
        /// </summary>
        private UIElement FindTarget(UIElement element)
        {
            if (element is FrameworkElement frameworkElement)
            {
                if (frameworkElement.Tag is string tag && tag == "FloatingToolboxPlacementTarget")
                {
                    return element;
                }
            }

            var childrenCount = VisualTreeHelper.GetChildrenCount(element);
            if (childrenCount < 1)
            {
                return null;
            }

            for (var i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is UIElement uiElement)
                {
                    var target = FindTarget(uiElement);
                    if (target != null)
                    {
                        return target;
                    }
                }
            }

            return null;
        }

        private CustomPopupPlacement[] OnPlacement(Size popupSize, Size targetSize, Point offset, Popup popup)
        {
            // The search and translation run on every callback, so they use the child's layout at
            // that moment.
            var element = FindTarget(popup.Child);

            var popupChildPosition = new Point(-popupSize.Width / 2, -popupSize.Height / 2);

            if (element != null)
            {
                var position = element.TranslatePoint(
                    new Point(element.RenderSize.Width / 2, element.RenderSize.Height / 2),
                    popup.Child);

                // For example, a tagged element whose centre is at (150, 40) inside the child
                // gives (-150, -40).
                popupChildPosition = new Point(-position.X, -position.Y);
            }

            return new[]
                   {
                       new CustomPopupPlacement(
                           popupChildPosition,
                           PopupPrimaryAxis.Horizontal)
                   };
        }

        public void SetPlacement(Popup popup)
        {
            var cursorPosition = Win32.GetCursorPosition();

            popup.PlacementRectangle = new Rect(cursorPosition, default(Size));
            popup.Placement = PlacementMode.Custom;

            popup.CustomPopupPlacementCallback = (item1, item2, point) => OnPlacement(item1, item2, point, popup);
        }
    }
}
