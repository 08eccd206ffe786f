using System;
using Dratanor.Events;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Library;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Handlers
{
    /// <summary>
    /// Adds each notification to the overlay panel and ties its close request to the operation's
    /// callback.
    /// </summary>
    public class UINotificationOperationHandler : IUIOperationHandler<UINotificationOperation>
    {
        private readonly IOverlayUserInterface _overlayUserInterface;

        private EventListener _listener;

        public UINotificationOperationHandler(IOverlayUserInterface overlayUserInterface)
        {
            _overlayUserInterface = overlayUserInterface ??
                                    throw new ArgumentNullException(nameof(overlayUserInterface));
        }

        public void Handle(UINotificationOperation operation)
        {
            var notificationVm = new NotificationVM(operation.Text, operation.Type, operation.Commands);
            _overlayUserInterface.NotificationPanel.Add(notificationVm);

            // The close callback runs only when this notification's view model raises
            // RequestClose. The subscription is weak, so it does not keep the view model alive
            // after the panel drops it.
            _listener.SubscribeWeak<ICloseRequester, EventArgs>(notificationVm.RequestClose,
                (sender, args) =>
                {
                    operation.OnClose.Invoke();
                });
        }
    }
}
