namespace Dratanor.Oak.Core.NotificationSystem;

using System;

/// <summary>
/// Base interface for any page object notification.
/// </summary>
public interface IPageObjectNotification : IEquatable<IPageObjectNotification>
{
    /// <summary>
    /// Notifications are compared through IEquatable, which allows repeated ones to be recognized.
    /// </summary>
    NotificationSeverity Severity { get; }
}
