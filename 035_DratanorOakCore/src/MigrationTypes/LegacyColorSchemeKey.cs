/*
 * Wraps a ResourceItemKey that names a colour scheme. On load, when the file stores no member 1,
 * it converts the older Key in member 0 into that ResourceItemKey.
 */
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Library.Serializable;
using Dratanor.Library.Serializable.Immutability;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Resources;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.MigrationTypes;


/// <summary>
/// An class needed for migration purposes.
/// </summary>
public sealed class LegacyColorSchemeKey : ILegacyChartColorKey
{
    /// <inheritdoc />
    public LegacyColorSchemeKey(ResourceItemKey key) { Key = key; }
    /// <inheritdoc />
    public ResourceItemKey Key { get; }

    /// <inheritdoc />
    public sealed class Serializer : CompositeSerializer<LegacyColorSchemeKey>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMigration<Key>(0);
            RegisterMember<ResourceItemKey>(1, nameof(Key));
        }

        /// <inheritdoc />
        protected override void Migrate(IMigrationMessage message)
        {
            // Conversion runs only when member 1 is absent. The legacy key's bytes are copied to
            // an array, wrapped as an ImmutableByteArray and turned into a ResourceItemKey, so the
            // new key holds the same bytes as the old one.
            if (!message.IsExplicitlySet(1))
            {
                var value = message.GetMemberValue<Key>(0).ByteRepresentation.ToArray()
                                                          .Pipe(ImmutableByteArray.Create)
                                                          .Pipe(ResourceItemKey.Create);
                message.OverwriteValue(1, value);
            }
        }
    }
}
