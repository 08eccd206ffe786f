/*
 * Carries out PickInsertionPositionUIOperation by passing its callback and default size to the
 * overlay user interface, which runs the picking.
 */
using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.UiOperations
{
    public class PickInsertionPositionUIOperationHandler : IUIOperationHandler<PickInsertionPositionUIOperation>
    {
        public PickInsertionPositionUIOperationHandler( IOverlayUserInterface slideInterfaceControl )
        {
            _slideInterfaceControl = slideInterfaceControl;
        }

        public void Handle( PickInsertionPositionUIOperation operation ) => _slideInterfaceControl.PickInsertionPosition( operation.Callback, operation.DefaultSize );
        private readonly IOverlayUserInterface _slideInterfaceControl;
    }
}
