namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// The columns and rows of a data grid whose cells are shown, first to last (inclusive).
    /// </summary>
    public readonly record struct DataGridViewport(int FirstColumn, int LastColumn, int FirstRow, int LastRow);
}
