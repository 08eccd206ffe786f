namespace Dratanor.Oak.Core.Selections.Services
{
    /// <summary>
    /// The cell selection of a table object, beside the row and column selection services. The cell
    /// commands and menus that take it only hand it on.
    /// </summary>
    public sealed class CellSelectionService
    {
    }
}
