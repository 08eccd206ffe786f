/*
 * Switches the overlay's collision-box canvas to the display mode carried by each operation.
 */
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Operations;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Handlers
{
    public class UICollisionBoxOverlayOperationHandler : IUIOperationHandler<UICollisionBoxOverlayOperation>
    {
        private readonly IOverlayUserInterface _userInterface;
        public UICollisionBoxOverlayOperationHandler(IOverlayUserInterface userInterface)
        {
            _userInterface = userInterface;
        }

        /// <summary>
        /// The handler keeps no state of its own. Each call simply forwards the operation's mode to
        /// the interface.
        /// </summary>
        public void Handle(UICollisionBoxOverlayOperation operation)
        {
            _userInterface.SetCollisionBoxCanvas(operation.CollisionBoxDisplayMode);
        }
    }
}
