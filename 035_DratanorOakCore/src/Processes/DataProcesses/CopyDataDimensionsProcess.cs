/*
 * Copies whole rows or columns of table data into newly appended ones. DataKeys maps each source
 * dimension key to its new key. Resolve picks the overload for CompositeData or EmbeddedData, and
 * each overload appends the new keys in the chosen direction, then copies every source cell into
 * the matching cell of its target. The two overloads follow the same steps and differ only in data
 * type.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.DataProcesses;

public sealed class CopyDataDimensionsProcess : IProcess<IData, IData>
{
    public CopyDataDimensionsProcess(ImmutableDictionary<DataDimensionKey, DataDimensionKey> dataKeys, DimensionDirection direction)
    {
        DataKeys = dataKeys;
        Direction = direction;
    }

    public ImmutableDictionary<DataDimensionKey, DataDimensionKey> DataKeys { get; }

    public DimensionDirection Direction { get; }

    private CompositeData CopyData(CompositeData data)
    {
        // The appended dimensions follow the dictionary's enumeration order of values, not any
        // order in the source table.
        var newKeys = DataKeys.Values
            .ToImmutableArray();

        CompositeData cellValues;

        IEnumerable<(CellDataKey, ContentCell)> updatedCells;

        if (Direction == DimensionDirection.Column)
        {
            cellValues = data.WithAppendedColumns(newKeys);

            // For each source column, one cell key per existing row is built and paired with the
            // target key that has the mapped column swapped in; mapping A to B over rows r1 and r2
            // gives (B,r1) and (B,r2), filled from (A,r1) and (A,r2). Cells are read from the
            // original data, so each copy sees values from before any writes.
            updatedCells = DataKeys.Keys.SelectMany(sourceColumnDataKey =>
                    data.Rows.Select(row => new CellDataKey(sourceColumnDataKey, row.Key)))
                .Select(sourceCellDataKey => (
                    new CellDataKey(DataKeys[sourceCellDataKey.ColumnKey], sourceCellDataKey.RowKey),
                    data.GetCell(sourceCellDataKey)));
        }
        else
        {
            // Row direction mirrors the column case: for each source row, every existing column's
            // cell is copied into the mapped row.
            cellValues = data.WithAppendedRows(newKeys);

            updatedCells = DataKeys.Keys.SelectMany(sourceRowDataKey =>
                    data.Columns.Select(column => new CellDataKey(column.Key, sourceRowDataKey)))
                .Select(sourceCellDataKey => (
                    new CellDataKey(sourceCellDataKey.ColumnKey, DataKeys[sourceCellDataKey.RowKey]),
                    data.GetCell(sourceCellDataKey)));
        }
        

        // The lazy sequence is only evaluated here. Each SetCell result is fed into the next step,
        // so the final data has the appended dimensions with all copied cells.
        return updatedCells.Aggregate(cellValues, (d, values) => d.SetCell(values.Item1, values.Item2));
    }

    /// <summary>
    /// Same steps as the CompositeData overload, applied to EmbeddedData.
    /// </summary>
    private EmbeddedData CopyData(EmbeddedData data)
    {
        var newKeys = DataKeys.Values
            .ToImmutableArray();

        EmbeddedData cellValues;

        IEnumerable<(CellDataKey, ContentCell)> updatedCells;

        if (Direction == DimensionDirection.Column)
        {
            cellValues = data.WithAppendedColumns(newKeys);

            updatedCells = DataKeys.Keys.SelectMany(sourceColumnDataKey =>
                    data.Rows.Select(row => new CellDataKey(sourceColumnDataKey, row.Key)))
                .Select(sourceCellDataKey => (
                    new CellDataKey(DataKeys[sourceCellDataKey.ColumnKey], sourceCellDataKey.RowKey),
                    data.GetCell(sourceCellDataKey)));
        }
        else
        {
            cellValues = data.WithAppendedRows(newKeys);

            updatedCells = DataKeys.Keys.SelectMany(sourceRowDataKey =>
                    data.Columns.Select(column => new CellDataKey(column.Key, sourceRowDataKey)))
                .Select(sourceCellDataKey => (
                    new CellDataKey(sourceCellDataKey.ColumnKey, DataKeys[sourceCellDataKey.RowKey]),
                    data.GetCell(sourceCellDataKey)));
        }


        return updatedCells.Aggregate(cellValues, (d, values) => d.SetCell(values.Item1, values.Item2));
    }

    public IData Resolve(IData input)
    {
        switch (input)
        {
            case CompositeData compositeData:
                return CopyData(compositeData);
            case EmbeddedData embeddedData:
                return CopyData(embeddedData);
            default:
                // Any other IData type throws NotSupportedException instead of being passed
                // through unchanged.
                throw new NotSupportedException($"Unsupported data type: [{input.GetType()}]");
        }
    }
}
