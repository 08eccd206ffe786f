using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// The developer tab's "Show notifications": pushes one notification of each kind through the
    /// application's notification source, so the notification panel shows each as a user sees it.
    /// </summary>
    public sealed class ShowNotificationDebugCommandHandler : ICommandHandler<ShowNotificationDebugCommand, ICommandContext>
    {
        private readonly IAppNotificationSource _notificationSource;

        public ShowNotificationDebugCommandHandler(IAppNotificationSource notificationSource)
        {
            _notificationSource = notificationSource ?? throw new ArgumentNullException(nameof(notificationSource));
        }

        public void Execute(ShowNotificationDebugCommand command, ICommandContext ctx)
        {
            foreach (var type in Enum.GetValues<AppNotificationType>())
            {
                _notificationSource.Push(new AppNotification(
                    $"{type} notification",
                    type,
                    FunctionalList<IAppNotificationCommand>.Empty,
                    "notification-debug-" + type.ToString().ToLowerInvariant()));
            }
        }
    }
}
