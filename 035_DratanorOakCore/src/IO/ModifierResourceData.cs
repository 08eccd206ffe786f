/*
 * Holds a set of copied modifiers together with what reapplying them elsewhere needs. It also
 * defines the serializer that writes this package and reads it back. Every part is set once in the
 * constructor and is read-only afterwards.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Modifiers copied from a page object, with what pasting them elsewhere needs: the source's tags
/// (matched by name on the target), the structure dimensions the modifiers refer to by index, and
/// the dimension types set on those indices.
/// </summary>
public sealed class ModifierResourceData : IResourceData
{
    /// <summary>
    /// All six parts are stored as given, without null checks. The dictionaries are keyed by index
    /// and give the source's structure dimension key or dimension type for each column or row.
    /// </summary>
    public ModifierResourceData(
        ImmutableArray<IModifier> modifiers,
        TagCollection sourceTags,
        ImmutableDictionary<int, StructureDimensionKey> columnIndices,
        ImmutableDictionary<int, StructureDimensionKey> rowIndices,
        ImmutableDictionary<int, DimensionType> columnDimensionTypes,
        ImmutableDictionary<int, DimensionType> rowDimensionTypes)
    {
        Modifiers = modifiers;
        SourceTags = sourceTags;
        ColumnIndices = columnIndices;
        RowIndices = rowIndices;
        ColumnDimensionTypes = columnDimensionTypes;
        RowDimensionTypes = rowDimensionTypes;
    }

    public ImmutableArray<IModifier> Modifiers { get; }

    public TagCollection SourceTags { get; }

    public ImmutableDictionary<int, StructureDimensionKey> ColumnIndices { get; }

    public ImmutableDictionary<int, StructureDimensionKey> RowIndices { get; }

    public ImmutableDictionary<int, DimensionType> ColumnDimensionTypes { get; }

    public ImmutableDictionary<int, DimensionType> RowDimensionTypes { get; }

    /// <summary>
    /// Each member is registered with a fixed index from 0 to 5 and its property name. Keep the
    /// existing indices and give any new member a new one.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<ModifierResourceData>
    {
        protected override void Configure()
        {
            // The serializer is set not to use the constructor when reading, so nothing in the
            // constructor runs for data read back.
            SkipConstructor = true;
            RegisterMember<ImmutableArray<IModifier>>(0, nameof(Modifiers));
            RegisterMember<TagCollection>(1, nameof(SourceTags));
            RegisterMember<ImmutableDictionary<int, StructureDimensionKey>>(2, nameof(ColumnIndices));
            RegisterMember<ImmutableDictionary<int, StructureDimensionKey>>(3, nameof(RowIndices));
            RegisterMember<ImmutableDictionary<int, DimensionType>>(4, nameof(ColumnDimensionTypes));
            RegisterMember<ImmutableDictionary<int, DimensionType>>(5, nameof(RowDimensionTypes));
        }
    }
}
