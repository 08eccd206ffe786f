using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Oak.UI.Services
{
    /// <summary>
    /// Opens a floating toolbox with the content the creator builds, placed by the given placement.
    /// </summary>
    public sealed class UIFloatingToolboxOperation : IUIOperation
    {
        private UIFloatingToolboxOperation(UIOperationContentCreator contentCreator, IFloatingToolboxPlacement placement)
        {
            ContentCreator = contentCreator;
            Placement      = placement;
        }

        public UIOperationContentCreator ContentCreator { get; }
        public IFloatingToolboxPlacement Placement { get; }

        public static UIFloatingToolboxOperation Create(UIOperationContentCreator contentCreator, IFloatingToolboxPlacement placement)
        {
            return new UIFloatingToolboxOperation(contentCreator, placement);
        }
    }
}
