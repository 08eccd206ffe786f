/*
 * Pairs a template source with a cloud crate key, an owner id and an optional display name, and
 * gives value equality over those four parts. Renaming produces a new crate rather than changing
 * this one. A nested serializer stores all four parts.
 */
using System;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Templates;


public sealed class CloudTemplateSourceCrate : ITemplateSourceCrate, IEquatable<CloudTemplateSourceCrate>
{
    public CloudTemplateSourceCrate(CloudCrateKey key, string? displayName, ITemplateSource source, string templateOwnerId)
    {
        Key = key;
        DisplayName = displayName;
        Source = source;
        TemplateOwnerId = templateOwnerId;
    }

    /// <summary>
    /// Exposes the typed cloud key through the interface's general crate key.
    /// </summary>
    ICrateKey ITemplateSourceCrate.Key => Key;
    public string? DisplayName { get; }
    public CloudCrateKey Key { get; }

    /// <summary>
    /// Read from the source on each access, so it always matches Source.Permissions.
    /// </summary>
    public TemplateSourcePermission Permission => Source.Permissions;

    public ITemplateSource Source { get; }
    public string TemplateOwnerId { get; }

    public bool Equals(CloudTemplateSourceCrate other)
    {
        if (other is null)
        {
            return false;
        }
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Source is compared through its own Equals, so equality depends on the source type. A
        // CloudTemplateSource compares by value, while EmptyTemplateSource compares by reference.
        return Key.Equals(other.Key)
            && DisplayName == other.DisplayName
            && Source.Equals(other.Source)
            && TemplateOwnerId == other.TemplateOwnerId;
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as CloudTemplateSourceCrate);
    }

    public override int GetHashCode()
    {
        return (Key, DisplayName, Source, TemplateOwnerId).GetHashCode();
    }

    public ITemplateSourceCrate WithDisplayName(string? displayName)
    {
        // Blank names are stored as null, so both "  " and "" clear the display name.
        if (string.IsNullOrWhiteSpace(displayName))
        {
            displayName = null;
        }
        return new CloudTemplateSourceCrate(Key, displayName, Source, TemplateOwnerId);
    }


    public sealed class Serializer : CompositeSerializer<CloudTemplateSourceCrate>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember(0, nameof(Key));
            RegisterMember(1, nameof(Source));
            RegisterMember(2, nameof(TemplateOwnerId));
            RegisterMember(3, nameof(DisplayName));
        }
    }
}
