/*
 * Carries what a floating, auto-closing UI operation needs: a content creator and, optionally, an
 * element and a placement mode.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Dratanor.Oak.Core.Positioning
{
    public class UIFloatingAutoCloseOperation : IUIOperation
    {
        /// <summary>
        /// This overload checks nothing, leaves UiElement null and leaves PlacementMode at its
        /// default value, Absolute.
        /// </summary>
        public UIFloatingAutoCloseOperation(UIOperationContentCreator contentCreator)
        {
            ContentCreator = contentCreator;
        }

        public UIFloatingAutoCloseOperation(UIOperationContentCreator contentCreator,
                                            UIElement uiElement,
                                            PlacementMode placementMode)
        {
            // Here both references must be non-null.
            ContentCreator = contentCreator ?? throw new ArgumentNullException(nameof(contentCreator));
            UiElement = uiElement ?? throw new ArgumentNullException(nameof(uiElement));
            PlacementMode = placementMode;
        }

        public UIOperationContentCreator ContentCreator { get; }
        public PlacementMode PlacementMode { get; }
        public UIElement UiElement { get; }
    }
}
