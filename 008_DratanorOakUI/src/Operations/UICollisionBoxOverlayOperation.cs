using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Oak.UI.Operations
{
    /// <summary>
    /// Asks the overlay to show the page objects' collision boxes in the given way, or to hide
    /// them.
    /// </summary>
    public sealed class UICollisionBoxOverlayOperation : IUIOperation
    {
        public UICollisionBoxOverlayOperation(CollisionBoxDisplayMode collisionBoxDisplayMode)
        {
            CollisionBoxDisplayMode = collisionBoxDisplayMode;
        }

        public CollisionBoxDisplayMode CollisionBoxDisplayMode { get; }
    }
}
