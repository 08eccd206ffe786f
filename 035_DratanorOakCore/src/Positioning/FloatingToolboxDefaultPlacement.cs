/*
 * Places a WPF popup next to a target element, at a mouse point given in that element's
 * coordinates. It falls back to mouse placement when there is no target, when the target has no
 * presentation source, or when setup throws. SetPlacement turns the mouse point into a
 * device-independent offset from the target's top-left corner and stores it in the popup's
 * offsets. It then sets the placement rectangle from the target and installs OnPlacement as the
 * custom callback, which WPF calls with the popup size, the target size and those offsets.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Dratanor.Logging;

namespace Dratanor.Oak.Core.Positioning
{
    public sealed class FloatingToolboxDefaultPlacement : IFloatingToolboxPlacement
    {
        public static FloatingToolboxDefaultPlacement Create(UIElement placementTarget, Point mousePosition)
        {
            return new FloatingToolboxDefaultPlacement(placementTarget, mousePosition);
        }

        private FloatingToolboxDefaultPlacement(UIElement placementTarget, Point mousePosition)
        {
            PlacementTarget = placementTarget;
            MousePosition = mousePosition;
        }

        public Point MousePosition { get; }
        public UIElement PlacementTarget { get; }

        /// <summary>
        /// Returns two candidates in order; the primary axis tells WPF which direction to shift a
        /// candidate along when it leaves the screen. Subtracting offset.Y or offset.X cancels that
        /// part of the stored mouse offset, so the position is measured from the target's edge
        /// instead of the mouse.
        /// </summary>
        private CustomPopupPlacement[] OnPlacement(Size popupSize, Size targetSize, Point offset)
        {
            if (targetSize.Height < 50)
            {
                // A low target (height under 50) goes above its top edge with a 20 gap, or popup
                // height plus 20 below it. For example, a 200 by 100 popup with offset.Y of 12
                // gives (-100, -132) first.
                return new[]
                       {
                           new CustomPopupPlacement(new Point(-popupSize.Width / 2, -offset.Y - popupSize.Height - 20),
                                                    PopupPrimaryAxis.Vertical),
                           new CustomPopupPlacement(new Point(-popupSize.Width / 2, -offset.Y + popupSize.Height + 20),
                                                    PopupPrimaryAxis.Horizontal)
                       };
            }
            else if (targetSize.Width < 50)
            {
                // A narrow target (width under 50) puts the popup flush against its right edge, or
                // 20 left of its left edge, centred on the mouse y.
                return new[]
                       {
                           new CustomPopupPlacement(new Point(-offset.X + targetSize.Width, -popupSize.Height / 2),
                                                    PopupPrimaryAxis.Vertical),
                           new CustomPopupPlacement(new Point(-offset.X - popupSize.Width - 20, -popupSize.Height / 2),
                                                    PopupPrimaryAxis.Horizontal)
                       };
            }

            // Other targets centre the popup on the mouse x, with its bottom 20 above the mouse or
            // its top 20 below it.
            return new[]
                   {
                       new CustomPopupPlacement(new Point(-popupSize.Width / 2, -popupSize.Height - 20),
                                                PopupPrimaryAxis.Vertical),
                       new CustomPopupPlacement(new Point(-popupSize.Width / 2, 20), PopupPrimaryAxis.Horizontal)
                   };
        }

        public void SetPlacement(Popup popup)
        {
            try
            {
                if (PlacementTarget == null)
                {
                    popup.Placement = PlacementMode.Mouse;

                    return;
                }

                var source = PresentationSource.FromVisual(PlacementTarget);
                if (source == null)
                {
                    popup.Placement = PlacementMode.Mouse;

                    return;
                }

                // PointToScreen gives device pixels, so this matrix converts the difference below
                // to device-independent units. At 150% scaling, a screen difference of (60, 15)
                // becomes (40, 10).
                var matrix = source.CompositionTarget.TransformFromDevice;

                var pos = PlacementTarget.PointToScreen(new Point(0, 0));
                var mousePos = PlacementTarget.PointToScreen(MousePosition);

                var size = PlacementTarget.RenderSize;

                mousePos = matrix.Transform((Point)(mousePos - pos));

                popup.HorizontalOffset = mousePos.X;
                popup.VerticalOffset = mousePos.Y;

                popup.PlacementRectangle = new Rect(pos, size);
                popup.Placement = PlacementMode.Custom;

                popup.CustomPopupPlacementCallback = OnPlacement;
            }
            catch (Exception exception)
            {
                // Any failure in the steps above is logged, and the popup still opens at the
                // mouse.
                Logger.Log(exception);
                popup.Placement = PlacementMode.Mouse;
            }
        }
    }
}
