/*
 * Opens a floating auto-close popup whose content is built by the operation's content creator. It
 * anchors the popup to the operation's UI element or, when none is given, to the mouse pointer.
 */
using System.Windows.Controls.Primitives;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Operations;
using Dratanor.Oak.UI.Windows;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Handlers
{
    public class UIFloatingAutoCloseOperationHandler : IUIOperationHandler<UIFloatingAutoCloseOperation>
    {
        public UIFloatingAutoCloseOperationHandler()
        {
        }

        public void Handle(UIFloatingAutoCloseOperation operation)
        {
            var popup = new FloatingAutoClosePopup(operation.ContentCreator.CreateViewable().Viewable);

            // With no target element, the operation's PlacementMode is ignored and MousePoint is
            // used. Otherwise, both the target and the mode come from the operation.
            if (operation.UiElement == null)
            {
                popup.Placement = PlacementMode.MousePoint;
            }
            else
            {
                popup.PlacementTarget = operation.UiElement;
                popup.Placement = operation.PlacementMode;
            }

            // The popup is shown by setting IsOpen, and the handler keeps no reference to it
            // afterwards.
            popup.IsOpen = true;
        }
    }
}
