/*
 * Hands each position-object request to the overlay, which starts positioning the page object
 * identified by the operation's key.
 */
using System;
using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Handlers
{
    public class PositionObjectUiOperationHandler : IUIOperationHandler<PositionObjectUiOperation>
    {
        private readonly IOverlayUserInterface _slideInterfaceControl;

        /// <summary>
        /// A null overlay is rejected here, so the failure shows up at construction rather than on
        /// the first operation.
        /// </summary>
        public PositionObjectUiOperationHandler(IOverlayUserInterface slideInterfaceControl)
        {
            _slideInterfaceControl = slideInterfaceControl ?? throw new ArgumentNullException(nameof(slideInterfaceControl));
        }

        public void Handle(PositionObjectUiOperation operation)
        {
            _slideInterfaceControl.BeginPositionObject(operation.PageObjectKey);
        }
    }
}
