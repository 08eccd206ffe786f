namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Shows a notification about the licence or an update.
/// </summary>
public sealed class ShowNotificationEffect : IApplicationEffect
{
    public ShowNotificationEffect(string text, NotificationType type)
    {
        Text = text;
        Type = type;
    }

    public string Text { get; }
    public NotificationType Type { get; }

    public enum NotificationType
    {
        LicenseError,
        Update,
        UpdateAvailable
    }
}
