using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core;

/// <summary>
/// Identifies one cell of a table structure by its column and row keys.
/// </summary>
public readonly record struct CellStructureKey(StructureDimensionKey ColumnKey, StructureDimensionKey RowKey)
{
    public override string ToString() => $"Cell = {ColumnKey}/{RowKey}";

    /// <summary>
    /// The column key is stored at index 0 and the row key at index 1.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<CellStructureKey>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<StructureDimensionKey>(0, nameof(ColumnKey));
            RegisterMember<StructureDimensionKey>(1, nameof(RowKey));
        }
    }
}
