/*
 * Immutable annotation for a table cell in the cells filter domain. It records the producing node,
 * a data pointer, the cell's zero-based column and row, its spans and the dimension type on each
 * axis. Spans default to one and dimension types to content. The With methods carry every other
 * value into a new instance and change only the spans.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class CellSyntaxAnnotation : ISyntaxNodeAnnotation, IDataContainer
{
    public CellSyntaxAnnotation(
        ISyntaxNodeProducer producer,
        IDataPointer dataPointer,
        int columnIndex,
        int rowIndex,
        CellStructureKey structureKey,
        int columnSpan = 1,
        int rowSpan = 1,
        DimensionType columnType = DimensionType.Content,
        DimensionType rowType = DimensionType.Content
    )
    {
        // Negative indices are rejected, so a position is always zero or more; span values are
        // stored without a range check.
        if (columnIndex < 0)
            throw new ArgumentException(nameof(columnIndex));

        if (rowIndex < 0)
            throw new ArgumentException(nameof(rowIndex));

        Producer = producer;
        DataPointer = dataPointer;
        ColumnIndex = columnIndex;
        RowIndex = rowIndex;
        StructureKey = structureKey;
        ColumnSpan = columnSpan;
        RowSpan = rowSpan;
        ColumnType = columnType;
        RowType = rowType;
    }

    /// <summary>
    /// True for cells, while the label annotations in this folder report false.
    /// </summary>
    public bool IsFilled { get; } = true;

    public int ColumnIndex { get; }

    public int ColumnSpan { get; }

    public DimensionType ColumnType { get; }

    public IDataPointer DataPointer { get; }

    public FilterDomain Domain => FilterDomain.Cells;

    public ISyntaxNodeProducer Producer { get; }

    public int RowIndex { get; }

    public int RowSpan { get; }

    public DimensionType RowType { get; }

    public CellStructureKey StructureKey { get; }

    /// <summary>
    /// For example, a cell at column 2, row 0 with span 1 by 1 becomes 3 by 1 through
    /// WithColumnSpan(3), and its position, key and types carry over.
    /// </summary>
    public CellSyntaxAnnotation WithColumnSpan(int columnSpan) =>
        new(Producer, DataPointer, ColumnIndex, RowIndex, StructureKey, columnSpan, RowSpan, ColumnType, RowType);

    public CellSyntaxAnnotation WithRowSpan(int rowSpan) =>
        new(Producer, DataPointer, ColumnIndex, RowIndex, StructureKey, ColumnSpan, rowSpan, ColumnType, RowType);

    public CellSyntaxAnnotation WithSpan(int columnSpan, int rowSpan) =>
        new(Producer, DataPointer, ColumnIndex, RowIndex, StructureKey, columnSpan, rowSpan, ColumnType, RowType);
}
