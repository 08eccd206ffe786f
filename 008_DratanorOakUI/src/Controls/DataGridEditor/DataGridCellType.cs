/*
 * Four cell classifications; Default, listed first, is 0 and so any unset value.
 */
namespace Dratanor.Oak.UI.Controls.DataGridEditor
{
    public enum DataGridCellType
    {
        Default,
        Edited,
        External,
        Mixed
    }
}
