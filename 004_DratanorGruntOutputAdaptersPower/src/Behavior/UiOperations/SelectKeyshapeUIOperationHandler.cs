/*
 * Carries out SelectKeyshapeUIOperation by handing its candidates and action to the overlay user
 * interface. The constructor rejects a null overlay.
 */
using System;

using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.UiOperations
{
    public class SelectKeyshapeUIOperationHandler : IUIOperationHandler<SelectKeyshapeUIOperation>
    {
        public SelectKeyshapeUIOperationHandler( IOverlayUserInterface slideInterfaceControl )
        {
            _slideInterfaceControl = slideInterfaceControl ?? throw new ArgumentNullException( nameof( slideInterfaceControl ) );
        }

        public void Handle( SelectKeyshapeUIOperation operation ) => _slideInterfaceControl.BeginSelectKeyShape( operation.CandidatePositions, operation.Action );
        private readonly IOverlayUserInterface _slideInterfaceControl;
    }
}
