using System;

namespace Dratanor.Oak.Core.NotificationSystem;

/// <summary>
///   A simple, reusable page object notification with a description.
/// </summary>
public sealed class SimplePageObjectNotification
    : IPageObjectNotification, IEquatable<SimplePageObjectNotification>
{
    /// <summary>
    ///   Initializes a new instance of the <see cref="SimplePageObjectNotification" /> class.
    /// </summary>
    /// <param name="description">The description, i.e. message, of the notification.</param>
    /// <param name="severity">The severity of the notification.</param>
    public SimplePageObjectNotification(string description, NotificationSeverity severity = NotificationSeverity.Warning)
    {
        Description = description;
        Severity = severity;
    }

    /// <inheritdoc cref="IPageObjectNotification.Description" />
    public string Description { get; }

    /// <inheritdoc cref="IPageObjectNotification.Severity" />
    public NotificationSeverity Severity { get; }

    /// <inheritdoc />
    public bool Equals(IPageObjectNotification? other)
    {
        // Only another SimplePageObjectNotification can be equal; the modifier variant with the
        // same text is a different type.
        return other is SimplePageObjectNotification notification && Equals(notification);
    }

    /// <inheritdoc />
    public bool Equals(SimplePageObjectNotification? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is null) return false;

        // Description is compared with ordinal string Equals, so text differing only in case gives
        // distinct notifications.
        return other.Description.Equals(Description)
               && other.Severity.Equals(Severity);
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        return obj is SimplePageObjectNotification notification && Equals(notification);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Hashes the same two fields that equality compares.
        return HashCode.Combine(Description, Severity);
    }

    /// <inheritdoc />
    public override string ToString()
    {
        return $"[{Severity}] {Description}";
    }
}
