/*
 * Wraps an operation's viewable in a modal pop-up window that the overlay owns, then cleans up the
 * viewable once the dialog has closed.
 */
using System;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Windows;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Handlers
{
    public class PopupWindowUiOperationHandler : IUIOperationHandler<PopupWindowUiOperation>
    {
        private readonly IOverlayUserInterface _overlayUserInterface;

        public PopupWindowUiOperationHandler(IOverlayUserInterface overlayUserInterface)
        {
            _overlayUserInterface = overlayUserInterface ?? throw new ArgumentNullException(nameof(overlayUserInterface));
        }

        public void Handle(PopupWindowUiOperation operation)
        {
            IViewable viewable = operation.CreateViewable();

            var window = new PopUpWindow(viewable, "Grunt popup");

            _overlayUserInterface.Overlay.SetAsOwner(window);
            // The viewable is disposed only after ShowDialog returns, and only when it implements
            // IDisposable. Any other viewable is left as it is.
            window.ShowDialog();

            (viewable as IDisposable)?.Dispose();
        }
    }
}
