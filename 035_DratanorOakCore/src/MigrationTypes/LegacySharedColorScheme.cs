using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.MigrationTypes;

/// <summary>
/// A color scheme allow for flexible creation of a Gradient, as it separates the Name of the color, 
/// from its key. Useful when a gradient should be shared.
/// </summary>
[Obsolete("Migration type only")]
public sealed class LegacySharedColorScheme : IResourceItem
{
    /// <summary>
    /// Gets the scheme of the gradient.
    /// </summary>
    public IResourceColorScheme InnerScheme { get; }

    /// <inheritdoc/>
    public ResourceItemKey Key => InnerScheme.Key;

    /// <inheritdoc/>
    public string Name => InnerScheme.Name;

    /// <summary>
    /// Initializes a new instance of the <see cref="LegacySharedColorScheme"/> class.
    /// </summary>
    /// <param name="innerScheme">The scheme of the gradient.</param>
    public LegacySharedColorScheme(IResourceColorScheme innerScheme)
    {
        // Null is rejected here because Key and Name both forward to the scheme and would
        // otherwise throw on first access.
        ArgumentNullException.ThrowIfNull(innerScheme);
        InnerScheme = innerScheme;
    }

    /// <inheritdoc/>
    public bool IsDataEqual(IResourceItem? other) => false;

    /// <summary>
    /// A <see cref="ISerializationContribution"/> that allows serialization of <see cref="LegacySharedColorScheme"/>.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<LegacySharedColorScheme>
    {
        /// <inheritdoc/>
        protected override void Configure()
        {
            SkipConstructor = true;
            // Index 0 stays registered as obsolete so its slot is never reused by another member.
            const uint InnerKeyObsoleteIndex = 0;
            RegisterObsolete(InnerKeyObsoleteIndex);

            // The key now comes from the scheme itself through Key, so only the scheme is stored.
            const uint InnerSchemeIndex = 1;
            RegisterMember<IResourceColorScheme>(InnerSchemeIndex, nameof(InnerScheme));
        }
    }
}
