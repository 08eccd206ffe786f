using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.CalcEngine;

/// <summary>
/// Given an <see cref="EmbeddedOverridableData"/> and an external readable data source,
/// serves edited cells from the local overlay and falls back to the external data for the
/// remaining cells, translating their formulas so that the relative references point at
/// the corresponding cell. <see cref="SetCell"/> records the edit in the local overlay only.
/// </summary>
public sealed class FlatCompositeTabular : ITabularData
{
    private readonly EmbeddedOverridableData _data;
    private readonly IReadableData? _externalData;
    private readonly ImmutableArray<ITabularDataDimension> _columns;
    private readonly ImmutableArray<ITabularDataDimension> _rows;

    public FlatCompositeTabular(
        EmbeddedOverridableData data,
        IReadableData? externalData,
        ImmutableArray<ITabularDataDimension> columns,
        ImmutableArray<ITabularDataDimension> rows)
    {
        _data = data;
        _externalData = externalData;
        _columns = columns;
        _rows = rows;
    }

    public int ColumnCount => _columns.Length;
    public int RowCount => _rows.Length;

    public IEnumerable<ITabularDataDimension> Columns => _columns;
    public IEnumerable<ITabularDataDimension> Rows => _rows;

    /// <summary>
    /// The number of overlay edits that fall within the external data's axes; these are
    /// the edits that cause the external data's result to be ignored.
    /// </summary>
    public int EditCount =>
        _externalData is null
            ? 0
            : Enumerate(_data.GetOverlayDataEnumerator())
                .Where(overlay =>
                    _externalData.Rows.FindIndex(x => x.Key == overlay.Key.RowKey) >= 0
                    && _externalData.Columns.FindIndex(x => x.Key == overlay.Key.ColumnKey) >= 0)
                .Count();

    private static IEnumerable<T> Enumerate<T>(IEnumerator<T> enumerator)
    {
        using (enumerator)
            while (enumerator.MoveNext())
                yield return enumerator.Current;
    }

    public ContentCell GetCell(int rowIndex, int columnIndex)
    {
        var key = GetDataKey(rowIndex, columnIndex);

        // Local edits take precedence over the external data, even where the external data has the
        // same row and column.
        var local = _data.GetCell(key);
        if (local is not null)
            return local;

        if (_externalData is null)
            return ContentCell.Empty;

        // Rows and columns are matched by key, not position, so the external data may order or
        // omit them differently.
        var extRow = _externalData.Rows.FindIndex(x => x.Key == key.RowKey);
        if (extRow < 0)
            return ContentCell.Empty;

        var extColumn = _externalData.Columns.FindIndex(x => x.Key == key.ColumnKey);
        if (extColumn < 0)
            return ContentCell.Empty;

        // Offsets are external index minus local index, so a cell at local row 2, column 1 matched
        // to external row 5, column 4 gets =!R[3]C[3].
        var translatedFormula = $"=!R[{extRow - rowIndex}]C[{extColumn - columnIndex}]";

        // The external cell keeps its content but takes the relative formula, so it points back at
        // its source cell.
        return _externalData.GetCell(key).WithFormula(translatedFormula);
    }

    /// <summary>
    /// Resolves the coordinates of the corresponding cell in the external data's own
    /// dimensions. Returns <c>false</c> when there is no external data, when the cell is
    /// part of the local edit overlay, or when the external data has no matching row or column.
    /// </summary>
    public bool GetExternalReferenceForCell(int rowIndex, int columnIndex, out int extRow, out int extColumn)
    {
        // Both outputs are zero on every false return except a missing column, where extRow keeps
        // its found index.
        extRow = 0;
        extColumn = 0;

        if (_externalData is null)
            return false;

        var key = GetDataKey(rowIndex, columnIndex);

        // An edited cell has no external reference, even when the external data has a matching row
        // and column.
        if (_data.TryGetCell(key) is not null)
            return false;

        extRow = _externalData.Rows.FindIndex(x => x.Key == key.RowKey);
        if (extRow < 0)
            return false;

        extColumn = _externalData.Columns.FindIndex(x => x.Key == key.ColumnKey);

        return extColumn >= 0;
    }

    public ITabularData SetCell(int rowIndex, int columnIndex, ContentCell cell)
    {
        var dataKey = GetDataKey(rowIndex, columnIndex);

        // Returns a new instance that shares the external data and axes; this instance is left
        // unchanged.
        return new FlatCompositeTabular(_data.SetCell(dataKey, cell), _externalData, _columns, _rows);
    }

    ITabularData ITabularData.ClearCell(int rowIndex, int columnIndex)
        => ClearCell(rowIndex, columnIndex);

    public FlatCompositeTabular ClearCell(int rowIndex, int columnIndex)
    {
        var dataKey = GetDataKey(rowIndex, columnIndex);

        return new FlatCompositeTabular(_data.ClearCell(dataKey), _externalData, _columns, _rows);
    }

    private CellDataKey GetDataKey(int rowIndex, int columnIndex)
    {
        // Indexes must lie within the column and row axes; out-of-range values throw from the
        // array lookup.
        var columnKey = _columns[columnIndex].TabularKey;
        var rowKey = _rows[rowIndex].TabularKey;

        return new CellDataKey(columnKey, rowKey);
    }
}
