/*
 * Keeps a working copy of an IData and applies edits by replacing the held instance with the one
 * each write returns, while reads and edit checks go to the current instance. What each call can
 * do depends on type tests: a write is silently ignored when the current instance is not
 * IWritableData, and reads or edit checks return null, false or default when it lacks the needed
 * interface. GetEditedData reports null while the current instance is still the original
 * reference, and Reset drops all edits by restoring that reference.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Data;

public sealed class DataOverrideEditor(IData originalData)
{
    private readonly IData _originalData = originalData;

    /// <summary>
    /// Starts as the original and is replaced on every successful write.
    /// </summary>
    private IData _editedData = originalData;

    public void ClearCell(CellDataKey key)
    {
        if (this._editedData is not IWritableData writable)
        {
            return;
        }

        // The write result is kept rather than the old instance, so later reads see the change.
        this._editedData = writable.ClearCell(key);
    }

    public ContentCell? GetCell(CellDataKey key)
    {
        if (this._editedData is not IReadableData readable)
        {
            return null;
        }

        return readable.GetCell(key);
    }

    public IData? GetEditedData()
    {
        // A reference check only: if no write produced a new instance, nothing counts as edited.
        if (ReferenceEquals(this._editedData, this._originalData))
        {
            return null;
        }

        return this._editedData;
    }

    /// <summary>
    /// Indices are used directly without a range check, so callers must pass valid ones;
    /// TryGetCellKey is the checked path.
    /// </summary>
    internal Text? GetValue(int columnIndex, int rowIndex)
    {
        if (this._editedData is not IReadableData readable)
        {
            return null;
        }

        DataDimensionKey columnKey = readable.Columns[columnIndex].Key;
        DataDimensionKey rowKey = readable.Rows[rowIndex].Key;
        CellDataKey cellKey = new CellDataKey(columnKey, rowKey);
        return this.GetCell(cellKey)?.Content;
    }

    public bool IsCellOverridden(CellDataKey key)
    {
        if (this._editedData is not IEditableData editable)
        {
            return false;
        }

        return editable.IsCellEdited(key);
    }

    public void Reset()
    {
        this._editedData = this._originalData;
    }

    public void SetCell(CellDataKey key, ContentCell cell)
    {
        ArgumentNullException.ThrowIfNull(cell);

        if (this._editedData is not IWritableData writable)
        {
            return;
        }

        this._editedData = writable.SetCell(key, cell);
    }

    public bool TryGetCellKey(int columnIndex, int rowIndex, out CellDataKey dataKey)
    {
        if (this._editedData is not IReadableData readable)
        {
            dataKey = default;
            return false;
        }

        // The unsigned cast also rejects negatives: -1 becomes uint.MaxValue, which is never below
        // a length.
        if ((uint)columnIndex >= (uint)readable.Columns.Length || (uint)rowIndex >= (uint)readable.Rows.Length)
        {
            dataKey = default;
            return false;
        }

        DataDimensionKey columnKey = readable.Columns[columnIndex].Key;
        DataDimensionKey rowKey = readable.Rows[rowIndex].Key;
        dataKey = new CellDataKey(columnKey, rowKey);
        return true;
    }
}
