using Grunt.Api.Models;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// A pointer to an <see cref="ArkSlideTemplate"/>, combining the slide identity with
/// externally-supplied metadata (typically received alongside the slide catalog).
/// </summary>
/// <param name="SlideId">The slide identity.</param>
/// <param name="MetaData">The metadata describing the slide.</param>
public sealed record ArkTemplatePointer(Guid SlideId, BasicTemplateMetaData MetaData)
    : IMetaDataTemplatePointer
{
    /// <inheritdoc />
    public ITemplateKey Key => ArkTemplateKey.Create(SlideId);

    /// <inheritdoc />
    public ITemplateSource Source => ArkTemplateSource.Instance;

    /// <inheritdoc />
    public TemplateType TemplateType => TemplateType.Ark;

    /// <inheritdoc />
    public bool IsDeletable => false;

    /// <inheritdoc />
    public string DeleteTooltip => "Ark slides cannot be deleted from the library";

    /// <summary>
    /// Explicit implementation exposes the record's BasicTemplateMetaData as the interface type, so
    /// callers of the record keep the concrete type.
    /// </summary>
    ITemplateMetaData IMetaDataTemplatePointer.MetaData => MetaData;

    /// <inheritdoc />
    public int CompareTo(ITemplatePointer? other)
    {
        // A null other sorts after this pointer, so nulls end up last.
        if (other is null) return -1;

        // Any pointer whose metadata is BasicTemplateMetaData is compared by display name, even
        // one from another source.
        if (other is IMetaDataTemplatePointer { MetaData: BasicTemplateMetaData otherMetaData })
        {
            // Ordering ignores case and is culture-invariant, so "alpha" and "Alpha" compare equal
            // regardless of user locale.
            return StringComparer.InvariantCultureIgnoreCase.Compare(MetaData.DisplayName, otherMetaData.DisplayName);
        }

        // Other pointers fall back to key order, so mixed lists still sort consistently.
        return Key.CompareTo(other.Key);
    }
}
