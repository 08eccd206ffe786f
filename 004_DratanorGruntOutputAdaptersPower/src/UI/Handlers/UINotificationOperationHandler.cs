/*
 * Builds a notification view model from each operation's text, type and commands and adds it to
 * the overlay's notification panel. It then listens for that view model's close request so the
 * operation's own callback runs. The overlay is required at construction, and the command
 * container is passed unchanged into every view model.
 */
using System;
using Dratanor.Events;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Library;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Handlers
{
    /// <summary>
    /// Adds each notification to the overlay panel, its commands run through the window's command
    /// container, and ties its close request to the operation's callback.
    /// </summary>
    public class UINotificationOperationHandler : IUIOperationHandler<UINotificationOperation>
    {
        private readonly IOverlayUserInterface _overlayUserInterface;
        private readonly IStatefulCommandHandlerContainer _commands;

        private EventListener _listener;

        public UINotificationOperationHandler(IOverlayUserInterface overlayUserInterface, IStatefulCommandHandlerContainer commands)
        {
            _overlayUserInterface = overlayUserInterface ??
                                    throw new ArgumentNullException(nameof(overlayUserInterface));
            _commands = commands;
        }

        public void Handle(UINotificationOperation operation)
        {
            // All notifications share the one command container supplied to the constructor.
            var notificationVm = new NotificationVM(operation.Text, operation.Type, operation.Commands, _commands);
            _overlayUserInterface.NotificationPanel.Add(notificationVm);

            // The close handler ignores its sender and arguments and runs OnClose every time
            // RequestClose fires.
            _listener.SubscribeWeak<ICloseRequester, EventArgs>(notificationVm.RequestClose,
                (sender, args) =>
                {
                    operation.OnClose.Invoke();
                });
        }
    }
}
