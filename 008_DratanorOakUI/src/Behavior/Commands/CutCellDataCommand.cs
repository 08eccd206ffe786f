namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// Cuts the selected cells of a table object to the clipboard; the window's command container
    /// enables it.
    /// </summary>
    public sealed class CutCellDataCommand
    {
    }
}
