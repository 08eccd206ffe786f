/*
 * Wraps a notification and the positioning context of its floating editor, and turns the opener's
 * close action into CloseCommand, so the view can dismiss the notification without knowing who
 * opened it.
 */
using System;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// A page object's notification shown in a floating editor; closing it runs the close action
    /// its opener gave.
    /// </summary>
    public sealed class PageObjectNotificationVM : ViewModelBase, IViewable
    {
        public PageObjectNotificationVM(IPageObjectNotification notification, IFloatingEditorPositionContext positionContext, Action closeAction)
        {
            Notification = notification ?? throw new ArgumentNullException(nameof(notification));
            PositionContext = positionContext ?? throw new ArgumentNullException(nameof(positionContext));
            // All three arguments are required; a null one throws at construction rather than
            // later, when the view binds or closes.
            CloseCommand = new RelayCommand(closeAction ?? throw new ArgumentNullException(nameof(closeAction)));
        }

        public ICommand CloseCommand { get; }

        public IPageObjectNotification Notification { get; }

        public IFloatingEditorPositionContext PositionContext { get; }
    }
}
