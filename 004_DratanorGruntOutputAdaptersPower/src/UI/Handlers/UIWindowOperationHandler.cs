/*
 * Shows a window operation as a dialog. It builds the operation's viewable content, wraps it in a
 * titled container window, makes the overlay its owner, then shows it and disposes of it.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Handlers
{
    using System;

    using Dratanor.Oak.Core.Positioning;
    using Dratanor.Oak.UI.Windows;

    public class UIWindowOperationHandler : IUIOperationHandler<UIWindowOperation>
    {
        private readonly IOverlayUserInterface _overlayUserInterface;

        public UIWindowOperationHandler(IOverlayUserInterface overlayUserInterface)
        {
            this._overlayUserInterface = overlayUserInterface ?? throw new ArgumentNullException(nameof(overlayUserInterface));
        }

        public void Handle(UIWindowOperation operation)
        {
            using (var containerWindow = new ContainerWindow(operation.ContentCreator.CreateViewable().Viewable, operation.Title))
            {
                // The owner is assigned before the window is shown, and the using block disposes
                // of the window once ShowDialog returns.
                this._overlayUserInterface.Overlay.SetAsOwner(containerWindow);
                containerWindow.ShowDialog();
            }
        }
    }
}
