/*
 * Stores a dimension structure: ordered dimension definitions, a set of excluded dimension keys,
 * and sorting and filter definitions that may be null. IsDataEqual compares two instances by
 * content. The serializer upgrades files that kept sorting and filtering as Maybe values in
 * members 2 and 3 into the plain members 4 and 5.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.MigrationTypes;

/// <summary>
/// An class needed for migration purposes.
/// </summary>
public sealed class LegacyDimensionStructure : 
    IDataEquatable<LegacyDimensionStructure>
{
    /// <inheritdoc />
    public static readonly LegacyDimensionStructure Empty =
        new([], [], null, null);

    /// <summary>
    /// Arguments are stored as given, with no null checks. The Empty instance above passes empty
    /// collections and null for both sorting and filter, so code reading those two properties must
    /// allow null.
    /// </summary>
    public LegacyDimensionStructure(
        ImmutableList<StructureDimensionDefinition> dimensions,
        ImmutableHashSet<DataDimensionKey> excluded,
        SortingDefinition sortingDefinition,
        FilterDefinition filterDefinition)
    {
        Dimensions = dimensions;
        Excluded = excluded;
        FilterDefinition = filterDefinition;
        SortingDefinition = sortingDefinition;
    }

    /// <inheritdoc />
    public ImmutableList<StructureDimensionDefinition> Dimensions { get; }

    /// <inheritdoc />
    public ImmutableHashSet<DataDimensionKey> Excluded { get; }

    /// <inheritdoc />
    public FilterDefinition FilterDefinition { get; }

    /// <inheritdoc />
    public SortingDefinition SortingDefinition { get; }

    /// <inheritdoc />
    public bool IsDataEqual(LegacyDimensionStructure other)
    {
        // The same reference returns true before any member is compared.
        if (ReferenceEquals(this, other)) return true;
        if (other is not null)
        {
            // Dimensions are compared by data, excluded keys in enumeration order, and sorting and
            // filter by data.
            return other.Dimensions.IsSequenceDataEqual(Dimensions)
                && other.Excluded.SequenceEqual(Excluded)
                && other.SortingDefinition.IsNullableDataEqual(SortingDefinition)
                && other.FilterDefinition.IsNullableDataEqual(FilterDefinition);
        }
        // A null other is never equal.
        return false;
    }
    /// <inheritdoc />
    public sealed class Serializer : CompositeSerializer<LegacyDimensionStructure>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ImmutableList<StructureDimensionDefinition>>(0, nameof(Dimensions));
            RegisterMember<ImmutableHashSet<DataDimensionKey>>(1, nameof(Excluded));
            RegisterMigration<Maybe<SortingDefinition>>(2);
            RegisterMigration<Maybe<FilterDefinition>>(3);
            RegisterMember<SortingDefinition>(4, nameof(SortingDefinition));
            RegisterMember<FilterDefinition>(5, nameof(FilterDefinition));
        }
        /// <inheritdoc />
        protected override void Migrate(IMigrationMessage message)
        {
            // Legacy member 2 is unwrapped into member 4 only if member 4 is absent, and an empty
            // Maybe gives the default of SortingDefinition. If the file has neither member 2 nor
            // member 4, member 4 stays unset.
            if (message.IsExplicitlySet(2) && !message.IsExplicitlySet(4))
            {
                var value = message.GetMemberValue<Maybe<SortingDefinition>>(2).GetValueOrDefault();
                message.OverwriteValue(4, value);
            }
            // The filter follows the same rule: legacy member 3 feeds member 5 only when member 5
            // is absent.
            if (message.IsExplicitlySet(3) && !message.IsExplicitlySet(5))
            {
                var value = message.GetMemberValue<Maybe<FilterDefinition>>(3).GetValueOrDefault();
                message.OverwriteValue(5, value);
            }
        }
    }
}
