namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Tables;

/// <summary>
/// Represents an annotation for vertical borders in table structures.
/// </summary>
/// <param name="producer">The producer that triggered this syntax node.</param>
/// <param name="columnGapIndex">The column gap index where the vertical border appears.</param>
/// <param name="rowIndex">The row index where the vertical border appears.</param>
/// <param name="rowKey">The structure dimension key for the row.</param>
/// <param name="westColumnKey">The dimension key for the western column (null if no western column).</param>
/// <param name="eastColumnKey">The dimension key for the eastern column (null if no eastern column).</param>
public sealed class VerticalBorderSyntaxAnnotation(
    ISyntaxNodeProducer producer,
    int columnGapIndex,
    int rowIndex,
    StructureDimensionKey rowKey,
    StructureDimensionKey? westColumnKey,
    StructureDimensionKey? eastColumnKey) : IBorderAnnotation
{
    /// <inheritdoc />
    public int ColumnGapIndex { get; } = columnGapIndex;

    /// <inheritdoc />
    public FilterDomain Domain => FilterDomain.None;

    /// <inheritdoc />
    public StructureDimensionKey? EastColumnKey { get; } = eastColumnKey;

    /// <inheritdoc />
    public bool IsFilled { get; }

    /// <inheritdoc />
    public ISyntaxNodeProducer Producer { get; } = producer ?? throw new ArgumentNullException(nameof(producer));

    /// <inheritdoc />
    public int RowIndex { get; } = rowIndex;

    /// <inheritdoc />
    public StructureDimensionKey RowKey { get; } = rowKey;

    /// <inheritdoc />
    public StructureDimensionKey? WestColumnKey { get; } = westColumnKey;
}
