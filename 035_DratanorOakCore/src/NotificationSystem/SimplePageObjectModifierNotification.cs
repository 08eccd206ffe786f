using System;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.NotificationSystem;

/// <summary>
///   A simple, reusable page object notification with a description.
/// </summary>
public sealed class SimplePageObjectModifierNotification
    : IPageObjectModifierNotification, IEquatable<SimplePageObjectModifierNotification>
{
    /// <summary>
    ///   Initializes a new instance of the <see cref="SimplePageObjectModifierNotification" /> class.
    /// </summary>
    /// <param name="modifierKey">The modifier the notification is associated with, if any.</param>
    /// <param name="description">The description, i.e. message, of the notification.</param>
    /// <param name="supportlink">The link to documentation related to the notification.</param>
    /// <param name="severity">The severity of the notification.</param>
    public SimplePageObjectModifierNotification(
        ModifierKey modifierKey,
        string description,
        string? supportlink = null,
        NotificationSeverity severity = NotificationSeverity.Warning)
    {
        ModifierKey = modifierKey;
        Description = description;
        SupportLink = supportlink;
        Severity = severity;
    }

    /// <inheritdoc cref="IPageObjectModifierNotification.Description" />
    public string Description { get; }

    /// <summary>
    ///   Get the key of the modifier to which the notification is associated.
    /// </summary>
    public ModifierKey ModifierKey { get; }

    /// <inheritdoc cref="IPageObjectNotification.Severity" />
    public NotificationSeverity Severity { get; }

    /// <inheritdoc cref="IPageObjectModifierNotification.SupportLink" />
    public string? SupportLink { get; }

    /// <inheritdoc />
    public bool Equals(IPageObjectNotification? other)
    {
        // Equality is exact-type only; a plain notification with the same description and severity
        // never equals this one.
        return other is SimplePageObjectModifierNotification notification && Equals(notification);
    }

    /// <inheritdoc />
    public bool Equals(SimplePageObjectModifierNotification? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is null) return false;

        // All four fields must match. SupportLink is compared with == so two null links count as
        // equal, while a null Description would throw here.
        return other.ModifierKey.Equals(ModifierKey)
               && other.Description.Equals(Description)
               && other.SupportLink == SupportLink
               && other.Severity.Equals(Severity);
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        return obj is SimplePageObjectModifierNotification notification && Equals(notification);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Every field compared in equality is hashed too, which keeps equal instances in the same
        // hash bucket.
        return HashCode.Combine(Description, ModifierKey, Severity, SupportLink);
    }

    /// <inheritdoc />
    public override string ToString()
    {
        // The modifier key and support link are left out of the text, so two unequal notifications
        // can print identically.
        return $"[{Severity}] {Description}";
    }
}
