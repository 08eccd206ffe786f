/*
 * Presents an IData as a grid addressed by row and column positions, turning each position into a
 * CellDataKey built from the dimension keys at those positions. Reads go to the readable side.
 * Edits go to the writable side when there is one and come back as a new wrapper, so an existing
 * wrapper never changes. Positions outside the grid read as an empty cell and make edits do
 * nothing.
 */
namespace Dratanor.Data.Infrastructure.Tabular;

public sealed class TabularIDataWrapper : ITabularData
{
    private readonly IReadableData _readable;

    private readonly IWritableData? _writable;

    public IEnumerable<ITabularDataDimension> Columns => _readable.Columns;

    public IEnumerable<ITabularDataDimension> Rows => _readable.Rows;

    public int ColumnCount => _readable.Columns.Length;

    public int RowCount => _readable.Rows.Length;

    public bool IsReadOnly => _writable == null;

    /// <summary>
    /// Reports 0 when the data does not track edits.
    /// </summary>
    public int EditCount => (_readable as IEditableData)?.EditCount ?? 0;

    public TabularIDataWrapper(IData data)
    {
        _readable =
            data as IReadableData
            ?? throw new ArgumentNullException(
                nameof(data),
                "IData must be readable"
            );
        _writable = data as IWritableData;
    }

    /// <summary>
    /// Unlike the IData constructor, this one rejects data that is only writable, because every
    /// read and every key lookup uses the readable side.
    /// </summary>
    public TabularIDataWrapper(IWritableData data)
    {
        _readable =
            data as IReadableData
            ?? throw new ArgumentNullException(
                nameof(data),
                "IData must be readable not just writable"
            );
        _writable = data;
    }

    /// <summary>
    /// No cell refers to another location, so this always reports false and sets both outputs to 0.
    /// </summary>
    public bool GetExternalReferenceForCell(int rowIndex, int columnIndex, out int extRow, out int extColumn)
    {
        extRow = 0;
        extColumn = 0;
        return false;
    }

    public ContentCell GetCell(int rowIndex, int columnIndex)
    {
        if (TryGetKey(rowIndex, columnIndex, out CellDataKey key) == false)
            return ContentCell.Empty;
        return _readable.GetCell(key);
    }

    ITabularData ITabularData.SetCell(int rowIndex, int columnIndex, ContentCell cell) =>
        SetCell(rowIndex, columnIndex, cell);

    /// <summary>
    /// Returns a new instance with the cell set.
    /// </summary>
    public TabularIDataWrapper SetCell(int rowIndex, int columnIndex, ContentCell cell)
    {
        if (_writable == null)
            return this;
        if (TryGetKey(rowIndex, columnIndex, out CellDataKey key) == false)
            return this;

        return new TabularIDataWrapper(_writable.SetCell(key, cell));
    }

    ITabularData ITabularData.ClearCell(int rowIndex, int columnIndex) => ClearCell(rowIndex, columnIndex);

    /// <summary>
    /// Returns a new instance with the cell cleared.
    /// </summary>
    public TabularIDataWrapper ClearCell(int rowIndex, int columnIndex)
    {
        if (_writable == null)
            return this;
        if (TryGetKey(rowIndex, columnIndex, out CellDataKey key) == false)
            return this;

        return new TabularIDataWrapper(_writable.ClearCell(key));
    }

    private bool TryGetKey(int rowIndex, int columnIndex, out CellDataKey cellKey)
    {
        // Negative or too-large indices give false, which GetCell turns into an empty cell and the
        // edit methods turn into returning this unchanged.
        if (rowIndex < 0 || columnIndex < 0 || rowIndex >= _readable.Rows.Length || columnIndex >= _readable.Columns.Length)
        {
            cellKey = default;
            return false;
        }
        // Keys follow the current order of Columns and Rows, so column index 2 maps to whichever
        // dimension is third at the time of the call.
        DataDimensionKey columnKey = _readable.Columns[columnIndex].Key;
        DataDimensionKey rowKey = _readable.Rows[rowIndex].Key;
        cellKey = new CellDataKey(columnKey, rowKey);
        return true;
    }

}
