/*
 * Represents a warning-level page object notification that carries no data, so any two instances
 * are equal and all share one hash code and one string form.
 */
using System;

namespace Dratanor.Oak.Core.NotificationSystem;

/// <summary>
///   A notification that the theme font for a page object is not available on the local computer.
/// </summary>
#pragma warning disable CA1711 // Identifiers should not have incorrect suffix
public sealed class ThemeFontNotAvailableNotification : IPageObjectNotification, IEquatable<ThemeFontNotAvailableNotification>
#pragma warning restore CA1711 // Identifiers should not have incorrect suffix
{

    /// <inheritdoc />
    public NotificationSeverity Severity => NotificationSeverity.Warning;

    /// <inheritdoc />
    public bool Equals(IPageObjectNotification? other)
    {
        return other is ThemeFontNotAvailableNotification notification && Equals(notification);
    }

    /// <inheritdoc />
    public bool Equals(
        ThemeFontNotAvailableNotification? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is null) return false;

        // With no fields to compare, any non-null instance of this type counts as equal, which
        // matches the type-based hash below.
        return true;
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        return obj is ThemeFontNotAvailableNotification notification && Equals(notification);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Hashing the type rather than the instance gives every instance the same hash, as
        // equality requires when all instances are equal.
        return typeof(ThemeFontNotAvailableNotification).GetHashCode();
    }

    /// <inheritdoc />
    public override string ToString()
    {
        return "[ThemeFontNotAvailableNotification]";
    }
}
