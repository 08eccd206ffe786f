namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// Which part of a data grid source's content changed: all of it, one cell or a set of cells.
    /// </summary>
    public enum DataGridContentChangeMethod
    {
        All,
        Single,
        Multiple
    }
}
