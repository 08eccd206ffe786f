/*
 * Opens a popup at the current cursor position, either centred on it or horizontally centred with
 * its bottom edge 20 above it. SetPlacement anchors a zero-size placement rectangle at the cursor
 * and installs OnPlacement, whose single candidate point is measured from that anchor.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using Dratanor.ManagedWin32;

namespace Dratanor.Oak.Core.Positioning
{
    public sealed class FloatingToolboxRelativeMousePlacement : IFloatingToolboxPlacement
    {
        private readonly Vector _offset;
        private readonly PlacementOption _placementOption;

        public static FloatingToolboxRelativeMousePlacement CreateCenter()
        {
            // Centre mode ignores the offset, so default leaves it zero.
            return new FloatingToolboxRelativeMousePlacement(PlacementOption.Center, default);
        }

        public static FloatingToolboxRelativeMousePlacement CreateTop()
        {
            // Only the Y part is read: it is added after the popup is lifted by its full height,
            // leaving a 20 gap above the cursor.
            return new FloatingToolboxRelativeMousePlacement(PlacementOption.Top, new Vector(0, -20));
        }

        private FloatingToolboxRelativeMousePlacement(PlacementOption placementOption, Vector offset)
        {
            _placementOption = placementOption;
            _offset = offset;
        }

        /// <summary>
        /// Only one candidate is returned. For a 200 by 80 popup, Top gives (-100, -100) and Center
        /// gives (-100, -40).
        /// </summary>
        private CustomPopupPlacement[] OnPlacement(Size popupSize, Size targetSize, Point offset)
        {
            if (_placementOption == PlacementOption.Top)
            {
                return new[]
                       {
                           new CustomPopupPlacement(
                               new Point(-popupSize.Width / 2, -popupSize.Height + _offset.Y),
                               PopupPrimaryAxis.Horizontal)
                       };
            }

            return new[]
                   {
                       new CustomPopupPlacement(
                           new Point(-popupSize.Width / 2, -popupSize.Height / 2),
                           PopupPrimaryAxis.Horizontal)
                   };
        }

        public void SetPlacement(Popup popup)
        {
            var cursorPosition = Win32.GetCursorPosition();

            popup.PlacementRectangle = new Rect(cursorPosition, default(Size));
            popup.Placement = PlacementMode.Custom;

            popup.CustomPopupPlacementCallback = OnPlacement;
        }

        private enum PlacementOption
        {
            Center,
            Top
        }
    }
}
