/*
 * Builds a page object notification view model by passing the notification, the floating editor
 * position context and the close action straight to its constructor.
 */
using System;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Notifications
{
    public sealed class PageObjectNotificationVMFactory : IPageObjectNotificationVMFactory
    {
        public PageObjectNotificationVM Create(IPageObjectNotification pageObjectNotification, IFloatingEditorPositionContext positionContext, Action closeAction)
            => new PageObjectNotificationVM(pageObjectNotification, positionContext, closeAction);
    }
}
