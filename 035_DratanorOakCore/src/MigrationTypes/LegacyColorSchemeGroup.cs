/*
 * Holds a named group of colour scheme resources. On load, it passes the legacy member 1 and the
 * current member 2 to ResourceMigrator.MigrateFromLegacy, which carries out the conversion between
 * the two.
 */
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Resources;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.MigrationTypes;

/// <summary>
/// An class needed for migration purposes.
/// </summary>
public sealed class LegacyColorSchemeGroup
{
    /// <summary>
    /// Private, so no code outside this class can create instances; they come only from the nested
    /// serializer.
    /// </summary>
    private LegacyColorSchemeGroup() { }

    /// <inheritdoc />
    public ImmutableArray<IResourceItem> ColorSchemes { get; }

    /// <inheritdoc />
    public string Name { get; }


    /// <inheritdoc />
    public sealed class Serializer : CompositeSerializer<LegacyColorSchemeGroup>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<string>(0, nameof(Name));
            RegisterMigration<ImmutableArray<IResourceItem>>(1);
            RegisterMember<ImmutableArray<IResourceItem>>(2, nameof(ColorSchemes));
        }
        /// <inheritdoc />
        protected override void Migrate(IMigrationMessage message)
        {
            ResourceMigrator.MigrateFromLegacy<ImmutableArray<IResourceItem>>(message, 1, 2);
        }
    }
}
