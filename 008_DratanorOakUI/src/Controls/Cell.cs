namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// The position of one cell of the data grid.
    /// </summary>
    public readonly record struct Cell(int ColumnIndex, int RowIndex);
}
