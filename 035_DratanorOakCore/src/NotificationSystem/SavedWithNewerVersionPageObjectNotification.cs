using System;

namespace Dratanor.Oak.Core.NotificationSystem;

/// <summary>
///   A notification about page object being created with newer version.
/// </summary>
#pragma warning disable CA1711 // Identifiers should not have incorrect suffix
public sealed class SavedWithNewerVersionPageObjectNotification
    : IPageObjectNotification, IEquatable<SavedWithNewerVersionPageObjectNotification>
#pragma warning restore CA1711 // Identifiers should not have incorrect suffix
{
    /// <summary>
    ///   Initializes a new instance of the <see cref="SavedWithNewerVersionPageObjectNotification" /> class.
    /// </summary>
    /// <param name="version">The version that the page object was saved with.</param>
    /// <param name="currentVersion">The current version that it is displayed with.</param>
    public SavedWithNewerVersionPageObjectNotification(AppVersion version, AppVersion currentVersion)
    {
        Version = version;
        CurrentVersion = currentVersion;
    }

    /// <summary>
    ///   Get the current version of the app.
    /// </summary>
    public AppVersion CurrentVersion { get; }

    /// <inheritdoc />
    public NotificationSeverity Severity => NotificationSeverity.Error;

    /// <summary>
    ///   Get the version of the object.
    /// </summary>
    public AppVersion Version { get; }

    /// <inheritdoc />
    public bool Equals(IPageObjectNotification? other)
    {
        // Any other notification type compares unequal here, so a different class with the same
        // versions never matches.
        return other is SavedWithNewerVersionPageObjectNotification notification && Equals(notification);
    }

    /// <inheritdoc />
    public bool Equals(
        SavedWithNewerVersionPageObjectNotification? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is null) return false;

        // Both versions take part in equality, so the same saved version shown under two current
        // versions gives two distinct notifications.
        return other.Version.Equals(Version) && Equals(other.CurrentVersion, CurrentVersion);
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        return obj is SavedWithNewerVersionPageObjectNotification notification && Equals(notification);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The hash combines the same two versions that equality compares, so equal instances hash
        // alike.
        return HashCode.Combine(CurrentVersion, Version);
    }

    /// <inheritdoc />
    public override string ToString()
    {
        // Only the saved version is printed; the current version shows up in equality and the hash
        // but not in this text.
        return $"[{Severity}] Saved with {Version}";
    }
}
