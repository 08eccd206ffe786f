/*
 * Immutable crate that wraps a template source under a local crate key with an optional display
 * name. Permissions are read from the source, and the owner id is always "Local". Renaming
 * produces a new instance that shares the same key and source.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Templates;

public sealed class LocalTemplateSourceCrate : ITemplateSourceCrate
{
    public sealed class Serializer : CompositeSerializer<LocalTemplateSourceCrate>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<LocalCrateKey>(0, nameof(Key));
            RegisterMember<ITemplateSource>(1, nameof(Source));
            RegisterObsolete(2);
            RegisterMember<string>(3, nameof(DisplayName));
            RegisterObsolete(4);
        }
    }
    public LocalTemplateSourceCrate(LocalCrateKey key, string? displayName, ITemplateSource source)
    {
        Key = key;
        DisplayName = displayName;
        Source = source;
    }

    /// <summary>
    /// This explicit implementation exposes the typed LocalCrateKey as an ICrateKey to callers that
    /// use the interface.
    /// </summary>
    ICrateKey ITemplateSourceCrate.Key => Key;

    public string? DisplayName { get; }
    public LocalCrateKey Key { get; }
    public TemplateSourcePermission Permission => Source.Permissions;

    public ITemplateSource Source { get; }
    public string TemplateOwnerId => "Local";

    public ITemplateSourceCrate WithDisplayName(string? displayName)
    {
        // Empty or whitespace-only names are normalized to null, so passing "  " clears the
        // display name.
        if (string.IsNullOrWhiteSpace(displayName))
        {
            displayName = null;
        }

        return new LocalTemplateSourceCrate(Key, displayName, Source);
    }
}
