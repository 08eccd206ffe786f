namespace Dratanor.Oak.Core.NotificationSystem;

/// <summary>
/// Determines how to present a <see cref="IPageObjectModifierNotification"/>.
/// </summary>
public enum NotificationSeverity
{
    /// <summary>
    /// Error is the default value; RemoteContent is one of the severities.
    /// </summary>
    Error,
    Warning,
    RemoteContent
}
