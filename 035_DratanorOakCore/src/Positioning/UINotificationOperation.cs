using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core.NotificationSystem;

namespace Dratanor.Oak.Core.Positioning;

/// <summary>
/// Asks the UI to show a notification with its text, kind and actions; OnClose runs when the user
/// closes it.
/// </summary>
public sealed class UINotificationOperation : IUIOperation
{
    public UINotificationOperation(string text, AppNotificationType type, FunctionalList<IAppNotificationCommand> commands, Action onClose)
    {
        Text = text;
        Type = type;
        Commands = commands;
        OnClose = onClose ?? (() => { });
    }

    public FunctionalList<IAppNotificationCommand> Commands { get; }

    public Action OnClose { get; }

    public string Text { get; }

    public AppNotificationType Type { get; }
}
