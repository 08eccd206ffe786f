/*
 * Edit outcomes: cancel, commit to a single cell, commit to the selected cells, or commit using
 * Tab.
 */
namespace Dratanor.Oak.UI.Enums
{
    public enum EditActionResult
    {
        Cancel,
        CommitToSingleCell,
        CommitToSelectedCells,
        CommitUsingTab
    }
}
