/*
 * Creates a page object notification view model from a notification, a floating editor position
 * context and a close action.
 */
using System;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Notifications
{
    public interface IPageObjectNotificationVMFactory
    {
        PageObjectNotificationVM Create(IPageObjectNotification pageObjectNotification, IFloatingEditorPositionContext positionContext, Action closeAction);
    }
}
